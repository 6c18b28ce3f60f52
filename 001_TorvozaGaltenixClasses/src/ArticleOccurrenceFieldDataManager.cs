/*
 * Loads field values of article occurrences in rooms, either one manager at a time through Get or
 * many at once through LoadMultipleManagers. Each manager is keyed by the quantity, article and
 * room ids read from its item. LoadMultipleManagers sends one query for all items that are not
 * new, walks the sorted rows and, at each change of key, clears the matching manager and feeds it
 * its rows through Create, marking it loaded once its block ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleOccurrenceFieldDataManager : FieldDataManager
    {
        public ArticleOccurrenceFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			DynamicFieldData ftfd = _Append(new ArticleOccurrenceFieldData(oQuery, oProject, oItem));
			return ftfd;
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			DynamicFieldData ftfd = _Append(new ArticleOccurrenceFieldData(oFieldCache, oProject, oItem));
			return ftfd;
		}

		public override __Array Get(string cFlagNo)
		{
			// Without a suitable item there are no keys to query by, so null is returned.
			if (oItem == null || !(oItem is AbstractRoomArticleOccurrence))
			{
				return null;
			}
            
			__Array aRes = _Get(cFlagNo, "SELECT d.*, f.type FROM article_room_quantity_data d NATURAL JOIN article_field f WHERE d.quantity_id = ? AND d.article_id = ? AND d.room_id = ? " +
                "ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { QuantityId, ArticleId, RoomId }));
			
			return aRes;
		}

        /// <summary>
        /// The three key properties cast oItem directly and fail when it is null or not an
        /// AbstractRoomArticleOccurrence; Get checks for this first.
        /// </summary>
        private int QuantityId
        {
            get
			{
				return ((Occurrence)(AbstractRoomArticleOccurrence)oItem).ID;
			}
        }

        private int ArticleId
        {
            get {
				return ((DBRecord)((AbstractRoomArticleOccurrence)oItem).Article).ID;
			}
        }

        private int RoomId
        {
            get {
				return ((DBRecord)((AbstractRoomArticleOccurrence)oItem).Room).ID;
			}
        }

        /// <summary>
        /// Returns true for null input or when every item is new, and false when the query fails or
        /// returns a key that no manager supplied.
        /// </summary>
        public static bool LoadMultipleManagers(IList<ArticleOccurrenceFieldDataManager> oManagersIn, Project oProject)
        {
            ArticleOccurrenceFieldDataManager oManagerBefore = null;
            if (oManagersIn == null)
            {
                return true;
            }
            List<ArticleOccurrenceFieldDataManager> oManagersClean = new List<ArticleOccurrenceFieldDataManager>();
            foreach (ArticleOccurrenceFieldDataManager oManager in oManagersIn)
            {
                // Items flagged new are left out of the query; their managers are neither cleared
                // nor marked loaded.
                if (!oManager.Item.IsNew)
                {
                    oManagersClean.Add(oManager);
                }
            }
			
			// return if no saved item is left
			if (oManagersClean.Count == 0)
			{
				return true;
			}

            // build up sql condition
            __Array aParams = new __Array(new __Usual[0]);
            StringBuilder strParams = new StringBuilder();
            // Maps a key such as "5_12_3" (quantity 5, article 12, room 3) to its manager; two
            // managers with the same three ids make Add throw.
            Dictionary<string, ArticleOccurrenceFieldDataManager> oManagerDictionary = new Dictionary<string, ArticleOccurrenceFieldDataManager>();

            strParams.Append("SELECT d.*, f.type FROM article_room_quantity_data d NATURAL JOIN article_field f WHERE ");
            bool bFirst = true;
            foreach (ArticleOccurrenceFieldDataManager oManager in oManagersClean)
            {
                if (!bFirst)
                {
                    strParams.Append("OR ");
                }
                bFirst = false;
                // Each manager adds one bracketed condition and three parameters in placeholder
                // order, so two managers give (…) OR (…) with six parameters.
                strParams.Append("(d.quantity_id = ? AND d.article_id = ? AND d.room_id = ?) ");
                VulcanRTFuncs.Functions.AAdd(aParams, oManager.QuantityId);
                VulcanRTFuncs.Functions.AAdd(aParams, oManager.ArticleId);
                VulcanRTFuncs.Functions.AAdd(aParams, oManager.RoomId);
                oManagerDictionary.Add(String.Format("{0}_{1}_{2}", oManager.QuantityId, oManager.ArticleId, oManager.RoomId), oManager);
            }

            // Sorting by the three ids first keeps each manager's rows together, which the loop
            // needs in order to switch managers only at block boundaries.
            strParams.Append("ORDER BY quantity_id, article_id, room_id, flag_no, group_no, group_element_no, field_no");
            SQLQuery oQuery = new SQLQuery(
                oProject.Connection,
                strParams.ToString(),
                aParams,
                default,
                false
            );
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            while (!oQuery.EOF)
            {
                int nQuantityId = oQuery.FieldGetIntByName("quantity_id");
                int nArticleId = oQuery.FieldGetIntByName("article_id");
                int nRoomId = oQuery.FieldGetIntByName("room_id");
                // A new key ends the previous block, so that manager is marked loaded before the
                // next one is looked up.
                if (oManagerBefore == null || oManagerBefore.QuantityId != nQuantityId || oManagerBefore.ArticleId != nArticleId || oManagerBefore.RoomId != nRoomId)
                {
                    if (oManagerBefore != null)
                    {
                        oManagerBefore.lDataLoaded = true;
                    }
                    String cManagerKey = String.Format("{0}_{1}_{2}", nQuantityId, nArticleId, nRoomId);
                    if (!oManagerDictionary.ContainsKey(cManagerKey))
                    {
						// shouldn't happen
                        Debug.Assert(false, "unknown fielddatamanager found in LoadMultipleManagers");
                        return false;
                    }
                    oManagerBefore = oManagerDictionary[cManagerKey];
                    // Clearing happens only when a manager's first row arrives, so a manager with
                    // no rows keeps its old data and is not marked loaded.
                    oManagerBefore.ClearDynamicFieldData();
                }
                oManagerBefore.Create(oQuery);
                oQuery.Skip(1);
            }
            // The last block has no following key change, so its manager is marked loaded here.
            if (oManagerBefore != null)
            {
                oManagerBefore.lDataLoaded = true;
            }
            oQuery.Close();
            return true;
        }
    }
}
