/*
 * A dynamic field search attribute that finds rooms holding an article whose article data matches
 * a chosen specification field. GetWhereCondition yields an r.id IN subquery over the project's
 * current article-room quantity versions. GetSearchAttribute lets the user pick the field through
 * the article specification tree dialog.
 */
using Vulcan;
using Yeah = Vulcan.__Usual;using Vulcan.VO;using System.Runtime.InteropServices;
using Torvoza.Galtenix.Language;using static global::Library.Functions;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The RoomArticleSpecSearchAttribute class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RoomArticleSpecSearchAttribute : DynamicFieldSearchAttribute 
    {
        public RoomArticleSpecSearchAttribute(Project oProject, string cName) : base(oProject, cName)
        {
        }

        // Instance Methods
        public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
        {
            string cRet="";
            
            cRet = "r.id IN (SELECT av.room_id from article_room_quantity_version av ";
            cRet += "JOIN room on room.id = av.room_id ";
            cRet += "JOIN room_function_structure fs ON fs.id = room.level ";
            // Article data is joined through the version's article only, not through the room
            // quantity, so the match is made on the article's own specification values.
            cRet += "LEFT JOIN article_data AS ad ON (ad.article_id = av.article_id AND flag_no = ? AND group_no = ? AND group_element_no = ? AND field_no = ?) ";
            cRet += "WHERE av.version_end = 'infinity' AND ";


            // The four field numbers are appended first to fill the LEFT JOIN placeholders, and
            // the project number is appended last for the closing project_id placeholder.
            AAdd(aParams, oFieldCache.FlagNo);
            AAdd(aParams, oFieldCache.GroupNo);
            AAdd(aParams, oFieldCache.GroupElementNo);
            AAdd(aParams, oFieldCache.FieldNo);

            cRet = cRet + this.BuildWhereCondition(aParams, cOperator,uValue,cDataAttributeNoTable);
            AAdd(aParams, this.oProject.Number);
            cRet = cRet + " AND project_id = ?)";
            return cRet;
        }

        public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
        {
            ArticleSpecFieldTreeSelectorDialog oDlg;
            RoomArticleSpecSearchAttribute          oReturnAttr;
            oDlg = new ArticleSpecFieldTreeSelectorDialog(oOwnerWin,this.oProject);

            oDlg.Show(3);

            if(oDlg.Result == (__Usual)1 && !Empty(oDlg.SelectedFieldCache))
            {
                // The returned attribute gets an empty name and takes its field from the dialog's
                // selection.
                oReturnAttr = new RoomArticleSpecSearchAttribute(this.oProject, "");
                oReturnAttr.FieldCache = oDlg.SelectedFieldCache;
                return oReturnAttr;
            }
            else
                return null;
        }
        
        
        
    }
}
