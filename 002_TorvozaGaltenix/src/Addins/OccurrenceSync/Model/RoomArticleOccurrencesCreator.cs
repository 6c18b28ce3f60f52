/*
 * Creates one article occurrence in a room's equipment list and reads it back from storage. The
 * constructor captures the room, article, list type id and extra attributes to load, and takes
 * both occurrence builders from the current project instance, or null when there is none. Create
 * checks list editability for plain rooms, then builds and saves an occurrence through the builder
 * matching the room's concrete type. It then reloads the room's occurrences filtered by the saved
 * quantity id and returns the one for this article. Failures come back as an error result, except
 * for unsupported room types, which throw.
 */
using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	using Torvoza.Galtenix.Addins.Classes;
	using Torvoza.Galtenix.Classes;
	
	public class RoomArticleOccurrencesCreator : IGetOccurrenceService
	{
		private readonly RoomArticleOccurrenceBuilder roomOccurrenceBuilder;
		private readonly StandardRoomArticleOccurrenceBuilder stdRoomOccurrenceBuilder;
		private readonly IList<DbAttributeDefinition> attributesToLoad;
		private readonly AbstractRoom roomInGaltenix;
		private readonly Article articleInGaltenix;
		private readonly int listTypeId;
		
		public RoomArticleOccurrencesCreator(AbstractRoom roomInGaltenix, Article articleInGaltenix, int listTypeId, IEnumerable<DbAttributeDefinition> attributesToLoad)
		{
            if (roomInGaltenix == null)
				throw new ArgumentNullException("roomInGaltenix");
            
            if (articleInGaltenix == null)
				throw new ArgumentNullException("articleInGaltenix");
            
            if (attributesToLoad == null)
				throw new ArgumentNullException("attributesToLoad");
            
            
            this.roomInGaltenix = roomInGaltenix;
			this.articleInGaltenix = articleInGaltenix;
			this.listTypeId = listTypeId;
			// Reuses the caller's sequence when it is already a list; otherwise it is copied into
			// a list once, so later loads don't enumerate it again.
			this.attributesToLoad = attributesToLoad as IList<DbAttributeDefinition> ?? attributesToLoad.ToList();
			roomOccurrenceBuilder = CSProject.CurrentInstance != null ? CSProject.CurrentInstance.RoomArticleOccurrenceBuilder : null;
			stdRoomOccurrenceBuilder = CSProject.CurrentInstance != null ? CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder : null;
		}
		
		public IOperationResult<IArticleOccurrence> Create(int plannedQuantity)
		{
			var ironRoom = roomInGaltenix as Room;
			
			if (ironRoom != null) {
				var listType = ironRoom.GetEquipmentType(listTypeId);
				
				// An equipment type of 0 means the list is not created, and standard lists are
				// refused; any other value falls through to creation. Rooms that are not Room skip
				// this check.
				switch (listType) {
					case 0:
						return new OperationResult<IArticleOccurrence>(($"The equipment list in room \"{roomInGaltenix.Name}\" is not created."));
					case Room.Type.STANDARD:
						return new OperationResult<IArticleOccurrence>(($"The equipment list in room \"{roomInGaltenix.Name}\" is not editable."));
				}
			}
			
			var occToCreate = NewRoomArticleOccurrence(roomInGaltenix, articleInGaltenix.Id, plannedQuantity, listTypeId);
			
			// A failed save stops here, before any reload is attempted.
			if (!occToCreate.Save())
				return new OperationResult<IArticleOccurrence>(($"Unable to create an occurrence of article {articleInGaltenix.Name} in room {roomInGaltenix.Name}."));
			
			// Filtering on the saved occurrence's QuantityId narrows the reload to what was just
			// written; matching the article id then picks the right entry.
			var occFilter = new DbFilter(new DbFilterAttribute(roomOccurrenceBuilder.GetAttributeDefinition("quantity_id"), occToCreate.QuantityId));
			var occCreated = GetRoomArticleOccurrences(roomInGaltenix, occFilter).FirstOrDefault(o => o.ArticleId == articleInGaltenix.Id);
			
			if (occCreated == null)
				return new OperationResult<IArticleOccurrence>(($"Unable to create an occurrence of article {articleInGaltenix.Name} in room {roomInGaltenix.Name}."));

			return new OperationResult<IArticleOccurrence>(occCreated);
		}
		
		/// <summary>
		/// Room is tested before StandardRoom, and each uses its own builder; any other
		/// AbstractRoom subtype throws.
		/// </summary>
		private RoomArticleOccurrence NewRoomArticleOccurrence(AbstractRoom roomInDb, int articleId, int quantity, int listId)
		{
			var ironRoom = roomInDb as Room;
			
			if (ironRoom != null)
				return roomOccurrenceBuilder.NewRoomArticleOccurrence(ironRoom, articleId, quantity, listId);


            StandardRoom stdRoom = roomInDb as StandardRoom;
            
            if (stdRoom != null)
                return stdRoomOccurrenceBuilder.NewRoomArticleOccurrence(stdRoom, articleId, quantity, listId);

            throw new ApplicationException("There are no other types than Room and StandardRoom supported here");
		}
		
		private IEnumerable<RoomArticleOccurrence> GetRoomArticleOccurrences(AbstractRoom roomInDb, DbFilter filter = null)
		{
			var ironRoom = roomInDb as Room;
			
			// Union merges the builder's default attributes with the requested ones and drops
			// duplicates, so every loaded occurrence carries both sets.
			if (ironRoom != null)
				return roomOccurrenceBuilder.GetRoomArticleOccurrences(ironRoom, LoadOccurrencesFilter.None, roomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(attributesToLoad), filter);


            StandardRoom stdRoom= roomInDb as StandardRoom;
            
            if (stdRoom != null)
                return stdRoomOccurrenceBuilder.GetRoomArticleOccurrences(stdRoom, LoadOccurrencesFilter.None, stdRoomOccurrenceBuilder.GetDefaultAttributeDefinitions().Union(attributesToLoad), filter);

            throw new ApplicationException("There are no other types than Room and StandardRoom supported here");
		}
	}
}
