/*
 * Groups all occurrence records of one article in one room and treats them as a single quantity.
 * It exposes a summed quantity, joined comments, distinct list types and permission flags derived
 * from each record's editability. The create, add, update and delete methods persist each record
 * through its own Save or Delete. They add records to or remove them from the in-memory list only
 * after that call returns true. Creation and addition pick a builder by the room's runtime type,
 * and the update method spreads a quantity change across editable records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class AggregatedRoomArticleOccurrence
    {
        /// <summary>
        /// Holds copies of the constructor's elements, so later changes to the caller's sequence do
        /// not affect it; a null sequence gives an empty aggregate.
        /// </summary>
        private readonly List<RoomArticleOccurrence> occurrences;

        public AggregatedRoomArticleOccurrence(AbstractRoom room, Article article, IEnumerable<RoomArticleOccurrence> occurrences)
        {
            if (room == null)
            {
                throw new ArgumentNullException("room");
            }
            if (article == null)
            {
                throw new ArgumentNullException("article");
            }

            this.Room = room;
            this.Article = article;
            this.occurrences = new List<RoomArticleOccurrence>();
            if (occurrences != null)
            {
                this.occurrences.AddRange(occurrences);
            }
        }

        public AbstractRoom Room { get; private set; }

        public Article Article { get; private set; }

        public IEnumerable<RoomArticleOccurrence> Occurrences
        {
            get
            {
                return this.occurrences;
            }
        }

        /// <summary>
        /// Adds up GrossQuantity over every record, editable or not; an empty aggregate gives 0.
        /// </summary>
        public int Quantity
        {
            get
            {
                return this.occurrences.Sum(o => o.GrossQuantity);
            }
        }

        /// <summary>
        /// Reads each record's "comment" attribute and skips null or empty values, so comments "a",
        /// "" and "b" give "a,b".
        /// </summary>
        public string Comments
        {
            get
            {
                return string.Join(",", this.occurrences.Select(o => o.GetAttribute("comment").StrValue).Where(s => !string.IsNullOrEmpty(s)));
            }
        }

        public int NumberOfOccurrences
        {
            get
            {
                return this.occurrences.Count;
            }
        }

        /// <summary>
        /// False when the article's Permission is above 2; otherwise true only while no record
        /// exists, so this path creates the first record and later changes go through
        /// UpdateOccurrence.
        /// </summary>
        public bool CanAddOccurrence
        {
            get
            {
                if (this.Article.Permission > 2)
                {
                    return false;
                }

                return this.occurrences.Count == 0;
            }
        }

        /// <summary>
        /// The count check is needed because All returns true on an empty list; deletion needs at
        /// least one record and every record editable.
        /// </summary>
        public bool CanDeleteOccurrence
        {
            get
            {
                if (this.occurrences.Count <= 0)
                {
                    return false;
                }

                return this.occurrences.All(o => o.IsEditable);
            }
        }

        /// <summary>
        /// A single editable record is enough, because UpdateOccurrence only touches editable
        /// records; an empty aggregate gives false.
        /// </summary>
        public bool CanUpdateOccurrence
        {
            get
            {
                return this.occurrences.Any(o => o.IsEditable);
            }
        }

        /// <summary>
        /// Records without a list type are skipped and repeated types appear once.
        /// </summary>
        public IEnumerable<int> ListTypes
        {
            get
            {
                return this.occurrences.Select(o => o.ListType).Where(t => t.HasValue).Select(t => t.Value).Distinct();
            }
        }

        /// <summary>
        /// Tries every record even after a failure and returns false if any Delete failed; records
        /// that failed to delete stay in the list.
        /// </summary>
        public bool DeleteOccurrence()
        {
            if (!this.CanDeleteOccurrence)
            {
                throw new InvalidOperationException("The occurrences is not deletable. Room: {0}, Article {1}".FormatWith(this.Room.Id, this.Article.Id));
            }

            bool success = true;
            // Removals are collected here and applied after the loop, because removing from a List
            // while enumerating it with foreach throws InvalidOperationException.
            List<RoomArticleOccurrence> deleteToRemove = new List<RoomArticleOccurrence>();
            foreach (RoomArticleOccurrence dbItem in this.occurrences)
            {
                if (dbItem.Delete())
                {
                    deleteToRemove.Add(dbItem);
                }
                else
                {
                    success = false;
                }
            }

            foreach (RoomArticleOccurrence dbItem in deleteToRemove)
            {
                this.occurrences.Remove(dbItem);
            }

            return success;
        }

        /// <summary>
        /// Skips the CanDeleteOccurrence check and deletes the given record even if it is not in
        /// this aggregate; it is removed from the list only when present, and the result reflects
        /// Delete alone.
        /// </summary>
        public bool DeleteOccurrence(RoomArticleOccurrence dbItem)
        {
            if (dbItem.Delete())
            {
                if (this.occurrences.Contains(dbItem))
                {
                    this.occurrences.Remove(dbItem);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Throws GaltenixException when no list can be found. It returns false, with dbItem null,
        /// when a unique list cannot be created, Save fails or the reload finds nothing. On success
        /// the stored record is the reloaded one.
        /// </summary>
        public bool CreateOccurrence(int quantity, IEnumerable<DbAttributeDefinition> additionalAttribs, out RoomArticleOccurrence dbItem)
        {
            dbItem = null;
            EquipmentListType listType;
            if (!this.TryGetListToAddTo(out listType))
            {
                throw new GaltenixException("Unable to get an equipment list to add to");
            }

            // A null result means the room is not a Room; the else branch then casts to
            // StandardRoom, which throws InvalidCastException for any other AbstractRoom type.
            Room room = this.Room as Room;
            // A single-list equipment type needs CreateUniqueEquipment to succeed before a record
            // can be placed on that list.
            if (room != null && room.GetEquipmentType(listType.Id) == EquipmentListType.ListType.SingleList && !room.CreateUniqueEquipment(listType.Id))
            {
                return false;
            }

            RoomArticleOccurrence occurrence;
            if (room != null)
            {
                RoomArticleOccurrenceBuilder occurrenceBuilder = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder;
                occurrence = occurrenceBuilder.NewRoomArticleOccurrence(room, this.Article.Id, quantity, listType.Id);
                if (!occurrence.Save())
                {
                    return false;
                }

                // Each requested definition is matched to the builder's own definition by
                // StringId; unmatched entries come back null from FirstOrDefault and go through
                // IgnoreNulls before the Union with the defaults. A null additionalAttribs makes
                // Select throw ArgumentNullException.
                var roomOcrnAttbs = occurrenceBuilder.GetAllAttributeDefinitions().ToList();
                var attribsToSearch = occurrenceBuilder.GetDefaultAttributeDefinitions().Union(additionalAttribs.Select(attb => roomOcrnAttbs.FirstOrDefault(roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId)).IgnoreNulls()).ToList();

                // Reloads the just-saved record by its quantity_id so the returned object carries
                // the requested attributes; the unsaved-shape instance is replaced.
                occurrence = occurrenceBuilder.GetRoomArticleOccurrences(
                    room,
                    LoadOccurrencesFilter.None,
                    attribsToSearch,
                    new DbFilter("occurrence.quantity_id = {0}".FormatWith(occurrence.GetAttribute("quantity_id").Value))).FirstOrDefault();

                if (occurrence == null)
                {
                    return false;
                }
            }
            else
            {
                StandardRoom stdRoom = (StandardRoom)this.Room;
                StandardRoomArticleOccurrenceBuilder occurrenceBuilder = CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder;
                occurrence = occurrenceBuilder.NewRoomArticleOccurrence(stdRoom, this.Article.Id, quantity, listType.Id);
                if (!occurrence.Save())
                {
                    return false;
                }

                var stdRoomOcrnAttbs = occurrenceBuilder.GetAllAttributeDefinitions().ToList();
                // Same attribute matching as the Room branch, against the standard-room builder's
                // definitions.
                var attribsToSearch = occurrenceBuilder.GetDefaultAttributeDefinitions().Union(additionalAttribs.Select(attb => stdRoomOcrnAttbs.FirstOrDefault(stdRoomOcrnAttb => attb.StringId == stdRoomOcrnAttb.StringId)).IgnoreNulls()).ToList();

                occurrence = occurrenceBuilder.GetRoomArticleOccurrences(
                    stdRoom,
                    LoadOccurrencesFilter.None,
                    attribsToSearch,
                    new DbFilter("occurrence.quantity_id = {0}".FormatWith(occurrence.GetAttribute("quantity_id").Value))).FirstOrDefault();

                if (occurrence == null)
                {
                    return false;
                }
            }

            this.occurrences.Add(occurrence);
            dbItem = occurrence;
            return true;
        }

        /// <summary>
        /// Unlike CreateOccurrence, a missing list yields false instead of an exception.
        /// </summary>
        public bool AddOccurrence(int quantity)
        {
            EquipmentListType listType;
            return this.TryGetListToAddTo(out listType) && this.AddOccurrence(quantity, listType.Id);
        }

        /// <summary>
        /// Checks run in order: CanAddOccurrence (InvalidOperationException), quantity at least 1
        /// (ArgumentOutOfRangeException), then a saved article (InvalidOperationException).
        /// </summary>
        public bool AddOccurrence(int quantity, int listId)
        {
            if (!this.CanAddOccurrence)
            {
                throw new InvalidOperationException("The occurrences is not deletable. Room: {0}, Article {1}".FormatWith(this.Room.Id, this.Article.Id));
            }

            if (quantity < 1)
            {
                throw new ArgumentOutOfRangeException("quantity", "Can not set quantity to less than 1.");
            }

            if (this.Article.IsNew)
            {
                throw new InvalidOperationException("Article must be saved to the database before creating an occurrence for it");
            }

            // For a Room, a single-list equipment type needs its unique equipment created first,
            // as in CreateOccurrence.
            if (this.Room is Room)
            {
                var room = (Room)this.Room;
                if (room.GetEquipmentType(listId) == EquipmentListType.ListType.SingleList && !room.CreateUniqueEquipment(listId))
                {
                    return false;
                }
            }

            RoomArticleOccurrence occurrence;
            if (this.Room is Room)
            {
                occurrence = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder.NewRoomArticleOccurrence((Room)this.Room, this.Article.Id, quantity, listId);
            }
            else
            {
                occurrence = CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder.NewRoomArticleOccurrence((StandardRoom)this.Room, this.Article.Id, quantity, listId);
            }

            // The saved instance is added as is, without the reload CreateOccurrence performs.
            if (occurrence.Save())
            {
                this.occurrences.Add(occurrence);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the aggregate's total to quantity by changing editable records; passing the current
        /// total throws ArgumentOutOfRangeException.
        /// </summary>
        public bool UpdateOccurrence(int quantity)
        {
            if (!this.CanUpdateOccurrence)
            {
                throw new InvalidOperationException("The occurrences is not deletable. Room: {0}, Article {1}".FormatWith(this.Room.Id, this.Article.Id));
            }

            if (quantity < 1)
            {
                throw new ArgumentOutOfRangeException("quantity", "Can not set quantity to less than 1. Use Delete instead");
            }

            var dQuantity = quantity - this.Quantity;
            if (dQuantity == 0)
            {
                throw new ArgumentOutOfRangeException("quantity", "The count is the same");
            }

            // The whole increase goes to the first editable record: with total 5 and quantity 8,
            // dQuantity is 3 and that record's GrossQuantity grows by 3.
            if (dQuantity > 0)
            {
                var occurrence = this.occurrences.FirstOrDefault(o => o.IsEditable);
                if (occurrence != null)
                {
                    occurrence.GrossQuantity += dQuantity;
                    return occurrence.Save();
                }

                return false;
            }

            // Trims editable records in list order, deleting each whose quantity fits in the
            // remainder and reducing the first larger one. With editable records 2 and 4 and
            // quantity 3, trim is 3: the 2 is deleted, leaving 1, then the 4 becomes 3.
            if (dQuantity < 0)
            {
                var quantityToTrim = dQuantity * -1;
                var occurrencesToTrim = this.occurrences.Where(o => o.IsEditable).ToList();

                // Returns false before changing anything when the editable records cannot absorb
                // the reduction.
                if (occurrencesToTrim.Sum(o => o.GrossQuantity) < quantityToTrim)
                {
                    return false;
                }

                while (quantityToTrim > 0 && occurrencesToTrim.Any())
                {
                    var toTrim = occurrencesToTrim.First();
                    if (toTrim.GrossQuantity > quantityToTrim)
                    {
                        toTrim.GrossQuantity -= quantityToTrim;
                        if (toTrim.Save())
                        {
                            quantityToTrim = 0;
                        }
                    }
                    else
                    {
                        var quantityTrimmed = toTrim.GrossQuantity;
                        if (toTrim.Delete())
                        {
                            quantityToTrim -= quantityTrimmed;
                            this.occurrences.Remove(toTrim);
                        }
                    }

                    // Each record is visited once whatever the outcome; a failed Save or Delete
                    // leaves quantityToTrim above zero, so the method returns false.
                    occurrencesToTrim.Remove(toTrim);
                }

                return quantityToTrim == 0;
            }

            return false;
        }

        private bool TryGetListToAddTo(out EquipmentListType listType)
        {
            return OccurrenceBuilder.TryGetBestListToAddTo(out listType, this.Room, this.Article, false);
        }
    }
}
