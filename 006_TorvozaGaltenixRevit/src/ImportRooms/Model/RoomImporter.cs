/*
 * Writes the selected levels and their rooms to the database in order, reporting progress and
 * checking for cancellation before each item. For each level, a virtual level is created first.
 * Each room is then created under the level's database record and given key data linking it to its
 * Revit element before its data is synced. The first failure or cancellation ends the run with
 * false and a message, and the import counters keep whatever was reached. OnNextStep and Continue
 * are called without null checks, so both must be set before ImportRooms runs.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class RoomImporter
  {
    #region Fields
    private readonly CreateRoomInDbHelper dbRoomBuilder;
    private readonly CreateRoomLevelInDbHelper dbRoomLevelBuilder;
    private readonly SyncDataManagerBase syncManager;
    #endregion

    public RoomImporter(CreateRoomInDbHelper dbRoomBuilder, CreateRoomLevelInDbHelper dbRoomLevelBuilder, SyncDataManagerBase syncManager)
    {
      this.dbRoomBuilder = dbRoomBuilder;
      this.dbRoomLevelBuilder = dbRoomLevelBuilder;
      this.syncManager = syncManager;
    }

    public Action<int, int> OnNextStep { private get; set; }
    public Func<bool> Continue { private get; set; }
    public int ImportedLevelsCount { get; private set; }
    public int ImportedRoomsCount { get; private set; }

    public bool ImportRooms(IEnumerable<ILevelToBeImported> levelsToBeImported, out string errMsg)
    {
      var steps = 0;
      var levelsList = levelsToBeImported.ToList();
      // Each level and each room counts as one step. Example: two levels holding 3 and 4 rooms
      // give 7 + 2 = 9 steps.
      var allItemsCount = levelsList.Sum(lvl => lvl.RoomsToBeImported.Count()) + levelsList.Count;

      foreach(var lvl in levelsList)
      {
        if(!Continue()) {
          errMsg = "The operation was cancelled by user";
          return false;
        }

        // Only virtual levels are created in the database. A level that already exists is still
        // counted as a progress step.
        if(lvl.LevelDefinition.IsVirtualNode)
        {
          if(!dbRoomLevelBuilder.CreateRoomLevelInDatabase(lvl.LevelDefinition, out errMsg)) {
            return false;
          }
          ImportedLevelsCount++;
        }

        steps++;
        OnNextStep(steps, allItemsCount);

        foreach(var room in lvl.RoomsToBeImported)
        {
          if(!Continue()) {
            errMsg = "The operation was cancelled by user";
            return false;
          }

          Room roomInDb;
          if(!dbRoomBuilder.CreateRoomInDatabase(lvl.LevelDefinition.RoomLevelInDb, out roomInDb, out errMsg)) {
            return false;
          }

          // Without key data the sync is not attempted and the import stops. The room just created
          // stays in the database.
          if(syncManager.WriteKeyData(roomInDb, room.FromRoom)) {
            syncManager.SyncItemData(roomInDb, room.FromRoom, true, true, false);
          } else {
            errMsg = $"Not able to write a key data for a room \"{roomInDb.Number}\"";
            return false;
          }

          ImportedRoomsCount++;

          steps++;
          OnNextStep(steps, allItemsCount);
        }
        
      }
      errMsg = string.Empty;
      return true;
    }
  }
}
