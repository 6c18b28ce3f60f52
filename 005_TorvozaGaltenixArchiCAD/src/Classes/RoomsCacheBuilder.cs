/*
 * Loads database rooms and model zones and hands both, with the room config, to a new
 * MatchedRoomsCache.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class RoomsCacheBuilder : IRoomsCacheBuilder<ACObjectItem, AcZoneItem>
    {
        public MatchedRoomsCache<ACObjectItem, AcZoneItem> Build(AttributeConfiguration roomConfig, RoomBuilder roomDbBuilder, DbFilter roomDbFilter, IModelItemsProvider<AcZoneItem> roomsInModelProvider)
        {
            // Adds the room key definition to the builder's default attributes so the key is
            // loaded for matching. Union drops it if the defaults already contain an equal
            // definition.
            var attributes = roomDbBuilder.GetDefaultAttributeDefinitions().Union(new DbAttributeDefinition[]
            { roomConfig.GaltenixAttributeKeyDefinition }).ToList();
            var roomsInDb = roomDbBuilder.GetItems(attributes, roomDbFilter);
            // Model zones come from the provider each time Build runs.
            return new MatchedRoomsCache(roomsInModelProvider.GetModelItems(), roomsInDb, roomConfig);
        }
    }
}
