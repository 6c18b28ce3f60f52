/*
 * A dynamic field search attribute for occurrence specification fields, matched against the
 * project's current article-room quantity versions. The creator supplies the target and version
 * column names, and both carry over to each attribute picked from the tree dialog. The subquery
 * therefore compares the caller's column with the chosen column of article_room_quantity_version.
 * In ArticleSearchViewWindow these columns are a.article_id and article_id.
 */
using Vulcan;
using Yeah = Vulcan.__Usual;using Vulcan.VO;using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;using Torvoza.Galtenix.Language;using static global::Library.Functions;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The OccurrenceSpecSearchAttribute class.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class OccurrenceSpecSearchAttribute : DynamicFieldSearchAttribute 
    {
        
        protected string cTargetColumn, cVersionColumn;

        public OccurrenceSpecSearchAttribute(Project oProject, string cName, string cTargetColumn, string cVersionColumn) : base(oProject, cName)
        {
            this.cTargetColumn = cTargetColumn;
            this.cVersionColumn = cVersionColumn;
        }

        // Instance Methods
        public override string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
        {
            string cRet="";

            // The condition is a subquery over versions whose version_end is 'infinity',
            // left-joined to the room quantity data for the selected field through both article
            // and quantity.
            cRet = cTargetColumn + @" IN (SELECT av."+ cVersionColumn +
                   @" from article_room_quantity_version av ";
            cRet += @"JOIN room on room.id = av.room_id ";
            cRet += @"JOIN room_function_structure fs ON fs.id = room.level ";
            cRet +=
                @"LEFT JOIN article_room_quantity_data AS rqd ON (rqd.article_id = av.article_id AND rqd.quantity_id = av.quantity_id AND flag_no = ? AND group_no = ? AND group_element_no = ? AND field_no = ?) ";
            
            cRet += @"WHERE av.version_end = 'infinity' AND ";




            // Parameter order must follow placeholder order: first the four field numbers for the
            // LEFT JOIN, then whatever BuildWhereCondition adds for the value, and last the
            // project number for the closing placeholder.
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
            OccurenceSpecFieldTreeSelectorDialog oDlg;
            OccurrenceSpecSearchAttribute          oReturnAttr;
            oDlg = new OccurenceSpecFieldTreeSelectorDialog(oOwnerWin, this.oProject);
            
            // A new attribute is returned only when Result is 1 and a field was selected;
            // otherwise the result is null.
            oDlg.Show(3);

            if(oDlg.Result == (__Usual)1 && !Empty(oDlg.SelectedFieldCache))
            {
                oReturnAttr                = new OccurrenceSpecSearchAttribute(this.oProject, "",this.cTargetColumn,this.cVersionColumn);
                oReturnAttr.FieldCache = oDlg.SelectedFieldCache;
                return oReturnAttr;
            }
            else
                return null;
        }

    }
}
