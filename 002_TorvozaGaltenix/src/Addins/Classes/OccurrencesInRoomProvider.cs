using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Provides Galtenix occurrences inside a given room.
    /// </summary>
    public class OccurrencesInRoomProvider
    {
        private readonly RoomArticleOccurrenceBuilder roomOccurrenceBuilder;
        private readonly StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder;
        private readonly LoadOccurrencesFilter loadOptions;

        /// <summary>
        /// The constructor of the class
        /// </summary>
        /// <param name="roomOccurrenceBuilder">The Room occurrence builder instance.</param>
        /// <param name="stdRoomOccurrenceBuilder">The StandardRoom occurrence builder instance.</param>
        /// <param name="loadOptions">The default data load options.</param>
        public OccurrencesInRoomProvider(
            RoomArticleOccurrenceBuilder roomOccurrenceBuilder,
            StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder,
            LoadOccurrencesFilter loadOptions)
        {
            this.roomOccurrenceBuilder = roomOccurrenceBuilder;
            this.stdRoomOccurrenceBuilder = stdRoomOccurrenceBuilder;
            this.loadOptions = loadOptions;
        }

        /// <summary>
        /// Provides Galtenix occurrences for the given room, according to provided load options.
        /// </summary>
        /// <param name="roomInDb">ABSTRACT room in DB that we want to get occurrences for.</param>
        /// <param name="attributesToLoad">Additional attribute to load.</param>
        /// <returns>Galtenix objects</returns>
        public IEnumerable<RoomArticleOccurrence> GetItemsFromDb(AbstractRoom roomInDb, IEnumerable<DbAttributeDefinition> attributesToLoad = null)
        {
            // Only the two concrete room kinds are handled. The default attributes come first, and
            // Union drops duplicates from the extra ones.
            if (roomInDb is Room room)
                return this.roomOccurrenceBuilder.GetRoomArticleOccurrences(room, this.loadOptions,
                    this.roomOccurrenceBuilder.GetDefaultAttributeDefinitions()
                        .Union(attributesToLoad ?? Enumerable.Empty<DbAttributeDefinition>()),
                    null
                );
            if (roomInDb is StandardRoom stdRoom)
                return this.stdRoomOccurrenceBuilder.GetRoomArticleOccurrences(stdRoom, this.loadOptions,
                    this.stdRoomOccurrenceBuilder.GetDefaultAttributeDefinitions()
                        .Union(attributesToLoad ?? Enumerable.Empty<DbAttributeDefinition>()),
                    null
                );
            // Any other AbstractRoom subtype, or null, ends here with an exception.
            throw new ApplicationException("There are no other types than Room and StandardRoom supported here");
        }
    }
}
