/*
 * Keeps a symbol display mode, restores it at start from entry 0 of a five-entry prefs table, and
 * toggles it when the Display button is pressed. Each change is broadcast as SetSymbolMode to this
 * object and its children.
 */
using UnityEngine;

[System.Serializable]
public class SymbolModeController : MonoBehaviour
{
  private bool itsSymbolMode;
  private int[] itsPrefsTable;

  public virtual void Start()
  {
    // A missing or short table is replaced by five zeros and saved; a restored mode of false is
    // not broadcast.
    itsPrefsTable = UserPrefsManager.GetIntTable("03A01");
    if (itsPrefsTable != null)
    {
      if (5 <= itsPrefsTable.Length)
      {
        itsSymbolMode = itsPrefsTable[0] == 1;
        if (itsSymbolMode)
          BroadcastMessage("SetSymbolMode", true);
      }
      else
      {
        itsSymbolMode = false;
        itsPrefsTable = new int[5];
        itsPrefsTable[0] = 0;
        itsPrefsTable[1] = 0;
        itsPrefsTable[2] = 0;
        itsPrefsTable[3] = 0;
        itsPrefsTable[4] = 0;
        UserPrefsManager.SetIntTable("03A01", itsPrefsTable);
      }
    }
    else
    {
      itsSymbolMode = false;
      itsPrefsTable = new int[5];
      itsPrefsTable[0] = 0;
      itsPrefsTable[1] = 0;
      itsPrefsTable[2] = 0;
      itsPrefsTable[3] = 0;
      itsPrefsTable[4] = 0;
      UserPrefsManager.SetIntTable("03A01", itsPrefsTable);
    }
  }

  public virtual void Update()
  {
    // A press is ignored if Void is pressed in the same frame; the other table entries are written
    // back unchanged.
    if (Input.GetButtonDown("Display") && !Input.GetButtonDown("Void"))
    {
      itsSymbolMode = !itsSymbolMode;
      BroadcastMessage("SetSymbolMode", itsSymbolMode);
      itsPrefsTable[0] = itsSymbolMode ? 1 : 0;
      UserPrefsManager.SetIntTable("03A01", itsPrefsTable);
    }
  }
}
