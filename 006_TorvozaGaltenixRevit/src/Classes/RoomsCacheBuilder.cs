/*
 * Builds the cache that matches Revit rooms in the model against rooms in the Galtenix database.
 * It loads database rooms through the room builder and filter, gets model rooms from the provider,
 * and hands both, with the configuration, to MatchedRoomsCache.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Addins.Classes;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


using static EnumerableExtensions;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomsCacheBuilder : IRoomsCacheBuilder<RevitInstance, RevitSpatialElement>
    {
        public MatchedRoomsCache<RevitInstance, RevitSpatialElement> Build(
            AttributeConfiguration roomConfig,
            Torvoza.Galtenix.Classes.RoomBuilder roomDbBuilder,
            DbFilter roomDbFilter,
            IModelItemsProvider<RevitSpatialElement> roomsInModelProvider)
        {
            // The configuration's key attribute is joined to the builder's defaults, with Union
            // dropping it if already present, so every loaded database room carries the key value.
            List<DbAttributeDefinition> attributesToEvaluate = roomDbBuilder.GetDefaultAttributeDefinitions().Union(new DbAttributeDefinition[] { roomConfig.GaltenixAttributeKeyDefinition }).ToList();
            IList<Room> db_rooms = roomDbBuilder.GetItems(attributesToEvaluate, roomDbFilter);
            IEnumerable<RevitSpatialElement> rooms_in_model = roomsInModelProvider.GetModelItems();
            return new MatchedRoomsCache(rooms_in_model, db_rooms, roomConfig);
        }
    }
}
