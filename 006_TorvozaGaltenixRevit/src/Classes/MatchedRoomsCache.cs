/*
 * Matches rooms in the Revit model with rooms in the database and loads the contents of each
 * matched pair. LoadContent matches rooms by the configured parameters. For each linked room it
 * asks the occurrence provider for the database occurrences and the instance provider for the
 * model instances. Rooms that have neither are dropped.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class MatchedRoomsCache : Addins.Classes.MatchedRoomsCache<RevitInstance, RevitSpatialElement>
    {
        public MatchedRoomsCache(IEnumerable<RevitSpatialElement> roomsInModel, IEnumerable<Room> roomsInDb, AttributeConfiguration roomMatchConfig) : base(roomsInModel, roomsInDb, roomMatchConfig)
        {
        }

        public override IEnumerable<MatchedRoomContent<RevitInstance, RevitSpatialElement>> LoadContent(AttributeConfiguration instancesConfig, OccurrencesInRoomProvider occurrencesInRoomProvider, IDependentModelItemsProvider<RevitInstance, RevitSpatialElement> instancesInRoomProvider)
        {
            //match rooms by parameters, only match, never merge!
            var syncManager = new RevitSpatialElementSyncManager<AbstractRoom>(this.RoomsMatchingConfig, false);

            // Only linked pairs are used; rooms present on one side only are ignored here.
            var matchedRooms = syncManager.SyncMatch(this.RoomsInDatabase, this.RoomsInModel, false).Linked.ToList();

            return matchedRooms.Select(matchedRoom => new
            {
                matchedRoom,
                occurrencesInRoom = occurrencesInRoomProvider.GetItemsFromDb(matchedRoom.GaltenixItem, instancesConfig.AllGaltenixAttributes)
            })
            .Select(a => new
            {
                a,
                instancesInRoom = instancesInRoomProvider.GetModelItems(a.matchedRoom.ExternalElement)
            })
            .Where(@t => @t.a.occurrencesInRoom.Any() || @t.instancesInRoom.Any())
            .Select(@t => new MatchedRoomContent<RevitInstance, RevitSpatialElement>()
            {
                LinkedRoom = @t.a.matchedRoom,
                InstancesInRoom = @t.instancesInRoom,
                OccurrencesInRoom = @t.a.occurrencesInRoom
            }).ToList();
        }
    }
}
