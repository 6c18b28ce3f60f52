/*
 * A room picker for one article: the constructor loads each non-deleted room that has a quantity
 * row for the article into the selector list, and GetSelectedOccurrence turns the chosen row back
 * into its room, article and quantity ids.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using System.Runtime.CompilerServices;

    using Vulcan;
    using Vulcan.Internal;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;

    public class OccurrenceSelectorDialog : ListSelectorDialog 
    {
        /// <summary>The rooms that plan the article nArticleID (room, name, quantity), one row per planned occurrence.</summary>
        public OccurrenceSelectorDialog(Vulcan.VO.Window oOwner, Project oProject, int nArticleID) : base(new __Usual(oOwner), Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM"))
        {
            // The ? is bound to nArticleID from the array; a failed query leaves the list empty,
            // and the query is closed in both cases.
            SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT r.room_func_no, r.name, q.quantity, q.room_id, q.article_id, q.quantity_id FROM article_room_quantity q JOIN room r ON r.id = q.room_id WHERE q.article_id = ? AND NOT r.deleted ORDER BY r.room_func_no", new __Array(new __Usual[] { nArticleID }));
            if (oQuery.Success)
                this.FillListView(oQuery);
            oQuery.Close();
        }

    
        #region Methods
    
            [ClipperCallingConvention(new string[] { })]
            public virtual Vulcan.__Array GetSelectedOccurrence( params __Usual[] a ) {
                Vulcan.__Array result;
                Vulcan.VO.ListViewItem oThis = this.GetSelectedItem;
                if (!((VulcanRTFuncs.Functions.Empty(oThis))))
                {
                    // Returns {room_id, article_id, quantity_id} as numbers read with Val from the
                    // row's column texts, or an empty array when no row is selected, so callers
                    // check the length.
                    result = new __Array(new __Usual[] { VulcanRTFuncs.Functions.Val((string)oThis.GetText(new __Symbol("ROOM_ID"))),
                        VulcanRTFuncs.Functions.Val((string)oThis.GetText(new __Symbol("ARTICLE_ID"))),
                        VulcanRTFuncs.Functions.Val((string)oThis.GetText(new __Symbol("QUANTITY_ID"))) });
                }
                else
                {
                    result = new __Array(new __Usual[0]);
                }
                return result;
            }
        #endregion
    }
}
#pragma warning restore 1591
