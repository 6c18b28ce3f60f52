/*
 * Builds a MatchedRoomsCache from a room attribute configuration, a database room builder and
 * filter, and a provider of the model's external rooms; both type parameters must be reference
 * types implementing IExternalItem.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IRoomsCacheBuilder<TExternalInstance, TExternalRoom> where TExternalInstance : class, IExternalItem where TExternalRoom : class, IExternalItem
    {
        MatchedRoomsCache<TExternalInstance, TExternalRoom> Build(AttributeConfiguration roomConfig, RoomBuilder roomDbBuilder, DbFilter roomDbFilter, 
            IModelItemsProvider<TExternalRoom> roomsInModelProvider);
    }
}
