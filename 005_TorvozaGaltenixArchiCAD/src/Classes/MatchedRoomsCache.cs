/*
 * For each model zone matched to a database room, pairs the database occurrences in that room with
 * the model instances found in it. Rooms with neither are dropped.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class MatchedRoomsCache : MatchedRoomsCache<ACObjectItem, AcZoneItem>
    {
        public MatchedRoomsCache(IEnumerable<AcZoneItem> roomsInModel, 
            IEnumerable<Room> roomsInDb, AttributeConfiguration roomMatchConfig) : base(roomsInModel, roomsInDb, roomMatchConfig)
        { }

        public override IEnumerable<MatchedRoomContent<ACObjectItem, AcZoneItem>> LoadContent(
            AttributeConfiguration instancesConfig, OccurrencesInRoomProvider occurrencesInRoomProvider,
            IDependentModelItemsProvider<ACObjectItem, AcZoneItem> instancesInRoomProvider)
        {
            // Matching runs through ACSyncManager with the room matching config, and only its
            // Linked results are used. Each linked room then costs one database query and one
            // model query. The query is deferred, so nothing runs until the caller enumerates it,
            // and every enumeration repeats the matching and both queries. Example: a linked room
            // with zero occurrences and zero instances fails the where clause and is left out.
            var output = from result 
                in new ACSyncManager<AcZoneItem, AbstractRoom>(RoomsMatchingConfig).SyncMatch(RoomsInDatabase, RoomsInModel, false).Linked
                select new { matchedRoom = result, occurrencesInRoom = occurrencesInRoomProvider.GetItemsFromDb(result.GaltenixItem, instancesConfig.AllGaltenixAttributes) } into roomWithOccurrences
                select new { roomWithOccurrences, instancesInRoom = instancesInRoomProvider.GetModelItems(roomWithOccurrences.matchedRoom.ExternalElement) } into roomContent
                where roomContent.roomWithOccurrences.occurrencesInRoom.Any() || roomContent.instancesInRoom.Any()
                select new MatchedRoomContent<ACObjectItem, AcZoneItem> { LinkedRoom = roomContent.roomWithOccurrences.matchedRoom, InstancesInRoom = roomContent.instancesInRoom, OccurrencesInRoom = roomContent.roomWithOccurrences.occurrencesInRoom };

            return output;
        }
    }
}
