/*
 * Builds a 576-cell map for a level as a flat array of packed cell codes, which MapLevelManager
 * decodes. A parallel order table lists the cell indices. SetFirmCell marks fixed cells in it,
 * RandomOrder moves those marks to the end and shuffles the rest, and MapObject fills successive
 * shuffled free cells. Each placement call continues from the position the previous one returned.
 * The level's parity picks the portal layout, the level number sets the enemy mix, and LuckyTest,
 * which keeps state in player prefs, may add one extra object.
 */
using UnityEngine;

[System.Serializable]
public class MapGenerator : MonoBehaviour
{
  /// <summary>
  /// Returns a 24 by 24 grid in row order. Levels of 0 or less and of 1000000 or more get a fixed
  /// layout with no random content; all others are randomized.
  /// </summary>
  public virtual int[] GenerateMap(int theLevel)
  {
    int[] mapTable = null;
    int[] orderTable = null;
    int position;
    mapTable = new int[576];
    orderTable = new int[576];
    if (0 < theLevel)
    {
      if (theLevel < 1000000)
      {
        position = 0;
        for (; position < 576; position = position + 1)
        {
          // 513 decodes in LevelLoad as class 1, type 0, direction 0 with fog set; every free cell
          // keeps this code unless an object overwrites it.
          mapTable[position] = 513;
          orderTable[position] = position;
        }

        if (theLevel % 2 == 1)
        {
          MakePortal(mapTable, orderTable, 5, 5, true);
          MakePortal(mapTable, orderTable, 5, 20, false);
          MakePortal(mapTable, orderTable, 20, 5, false);
          MakePortal(mapTable, orderTable, 20, 20, true);
        }
        else
        {
          MakePortal(mapTable, orderTable, 5, 5, false);
          MakePortal(mapTable, orderTable, 5, 20, true);
          MakePortal(mapTable, orderTable, 20, 5, true);
          MakePortal(mapTable, orderTable, 20, 20, false);
        }

        // The shuffle has to follow every SetFirmCell call, because it only removes cells already
        // marked firm from the pickable range.
        RandomOrder(orderTable);
        position = 0;
        // position counts the shuffled entries already used, so every object lands on a distinct
        // free cell. The portals fix 36 cells and leave 540 free, while at most 4 + 48 + 80 + 1 =
        // 133 are used.
        position = MapObject(mapTable, orderTable, position, 4, 9);
        position = MapObject(mapTable, orderTable, position, 48, 514);
        // Each branch places 80 enemy cells; for example, level 3 uses (7 + 7 + 6) per direction
        // across 4 directions.
        if (theLevel == 1)
          position = MapEnemies(mapTable, orderTable, position, 20, 1);
        else if (theLevel == 2)
        {
          position = MapEnemies(mapTable, orderTable, position, 10, 1);
          position = MapEnemies(mapTable, orderTable, position, 10, 2);
        }
        else if (theLevel == 3)
        {
          position = MapEnemies(mapTable, orderTable, position, 7, 1);
          position = MapEnemies(mapTable, orderTable, position, 7, 2);
          position = MapEnemies(mapTable, orderTable, position, 6, 3);
        }
        else if (theLevel == 4)
        {
          position = MapEnemies(mapTable, orderTable, position, 5, 1);
          position = MapEnemies(mapTable, orderTable, position, 5, 2);
          position = MapEnemies(mapTable, orderTable, position, 5, 3);
          position = MapEnemies(mapTable, orderTable, position, 5, 4);
        }
        else
        {
          position = MapEnemies(mapTable, orderTable, position, 4, 1);
          position = MapEnemies(mapTable, orderTable, position, 4, 2);
          position = MapEnemies(mapTable, orderTable, position, 4, 3);
          position = MapEnemies(mapTable, orderTable, position, 4, 4);
          position = MapEnemies(mapTable, orderTable, position, 4, 5);
        }

        if (LuckyTest(theLevel))
          position = MapObject(mapTable, orderTable, position, 1, 33);
      }
      else
      {
        position = 0;
        for (; position < 576; position = position + 1)
        {
          mapTable[position] = 1;
          orderTable[position] = position;
        }

        SetFirmCell(mapTable, orderTable, PosToIndex(5, 5), 25);
        SetFirmCell(mapTable, orderTable, PosToIndex(5, 20), 9);
        SetFirmCell(mapTable, orderTable, PosToIndex(20, 5), 9);
        SetFirmCell(mapTable, orderTable, PosToIndex(20, 20), 25);
      }
    }
    else
    {
      position = 0;
      for (; position < 576; position = position + 1)
      {
        mapTable[position] = 1;
        orderTable[position] = position;
      }

      SetFirmCell(mapTable, orderTable, PosToIndex(5, 5), 9);
      SetFirmCell(mapTable, orderTable, PosToIndex(5, 20), 17);
      SetFirmCell(mapTable, orderTable, PosToIndex(20, 5), 17);
      SetFirmCell(mapTable, orderTable, PosToIndex(20, 20), 9);
    }

    return mapTable;
  }

  /// <summary>
  /// Writes a plus-shaped block of nine firm cells around (X,Z). The centre gets 17 or 25 by the
  /// flag, the four cells at distance 1 get 513, and the four at distance 2 get 514. X and Z must
  /// lie in 3..22.
  /// </summary>
  private void MakePortal(int[] theMapTable, int[] theOrderTable, int theIndexX, int theIndexZ, bool theUpFlag)
  {
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX, theIndexZ), theUpFlag ? 17 : 25);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX - 1, theIndexZ), 513);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX + 1, theIndexZ), 513);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX, theIndexZ - 1), 513);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX, theIndexZ + 1), 513);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX - 2, theIndexZ), 514);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX + 2, theIndexZ), 514);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX, theIndexZ - 2), 514);
    SetFirmCell(theMapTable, theOrderTable, PosToIndex(theIndexX, theIndexZ + 2), 514);
  }

  /// <summary>
  /// 9999999 is the sentinel that RandomOrder uses to keep this cell out of random placement, so
  /// the map value written here is final.
  /// </summary>
  private void SetFirmCell(int[] theMapTable, int[] theOrderTable, int theIndex, int theValue)
  {
    theMapTable[theIndex] = theValue;
    theOrderTable[theIndex] = 9999999;
  }

  /// <summary>
  /// First it compacts the table, swapping each sentinel entry near the front with the last free
  /// one so that 0..last holds only free cells. Then it swaps each free entry with a random
  /// different entry in 0..last.
  /// </summary>
  private void RandomOrder(int[] theOrderTable)
  {
    int swap;
    int front;
    int last;
    int target;
    front = 0;
    last = theOrderTable.Length - 1;
    for (; 9999999 <= theOrderTable[last]; last = last - 1)
    {
    }

    for (; front < last; front = front + 1)
    {
      if (9999999 <= theOrderTable[front])
      {
        swap = theOrderTable[front];
        theOrderTable[front] = theOrderTable[last];
        theOrderTable[last] = swap;
        for (; 9999999 <= theOrderTable[last]; last = last - 1)
        {
        }
      }
    }

    front = 0;
    for (; front <= last; front = front + 1)
    {
      // Random.Range with ints excludes the upper bound, so target starts in 0..last-1. Bumping
      // draws at or above front yields any index in 0..last except front; with front 10, a draw of
      // 10 becomes 11.
      target = Random.Range(0, last);
      if (front <= target)
        target = target + 1;
      swap = theOrderTable[front];
      theOrderTable[front] = theOrderTable[target];
      theOrderTable[target] = swap;
    }
  }

  /// <summary>
  /// Places theLength cells facing each of four directions. The codes 2 + type*8 plus 0, 64, 128
  /// and 192 decode as class 2, type theType and direction 0 to 3, so each call uses 4 * theLength
  /// cells.
  /// </summary>
  private int MapEnemies(int[] theMapTable, int[] theOrderTable, int theStartPos, int theLength, int theType)
  {
    int position;
    position = MapObject(theMapTable, theOrderTable, theStartPos, theLength, 2 + theType * 8);
    position = MapObject(theMapTable, theOrderTable, position, theLength, 66 + theType * 8);
    position = MapObject(theMapTable, theOrderTable, position, theLength, 130 + theType * 8);
    position = MapObject(theMapTable, theOrderTable, position, theLength, 194 + theType * 8);
    return position;
  }

  /// <summary>
  /// Writes theValue at the cells named by order entries theStartPos..theStartPos + theLength - 1
  /// and returns the next unused position.
  /// </summary>
  private int MapObject(int[] theMapTable, int[] theOrderTable, int theStartPos, int theLength, int theValue)
  {
    int index;
    int endPos;
    endPos = theStartPos + theLength;
    index = theStartPos;
    for (; index < endPos; index = index + 1)
      theMapTable[theOrderTable[index]] = theValue;
    return endPos;
  }

  /// <summary>
  /// Rolls a 6.7% chance only when theLevel exceeds the stored threshold, which defaults to 9. A
  /// hit sets the threshold to theLevel + 9 and counts the win; a miss sets it to theLevel, so
  /// replaying that level never rolls again. The pair is saved only after a roll.
  /// </summary>
  private bool LuckyTest(int theLevel)
  {
    int[] luckTable = null;
    int nextLevel;
    int luckCount;
    bool lucky;
    lucky = false;
    luckTable = UserPrefsManager.GetIntTable("02B03");
    if (luckTable != null)
    {
      if (2 <= luckTable.Length)
      {
        nextLevel = luckTable[0];
        luckCount = luckTable[1];
      }
      else
      {
        nextLevel = 9;
        luckCount = 0;
      }
    }
    else
    {
      nextLevel = 9;
      luckCount = 0;
    }

    if (nextLevel < theLevel)
    {
      if (Random.value < 0.067f)
      {
        lucky = true;
        nextLevel = theLevel + 9;
        luckCount = luckCount + 1;
      }
      else
      {
        nextLevel = theLevel;
      }

      luckTable = new int[2];
      luckTable[0] = nextLevel;
      luckTable[1] = luckCount;
      UserPrefsManager.SetIntTable("02B03", luckTable);
    }

    return lucky;
  }

  private int PosToIndex(int thePosX, int thePosZ)
  {
    // Maps 1-based coordinates to 0..575; for example, (5,20) gives 4 * 24 + 19 = 115.
    return (thePosX - 1) * 24 + (thePosZ - 1);
  }
}
