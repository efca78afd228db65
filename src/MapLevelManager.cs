/*
 * Tracks the current, highest and recorded level in player prefs and moves each level's map
 * between prefs and the game's cell table. Maps live in five working slots picked by level mod 5,
 * and five more keys hold a snapshot that LevelRecord takes and LevelLoad restores when resuming.
 * LevelLoad must run before LevelUp, LevelDown or LevelRecord, because Awake leaves the current
 * level at -1 and those methods reject a negative level.
 */
using UnityEngine;

[System.Serializable]
public class MapLevelManager : MonoBehaviour
{
  /// <summary>
  /// Keys 0 to 4 are working map slots indexed by level % 5; keys 5 to 9 name the snapshot copies
  /// that LevelRecord and LevelLoad use.
  /// </summary>
  private static string[] itsPrefsKey;
  private MapGenerator itsMapGenerator;
  private int itsCurrentLevel;
  private int itsHighLevel;
  private int itsRecordedLevel;

  public virtual void Awake()
  {
    if (itsPrefsKey == null)
    {
      itsPrefsKey = new string[10];
      itsPrefsKey[0] = "02B10";
      itsPrefsKey[1] = "02B11";
      itsPrefsKey[2] = "02B12";
      itsPrefsKey[3] = "02B13";
      itsPrefsKey[4] = "02B14";
      itsPrefsKey[5] = "02B15";
      itsPrefsKey[6] = "02B16";
      itsPrefsKey[7] = "02B17";
      itsPrefsKey[8] = "02B18";
      itsPrefsKey[9] = "02B19";
    }

    itsMapGenerator = gameObject.GetComponent<MapGenerator>();
    itsCurrentLevel = -1;
    itsHighLevel = 0;
    itsRecordedLevel = 0;
  }

  public virtual void LevelLoad(GameCellController[] theGameTable, bool theResumeFlag)
  {
    int[] table = null;
    GameCellController cell = null;
    int cellClass;
    int cellType;
    int direction;
    bool fogMode;
    int code;
    int posX;
    int posZ;
    int index;
    if (theResumeFlag)
    {
      // On resume, the level triple and all five map slots are overwritten from their recorded
      // copies before anything is read.
      UserPrefsManager.SetStringEntry("02B01", UserPrefsManager.GetStringEntry("02B02", "0 0 0"));
      UserPrefsManager.SetStringEntry("02B10", UserPrefsManager.GetStringEntry("02B15", "0"));
      UserPrefsManager.SetStringEntry("02B11", UserPrefsManager.GetStringEntry("02B16", "0"));
      UserPrefsManager.SetStringEntry("02B12", UserPrefsManager.GetStringEntry("02B17", "0"));
      UserPrefsManager.SetStringEntry("02B13", UserPrefsManager.GetStringEntry("02B18", "0"));
      UserPrefsManager.SetStringEntry("02B14", UserPrefsManager.GetStringEntry("02B19", "0"));
    }

    table = UserPrefsManager.GetIntTable("02B01");
    if (table != null)
    {
      if (2 <= table.Length)
      {
        itsCurrentLevel = table[0];
        itsHighLevel = table[1];
        // A table with only two entries sets the recorded level equal to the high level.
        if (3 <= table.Length)
          itsRecordedLevel = table[2];
        else
          itsRecordedLevel = itsHighLevel;
      }
      else
      {
        itsCurrentLevel = 0;
        itsHighLevel = 0;
        itsRecordedLevel = 0;
      }
    }
    else
    {
      itsCurrentLevel = 0;
      itsHighLevel = 0;
      itsRecordedLevel = 0;
    }

    // A stored map is used only if it holds all 576 codes; otherwise a new one is generated, and
    // it is not saved until LevelSave runs.
    table = UserPrefsManager.GetIntTable(itsPrefsKey[itsCurrentLevel % 5]);
    if (table != null)
    {
      if (table.Length < 576)
        table = itsMapGenerator.GenerateMap(itsCurrentLevel);
    }
    else
    {
      table = itsMapGenerator.GenerateMap(itsCurrentLevel);
    }

    index = 0;
    posX = 1;
    for (; posX < 25; posX = posX + 1)
    {
      posZ = 1;
      for (; posZ < 25; posZ = posZ + 1)
      {
        // Each code packs class in bits 0-2, type in bits 3-5, direction in bits 6-8 and fog in
        // any higher bit; 513 gives class 1, type 0, direction 0 with fog on.
        code = table[index];
        cellClass = code % 8;
        code = code / 8;
        cellType = code % 8;
        code = code / 8;
        direction = code % 8;
        fogMode = 0 < code / 8;
        cell = PosToCell(theGameTable, posX, posZ);
        cell.SetCellType(cellClass, cellType, direction, fogMode);
        index = index + 1;
      }
    }
  }

  public virtual void LevelUp(GameCellController[] theGameTable)
  {
    int[] levelTable = null;
    if (0 <= itsCurrentLevel)
    {
      LevelSave(theGameTable);
      // Clears the slot that level L - 2 shares with L + 3, so reaching that level again generates
      // a fresh map; leaving level 7 clears slot 0, last used by level 5.
      UserPrefsManager.SetStringEntry(itsPrefsKey[(itsCurrentLevel + 3) % 5], "0");
      itsCurrentLevel = itsCurrentLevel + 1;
      itsHighLevel = Mathf.Max(itsHighLevel, itsCurrentLevel);
      levelTable = new int[3];
      levelTable[0] = itsCurrentLevel;
      levelTable[1] = itsHighLevel;
      levelTable[2] = itsRecordedLevel;
      UserPrefsManager.SetIntTable("02B01", levelTable);
    }
    else
    {
      print("MapLevelManager SeqError");
    }
  }

  public virtual void LevelDown(GameCellController[] theGameTable)
  {
    int[] levelTable = null;
    if (0 < itsCurrentLevel)
    {
      LevelSave(theGameTable);
      // Going down from level L clears the slot of level L - 3, which L + 2 shares; from level 7
      // this is slot 4.
      UserPrefsManager.SetStringEntry(itsPrefsKey[(itsCurrentLevel + 2) % 5], "0");
      itsCurrentLevel = itsCurrentLevel - 1;
      levelTable = new int[3];
      levelTable[0] = itsCurrentLevel;
      levelTable[1] = itsHighLevel;
      levelTable[2] = itsRecordedLevel;
      UserPrefsManager.SetIntTable("02B01", levelTable);
    }
    else
    {
      print("MapLevelManager SeqError");
    }
  }

  public virtual void LevelRecord(GameCellController[] theGameTable)
  {
    int[] levelTable = null;
    if (0 <= itsCurrentLevel)
    {
      LevelSave(theGameTable);
      // The triple is rewritten only when the recorded level rises, but the snapshot below is
      // taken on every call.
      if (itsRecordedLevel < itsCurrentLevel)
      {
        itsRecordedLevel = itsCurrentLevel;
        levelTable = new int[3];
        levelTable[0] = itsCurrentLevel;
        levelTable[1] = itsHighLevel;
        levelTable[2] = itsRecordedLevel;
        UserPrefsManager.SetIntTable("02B01", levelTable);
      }

      UserPrefsManager.SetStringEntry("02B02", UserPrefsManager.GetStringEntry("02B01", "0 0 0"));
      UserPrefsManager.SetStringEntry("02B15", UserPrefsManager.GetStringEntry("02B10", "0"));
      UserPrefsManager.SetStringEntry("02B16", UserPrefsManager.GetStringEntry("02B11", "0"));
      UserPrefsManager.SetStringEntry("02B17", UserPrefsManager.GetStringEntry("02B12", "0"));
      UserPrefsManager.SetStringEntry("02B18", UserPrefsManager.GetStringEntry("02B13", "0"));
      UserPrefsManager.SetStringEntry("02B19", UserPrefsManager.GetStringEntry("02B14", "0"));
    }
    else
    {
      print("MapLevelManager SeqError");
    }
  }

  public virtual int RefCurrentLevel()
  {
    return itsCurrentLevel;
  }

  public virtual int RefHighLevel()
  {
    return itsHighLevel;
  }

  public virtual int RefRecordedLevel()
  {
    return itsRecordedLevel;
  }

  private void LevelSave(GameCellController[] theGameTable)
  {
    int[] mapTable = null;
    GameCellController cell = null;
    int posX;
    int posZ;
    int index;
    mapTable = new int[576];
    index = 0;
    posX = 1;
    for (; posX < 25; posX = posX + 1)
    {
      posZ = 1;
      for (; posZ < 25; posZ = posZ + 1)
      {
        cell = PosToCell(theGameTable, posX, posZ);
        // This is the inverse of the decoding in LevelLoad; class, type and direction must each be
        // 0..7 for a code to round-trip.
        mapTable[index] = cell.itsClass + cell.itsType * 8 + cell.itsDirection * 64 + (cell.itsFogMode ? 512 : 0);
        index = index + 1;
      }
    }

    UserPrefsManager.SetIntTable(itsPrefsKey[itsCurrentLevel % 5], mapTable);
  }

  private GameCellController PosToCell(GameCellController[] theGameTable, int thePosX, int thePosZ)
  {
    return theGameTable[PosToIndex(thePosX, thePosZ)];
  }

  private int PosToIndex(int thePosX, int thePosZ)
  {
    // Uses a stride of 26 with 1-based coordinates, so the 24 by 24 grid covers game-table indices
    // 27..648, unlike the 24-wide map array.
    return thePosX * 26 + thePosZ;
  }
}
