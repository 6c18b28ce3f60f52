namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Item;

    using Npgsql;

    /// <summary>
    /// The sync occurrences helper.
    /// </summary>
    /// <typeparam name="TExternalInstance">
    /// </typeparam>
    public class SyncOccurrencesHelper<TExternalInstance> where TExternalInstance : class, IExternalItem
    {
        /// <summary>
        /// The room occurrence builder.
        /// </summary>
        private readonly RoomArticleOccurrenceBuilder roomOccurrenceBuilder;

        /// <summary>
        /// The std room occurrence builder.
        /// </summary>
        private readonly StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder;

        /// <summary>
        /// The attributes to load.
        /// </summary>
        private readonly IList<DbAttributeDefinition> attributesToLoad;

        /// <summary>
        /// The link manager.
        /// </summary>
        private readonly ILinkManager linkManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncOccurrencesHelper{TExternalInstance}"/> class.
        /// </summary>
        /// <param name="roomOccurrenceBuilder">
        /// The room occurrence builder.
        /// </param>
        /// <param name="stdRoomOccurrenceBuilder">
        /// The std room occurrence builder.
        /// </param>
        /// <param name="attributesToLoad">
        /// The attributes to load.
        /// </param>
        /// <param name="linkManager">
        /// The link manager.
        /// </param>
        public SyncOccurrencesHelper(
            RoomArticleOccurrenceBuilder roomOccurrenceBuilder,
            StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder,
            IEnumerable<DbAttributeDefinition> attributesToLoad,
            ILinkManager linkManager)
        {
            // Both builders are kept because an occurrence can belong to a Room or to a
            // StandardRoom, and each type has its own builder.
            this.roomOccurrenceBuilder = roomOccurrenceBuilder;
            this.stdRoomOccurrenceBuilder = stdRoomOccurrenceBuilder;
            this.linkManager = linkManager;
            // The attributes are materialised once because they are unioned with the default
            // definitions on every occurrence lookup.
            this.attributesToLoad = attributesToLoad as IList<DbAttributeDefinition> ?? attributesToLoad.ToList();
        }

        /// <summary>
        /// Splits given original occurrence in galteNix into multiple occurrences to match given groups of instances from external application. Returns a list of matched groups with created occurrences.
        /// </summary>
        /// <param name="originalMatch">
        /// The original match.
        /// </param>
        /// <param name="roomInGaltenix">
        /// The room in galtenix.
        /// </param>
        /// <param name="updateQuantity">
        /// The update quantity.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// </exception>
        /// <exception cref="ApplicationException">
        /// </exception>
        public IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> Split(
            IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> originalMatch, AbstractRoom roomInGaltenix, bool updateQuantity = false)
        {
            // A failed cast gives null, and the type checks below reject null with the
            // ArgumentException.
            var occurrenceToSplit = originalMatch.GaltenixItem as RoomArticleOccurrence;
            // The groups are sorted by ascending quantity. The loop hands out the larger groups
            // first, and the smallest group, at index 0, stays on the original occurrence.
            var unmatchedGroupsOfInstances = originalMatch.GroupsOfExternalItems.OrderBy(g => g.Quantity).ToList();

            if (!(occurrenceToSplit is UniqueRoomArticleOccurrence) && !(occurrenceToSplit is StandardRoomArticleOccurrence))
            {
                throw new ArgumentException("Can not split an occurrence that is neither defined in a room nor in a room template.", "originalMatch");
            }

            // A split is refused when existing equipment is attached, which is a positive
            // RealExistingQuantity.
            if (occurrenceToSplit is UniqueRoomArticleOccurrence && ((UniqueRoomArticleOccurrence)occurrenceToSplit).RealExistingQuantity > 0)
            {
                throw new ApplicationException("Occurrence with existing equipment attached can't be split.");
            }

            // Without a quantity update, every part needs at least one planned unit. The group
            // count therefore may not exceed GrossQuantity.
            if (!updateQuantity && unmatchedGroupsOfInstances.LongCount() > occurrenceToSplit.GrossQuantity)
            {
                throw new ApplicationException("Can not split occurrence, because a number of parts exceeding the planned quantity.");
            }

            if (occurrenceToSplit is UniqueRoomArticleOccurrence && ((UniqueRoomArticleOccurrence)occurrenceToSplit).SubArticlesCount > 0)
            {
                throw new ApplicationException("Can not split an occurrence that have sub-articles.");
            }

            if (!occurrenceToSplit.IsEditable)
            {
                throw new ApplicationException("Can not split an occurrence that is not editable.");
            }

            int remainingPlannedQuantity = occurrenceToSplit.GrossQuantity;
            int remainingPlannedExistingQuantity = occurrenceToSplit is UniqueRoomArticleOccurrence ? ((UniqueRoomArticleOccurrence)occurrenceToSplit).PlannedExistingQuantity : 0;

            // The results to be returned
            var matchedGroups = new List<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
            // The loop stops before index 0, so the original occurrence keeps the smallest group.
            for (int i = unmatchedGroupsOfInstances.Count - 1; i > 0; i--)
            {
                IGroupOfInstances<TExternalInstance, IArticleOccurrence> group = unmatchedGroupsOfInstances[i];
                unmatchedGroupsOfInstances.Remove(group);

                // One unit is held back for each group still waiting, so later groups are never
                // left with zero. For example, with gross 10 and groups 2, 3, 6: 6 gets min(6,
                // 10-2) = 6 and 3 gets min(3, 4-1) = 3, which leaves 1 for the original.
                int newQuantity = Math.Min(group.Quantity, Math.Max(0, remainingPlannedQuantity - unmatchedGroupsOfInstances.Count));
                // The existing quantity is shared out the same way, and a copy never gets more
                // existing units than its planned quantity.
                int newQuantityExisting = Math.Min(newQuantity, Math.Max(0, remainingPlannedExistingQuantity - unmatchedGroupsOfInstances.Count));

                var sql = new NpgsqlCommand(
                    "SELECT copy_article_occurrence(:p_qid, :p_qty, :p_exist_qty) AS new_qty_id",
                    CSProject.CurrentInstance.Connection.Connection);
                sql.Parameters.AddWithValue("p_qid", occurrenceToSplit.QuantityId);
                // With updateQuantity, the copy takes the group's full quantity instead of the
                // reserved share.
                sql.Parameters.AddWithValue("p_qty", updateQuantity ? group.Quantity : newQuantity);
                sql.Parameters.AddWithValue("p_exist_qty", newQuantityExisting);

                using (NpgsqlDataReader du = sql.ExecuteReader())
                {
                    if (du.Read())
                    {
                        var newOccurrenceQuantityId = du.GetInt32(du.GetOrdinal("new_qty_id"));
                        // The reader is closed before the follow-up query. Npgsql allows only one
                        // open reader per connection.
                        du.Close();

                        // The copy is loaded again through its quantity_id, so it comes back with
                        // the default and requested attributes loaded.
                        RoomArticleOccurrence createdOccurrence = this.GetRoomArticleOccurrences(
                            roomInGaltenix,
                            new DbFilter(new DbFilterAttribute(
                                             this.roomOccurrenceBuilder.GetAttributeDefinition("quantity_id"),
                                             newOccurrenceQuantityId))).First(
                                                 o => o.ArticleId == occurrenceToSplit.ArticleId);

                        // Only instances whose key data was written for the new occurrence are
                        // recorded as linked to it.
                        Dictionary<TExternalInstance, IArticleOccurrence> elementsLinkedToNewOccurrence =
                            group.GetLinkedTo(occurrenceToSplit).Where(
                                instanceToLink =>
                                this.linkManager.WriteKeyData(createdOccurrence, instanceToLink)).ToDictionary(
                                    instanceToLink => instanceToLink,
                                    instanceToLink => (IArticleOccurrence)createdOccurrence);

                        matchedGroups.Add(
                            new MatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>(
                                createdOccurrence,
                                new[]
                                    {
                                        new GroupOfInstancesContainer<TExternalInstance, IArticleOccurrence>(group, elementsLinkedToNewOccurrence) 
                                    }, 
                                false));
                    }
                }

                // The remaining amounts are reduced by the reserved share even when updateQuantity
                // wrote the full group quantity.
                remainingPlannedQuantity -= newQuantity;
                remainingPlannedExistingQuantity -= newQuantityExisting;
            }

            // The original keeps the leftover quantity, or the quantity of the smallest group when
            // updateQuantity is set.
            occurrenceToSplit.GrossQuantity = updateQuantity ? unmatchedGroupsOfInstances[0].Quantity : remainingPlannedQuantity;
            if (occurrenceToSplit is UniqueRoomArticleOccurrence)
            {
                ((UniqueRoomArticleOccurrence)occurrenceToSplit).PlannedExistingQuantity = remainingPlannedExistingQuantity;
            }

            // The original is saved only after all the copies exist. It is the last entry in the
            // result.
            occurrenceToSplit.Save();

            matchedGroups.Add(
                new MatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>(occurrenceToSplit, unmatchedGroupsOfInstances, false));

            return matchedGroups;
        }

        /// <summary>
        /// Creates new room article occurrences in galtenix to match all given groups of instances.
        /// </summary>
        /// <param name="roomInGaltenix">
        /// The room in galtenix.
        /// </param>
        /// <param name="articleInGaltenix">
        /// The article in galtenix.
        /// </param>
        /// <param name="groupsOfInstances">
        /// The groups of instances.
        /// </param>
        /// <param name="listTypeId">
        /// The list type id.
        /// </param>
        /// <param name="matchedOccurrences">
        /// The matched occurrences.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Create(AbstractRoom roomInGaltenix, Article articleInGaltenix, IEnumerable<IGroupOfInstances<TExternalInstance, IArticleOccurrence>> groupsOfInstances, int listTypeId, out IEnumerable<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>> matchedOccurrences)
        {
            var asRoom = roomInGaltenix as Room;
            if (asRoom != null)
            {
                // In a room with unique equipment, the unique list must be created first. A room
                // with standard equipment is refused with no result.
                Room.Type roomType = asRoom.GetEquipmentType(listTypeId);
                if ((roomType == Room.Type.UNIQUE && !asRoom.CreateUniqueEquipment(listTypeId))
                    || (roomType == Room.Type.STANDARD))
                {
                    matchedOccurrences = Enumerable.Empty<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
                    return false;
                }
            }

            var matchedGroups = new List<IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>>();
            foreach (IGroupOfInstances<TExternalInstance, IArticleOccurrence> group in groupsOfInstances)
            {
                RoomArticleOccurrence createdOccurrence = this.NewRoomArticleOccurrence(
                    roomInGaltenix, articleInGaltenix.Id, group.Quantity, listTypeId);

                // On a failed save, the groups created so far are returned along with false.
                if (!createdOccurrence.Save())
                {
                    matchedOccurrences = matchedGroups;
                    return false;
                }

                // The occurrence is loaded again by quantity_id so the result carries the full
                // attribute set.
                createdOccurrence = this.GetRoomArticleOccurrences(
                    roomInGaltenix,
                    new DbFilter(
                        new DbFilterAttribute(
                            this.roomOccurrenceBuilder.GetAttributeDefinition("quantity_id"),
                            createdOccurrence.QuantityId))).First(o => o.ArticleId == articleInGaltenix.Id);

                matchedGroups.Add(
                    new MatchedGroupOfInstances<TExternalInstance, IArticleOccurrence>(
                        createdOccurrence, new[] { group }, false));
            }

            matchedOccurrences = matchedGroups;
            return true;
        }

        /// <summary>
        /// Updates gross quantity (number of articles in respective room) to match number of linked instances.
        /// </summary>
        /// <param name="matchedOccurrence">
        /// The matched occurrence.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool UpdateQuantity(IMatchedGroupOfInstances<TExternalInstance, IArticleOccurrence> matchedOccurrence)
        {
            var asRoomOccurrence = matchedOccurrence.GaltenixItem as RoomArticleOccurrence;
            if (asRoomOccurrence == null)
            {
                throw new ArgumentNullException("matchedOccurrence", "Can not update quantity of an occurrence that does not exist yet.");
            }

            // At most one correction applies. A surplus raises GrossQuantity, a shortage lowers
            // it, and a balanced group is saved unchanged.
            if (matchedOccurrence.InstancesSurplus > 0)
            {
                asRoomOccurrence.GrossQuantity += matchedOccurrence.InstancesSurplus;
            }
            else if (matchedOccurrence.InstancesShortage > 0)
            {
                asRoomOccurrence.GrossQuantity -= matchedOccurrence.InstancesShortage;
            }

            return matchedOccurrence.GaltenixItem.Save();
        }

        /// <summary>
        /// The new room article occurrence.
        /// </summary>
        /// <param name="roomInGaltenix">
        /// The room in galtenix.
        /// </param>
        /// <param name="articleId">
        /// The article id.
        /// </param>
        /// <param name="quantity">
        /// The quantity.
        /// </param>
        /// <param name="listId">
        /// The list id.
        /// </param>
        /// <returns>
        /// The <see cref="RoomArticleOccurrence"/>.
        /// </returns>
        /// <exception cref="ApplicationException">
        /// </exception>
        private RoomArticleOccurrence NewRoomArticleOccurrence(AbstractRoom roomInGaltenix, int articleId, int quantity, int listId)
        {
            var asRoom = roomInGaltenix as Room;
            if (asRoom != null)
            {
                return this.roomOccurrenceBuilder.NewRoomArticleOccurrence(asRoom, articleId, quantity, listId);
            }

            var asStdRoom = roomInGaltenix as StandardRoom;
            if (asStdRoom != null)
            {
                return this.stdRoomOccurrenceBuilder.NewRoomArticleOccurrence(asStdRoom, articleId, quantity, listId);
            }

            throw new ApplicationException("There are no other types than Room and StandardRoom supported here");
        }

        /// <summary>
        /// The get room article occurrences.
        /// </summary>
        /// <param name="roomInGaltenix">
        /// The room in galtenix.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/>.
        /// </returns>
        /// <exception cref="ApplicationException">
        /// </exception>
        private IEnumerable<RoomArticleOccurrence> GetRoomArticleOccurrences(AbstractRoom roomInGaltenix, DbFilter filter = null)
        {
            var asRoom = roomInGaltenix as Room;
            if (asRoom != null)
            {
                // The default attribute definitions are unioned with the extra ones so each
                // definition is loaded once.
                return this.roomOccurrenceBuilder.GetRoomArticleOccurrences(
                    asRoom, LoadOccurrencesFilter.None, this.roomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(this.attributesToLoad), filter);
            }

            var asStdRoom = roomInGaltenix as StandardRoom;
            if (asStdRoom != null)
            {
                return this.stdRoomOccurrenceBuilder.GetRoomArticleOccurrences(
                    asStdRoom, LoadOccurrencesFilter.None, this.stdRoomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(this.attributesToLoad), filter);
            }

            throw new ApplicationException("There are no other types than Room and StandardRoom supported here");
        }
    }
}
