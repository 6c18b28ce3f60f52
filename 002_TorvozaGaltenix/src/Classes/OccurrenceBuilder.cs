/*
 * Defines the attributes and lifecycle hooks shared by builders of items that place an article in
 * a room. It covers the columns joined from the occurrence and article tables plus two database
 * timestamps, and how a loaded row decides whether it may be edited. It also sets the defaults a
 * newly created item starts with. TryGetBestListToAddTo chooses which equipment list an article
 * should go into, and NewRoomArticleOccurrence fills an occurrence for a given room, article,
 * quantity and list.
 */
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Attribute;

namespace Torvoza.Galtenix.Classes
{
	public abstract class OccurrenceBuilder : DbItemBuilderBase
	{
		public const string OCCURRENCE_ATTRIBUTE_COMMENT = "comment";
		public const string OCCURRENCE_ATTRIBUTE_QUANTITY = "quantity";

		protected OccurrenceBuilder(IProject project) : base(project)
		{
		}

		/// <summary>
		/// First step: among lists whose responsibilities include the article's, take the one with
		/// the fewest responsibilities, lowest Position on ties. Fallback: the first list with no
		/// responsibilities. Returns false with listType null if neither exists. Example: A{x,y}
		/// and B{x}, article x, gives B.
		/// </summary>
		public static bool TryGetBestListToAddTo(out EquipmentListType listType, AbstractRoom room, Article article,
			bool allowTemplates = false)
		{
			// Filter list types:
			// 1. If we are dealing with mockup room, accept all lists.
			// 2. Alternatively, only accept room equipment lists if 
			//		a. they are not standard
			//		b. doesn't matter if standard, if they are explicity stated to be allowed in functional program template.

			IList<EquipmentListType> listTypes = room is StandardRoom
				? EquipmentListType.GetAll()
				: EquipmentListType.GetAll()
					.Where(l => allowTemplates || ((Room)room).GetEquipmentType(l.Id) != Room.Type.STANDARD).ToList();

			var equipmentListType = listTypes.Where(list => list.Responsibilities.Contains(article.Responsibility))
				.OrderBy(list => list.Responsibilities.Count())
				.ThenBy(list => list.Position)
				.FirstOrDefault() ?? listTypes.FirstOrDefault(l => !l.Responsibilities.Any());
			listType = equipmentListType;
			return listType != null;
		}

		/// <summary>
		/// Key columns go in through LoadValue, while quantity, priority, owner and list go through
		/// properties. Priority and owner take their defaults from the current project instance and
		/// its "default-owner" preference.
		/// </summary>
		protected RoomArticleOccurrence NewRoomArticleOccurrence(RoomArticleOccurrence item, AbstractRoom inRoom,
			int articleId, int quantity, int listId)
		{
			item.LoadValue("table_name", item.SaveToTableName);
			item.LoadValue("room_id", inRoom.Id);
			item.LoadValue("article_id", articleId);

			item.IsReadOnly = false;
			item.GrossQuantity = quantity;
			item.Priority = CSProject.CurrentInstance.GetDefaultPriority();
			item.Owner = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("default-owner");
			item.ListType = listId;
			// Required for insertions
			item.IsReadOnly = false;
			return item;
		}

		protected override List<DbAttributeDefinition> BuildAttributes()
		{
			List<DbAttributeDefinition> attributes = new List<DbAttributeDefinition>();
			AttributeDefinitionGroup identityGroup = new AttributeDefinitionGroup("Identity data");
			AttributeDefinitionGroup occurrenceGroup = new AttributeDefinitionGroup("Item data");

			// The second argument names the source table, so these first columns come from the
			// occurrence row and the later ones from the joined article row.
			attributes.Add(new DbSerialAttributeDefinition("Quantity ID", "occurrence", OccurrenceTableRow.Attribute.quantity_id) { AttributeGroup = identityGroup });
			attributes.Add(new DbValueAttributeDefinition("Article Id", "occurrence", OccurrenceTableRow.Attribute.article_id, true, false, new AttributeType(AttributeUnitType.ForeignKeyID)));
			attributes.Add(new DbValueAttributeDefinition("Room Id", "occurrence", OccurrenceTableRow.Attribute.room_id, true, false, new AttributeType(AttributeUnitType.ForeignKeyID)));
			attributes.Add(new DbValueAttributeDefinition("Owner", "occurrence", OccurrenceTableRow.Attribute.owner, false, true, new AttributeType(AttributeUnitType.Text)) { AttributeGroup = identityGroup});
			attributes.Add(new DbValueAttributeDefinition("List Id", "occurrence", "equipment_list_type_id", false, false, new AttributeType(AttributeUnitType.ForeignKeyID)));
			attributes.Add(new DbSelectAttributeDefinition("Table Name", "occurrence." + OccurrenceTableRow.Attribute.table_name, OccurrenceTableRow.Attribute.table_name,
				new AttributeType(AttributeStorageType.Text, AttributeUnitType.ForeignKeyID)) { IsDefaultIncludedInLoad = true });

			attributes.Add(new DbValueAttributeDefinition("Article permission", "article", ArticleTableRow.Attribute.article_permission, true, false, new AttributeType(AttributeStorageType.Int, AttributeUnitType.Hidden) { }));
			attributes.Add(new DbValueAttributeDefinition("Responsibility", "article", ArticleTableRow.Attribute.responsibility, true, false, new AttributeType(AttributeUnitType.Text), occurrenceGroup));
			attributes.Add(new DbValueAttributeDefinition("article_name", "Name", "article", ArticleTableRow.Attribute.name, true, false, new AttributeType(AttributeUnitType.Text)) { AttributeGroup = occurrenceGroup });
			attributes.Add(new DbValueAttributeDefinition("Number", "article", ArticleTableRow.Attribute.article_func_no, true, false, new AttributeType(AttributeUnitType.Text), occurrenceGroup));
			attributes.Add(new DbValueAttributeDefinition("BIM ID", "article", "bim_id", true, true, new AttributeType(AttributeUnitType.Text), occurrenceGroup));
			attributes.Add(new DbValueAttributeDefinition("Reference", "article", ArticleTableRow.Attribute.price_reference, true, false, new AttributeType(AttributeUnitType.Text), occurrenceGroup));

			attributes.Add(new DbValueAttributeDefinition("ASE", "article", ArticleTableRow.Attribute.bip, true, false, new AttributeType(AttributeUnitType.Logic), occurrenceGroup));

			#region StaticValues
		
			// Both static values are computed by the database with now(), so they reflect the
			// database server's clock at the moment of loading.
			DbSelectAttributeDefinition currentDateTime = new DbSelectAttributeDefinition("current-datetime-fromdb", "now()", "current_datetime", new AttributeType(AttributeUnitType.Text))
			{
				Label = "Last syncronized date and time",
				LabelDescription = "Gets current date and time when the syncronization is performed",
				AttributeGroup = new AttributeDefinitionGroup("Static values")
			};

			attributes.Add(currentDateTime);

			DbSelectAttributeDefinition currentDate = new DbSelectAttributeDefinition("current-date-fromdb", "now()::date", "current_date", new AttributeType(AttributeUnitType.Date))
			{
				Label = "Last syncronized date",
				LabelDescription = "Gets current date when the syncronization is performed",
				AttributeGroup = new AttributeDefinitionGroup("Static values")
			};

			attributes.Add(currentDate);

			#endregion

			return attributes;
		}

		/// <summary>
		/// An item stays editable only when article_permission is set and below 3, its TableName
		/// equals SaveToTableName, and in_procurement and has_existing are both false. Any other
		/// case, including a null permission, makes it read-only. Both flags are cast to bool, so
		/// they must be loaded non-null.
		/// </summary>
		protected override void AfterDbItemLoaded(DbItem onItem)
		{
			RoomArticleOccurrence item = (RoomArticleOccurrence)onItem;
			var readOnly = true;
			if (onItem.GetAttribute(ArticleTableRow.Attribute.article_permission).Value != null && ((int)onItem.GetAttribute(ArticleTableRow.Attribute.article_permission).Value) < 3 &&
			    item.TableName == item.SaveToTableName && (bool)onItem.GetAttribute("in_procurement").Value == false && (bool)onItem.GetAttribute("has_existing").Value == false)
			{
                readOnly = false;
            }

			item.IsReadOnly = readOnly;
        }

		/// <summary>
		/// These defaults satisfy every condition of the editable test in AfterDbItemLoaded:
		/// permission 1, both flags false, and the save table as its table. The room id starts at
		/// 0.
		/// </summary>
		protected override void AfterDbItemCreated(DbItem onItem)
		{
			RoomArticleOccurrence item = (RoomArticleOccurrence)onItem;
			item.LoadValue("table_name", item.SaveToTableName);
			item.LoadValue("room_id", 0);
			item.LoadValue(ArticleTableRow.Attribute.article_permission, 1);
			item.LoadValue("in_procurement", false);
			item.LoadValue("has_existing", false);
			item.IsReadOnly = false;
		}
	}
}
