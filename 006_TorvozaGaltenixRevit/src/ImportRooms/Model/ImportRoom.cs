/*
 * Wraps one Revit spatial element chosen for import and derives from it a number and name pair for
 * each room function level. The constructor creates one ExternalRoomLevelImportInfo per defined
 * level. UpdateLevelPreviewInfo reads each level's key attribute from the element and splits the
 * text according to that level's parsing mode. It fills LevelDefinitions in the same order as the
 * levels passed in, so index i always refers to roomFunctionLevels[i].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
  public class ImportRoom : IImportedItem
  {
    #region fields
    private readonly List<IRoomLevelImportInfo> levelReferences;
    private readonly RevitSpatialElement fromRoom;
    #endregion

    public RevitSpatialElement FromRoom { get { return fromRoom; } }

    public ImportRoom(RevitSpatialElement fromRoom, IEnumerable<IFunctionLevelAttributeContainer> definedLevels)
    {
      this.fromRoom = fromRoom;
      CanImport = false;
      levelReferences = new List<IRoomLevelImportInfo>(definedLevels.Select(lvl => new ExternalRoomLevelImportInfo(fromRoom, lvl)));
    }

    public bool CanImport { get; private set; }
    public KeyValuePair<string, string>[] LevelDefinitions { get; private set; }

    public void UpdateLevelPreviewInfo(IFunctionLevelAttributeContainer[] roomFunctionLevels)
    {
      // The array is replaced on every call and is sized and ordered like roomFunctionLevels.
      LevelDefinitions = new KeyValuePair<String, String>[roomFunctionLevels.Length];

      for(var i = 0; i < roomFunctionLevels.Length; i++)
      {
        var currentLevel = roomFunctionLevels[i];
        var value = fromRoom.GetElementValue(currentLevel.KeyAttribute);
        // A missing value still fills its index, with an empty number and name, so positions stay
        // aligned with the levels.
        if(value == null){
          LevelDefinitions[i] = new KeyValuePair<string, string>(string.Empty, string.Empty);
          continue;
        }

        
        var number = string.Empty;
        var name = string.Empty;
        var valueStr = value.ToString().Trim();

        switch(currentLevel.SeparateNumberAndNameMode)
        {
          case RoomLevelAttributeImportOptions.NameOnly:
            name = valueStr;
            break;

          case RoomLevelAttributeImportOptions.NumberOnly:
            number = valueStr;
            break;

          // Example: separator " - " and value "02 - Ward" give number "02" and name "Ward". When
          // the separator is empty, absent, or found at index 0, the whole text becomes the
          // number.
          case RoomLevelAttributeImportOptions.NumberAndName:
            var separatorIdx = !String.IsNullOrEmpty(currentLevel.NumberAndNameSeparator) 
              ? valueStr.IndexOf(currentLevel.NumberAndNameSeparator, StringComparison.Ordinal) 
              : -1;
            if(separatorIdx > 0)
            {
              number = valueStr.Substring(0, separatorIdx).Trim();
              name = valueStr.Substring(separatorIdx + currentLevel.NumberAndNameSeparator.Length).Trim();
            } else {
              number = valueStr;
            }
            
            break;

          default:
            // Any other mode aborts the update and leaves the partly filled new array in
            // LevelDefinitions.
            throw new ApplicationException(string.Format("Provided mode of parsing a field that defines a room function level is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", currentLevel.SeparateNumberAndNameMode));
        }

        LevelDefinitions[i] = new KeyValuePair<String, String>(number, name);
      }
    }

    public String Name { get { return fromRoom.Name; } }
    public String Number { get { return fromRoom.Number; } }

    public IList<IRoomLevelImportInfo> LevelReferences { get { return levelReferences; } }
  }
}
