/*
 * Binds a field value to one article occurrence in a room: InitializeSettings, given an
 * AbstractRoomArticleOccurrence, keys its row in article_room_quantity_data by occurrence id,
 * article id and room id, in that order.
 */
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class ArticleOccurrenceFieldData : DynamicFieldData
    {
        public ArticleOccurrenceFieldData(SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.ArticleInstanceWindowCache)
        { }

        public ArticleOccurrenceFieldData(FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        { }

        public override void InitializeSettings(DBItem oItem)
		{
			if (!_CheckItem(oItem, new __Symbol("ABSTRACTROOMARTICLEOCCURRENCE")))
			{
				return;
			}

			AbstractRoomArticleOccurrence aaro = (AbstractRoomArticleOccurrence)oItem;

			aIdParams = new __Array(new __Usual[] { "quantity_id", "article_id", "room_id" });
			aIdValues = new __Array(new __Usual[] { ((Occurrence)aaro).ID, ((DBRecord)aaro.Article).ID, ((DBRecord)aaro.Room).ID });
			cDataTable = "article_room_quantity_data";
		}
    }
}
