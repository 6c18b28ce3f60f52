/*
 * A search attribute on one dynamic field, whose choice is limited by a placement type and
 * optionally by one flag number. GetSearchAttribute opens a field tree selector with those limits.
 * When the user confirms a field, it returns a new attribute with the same limits that carries the
 * chosen field cache. GetFromJoinClause then turns that field cache into a parameterized join
 * fragment and appends the fragment's five values to the caller's parameter list.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vulcan.Internal;
using Torvoza.Galtenix.Tida;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbSearchDynDataAttribute : DynamicFieldSearchAttribute
{
            /// <summary>
            /// Passed on to TdbFieldTreeSelectorDialog to limit which fields can be picked. Callers
            /// in this code pass "spec_only" or "".
            /// </summary>
            protected string        cPlacementType;
            // put empty string to allow all placement types


            protected string        cOnlyFlagNo;

            /// <summary>(oProject, cName, cPlacementType, cOnlyFlagNo): a search on a TIDA specification field, chosen among the fields of the placement type (or only of the flag cOnlyFlagNo).</summary>
            public TdbSearchDynDataAttribute(Project oProject, string cName, string cPlacementType, string cOnlyFlagNo) : base(oProject, cName)
            {
                  this.cPlacementType = cPlacementType;
                  this.cOnlyFlagNo = cOnlyFlagNo;
            }


/// <summary>
/// Needs oFieldCache to be set, which GetSearchAttribute does through FieldCache. The values are
/// appended in the same order as the five ? placeholders. Because aParams is shared, the fragment
/// must appear in the final query in the same position as this call relative to the other
/// attributes' parameters.
/// </summary>
public override string GetFromJoinClause(__Array aParams)
{
			string xRetVal;
            string        cLine =  "";
            string        cFlagAlias = "";

                  // flag_no, group_no, group_element_no, dyn_field_no, project_number



                  VulcanRTFuncs.Functions.AAdd( aParams, oFieldCache.FlagNo );
                  VulcanRTFuncs.Functions.AAdd( aParams, oFieldCache.GroupNo );
                  VulcanRTFuncs.Functions.AAdd( aParams, oFieldCache.GroupElementNo );
                  VulcanRTFuncs.Functions.AAdd( aParams, oFieldCache.FieldNo );
                  VulcanRTFuncs.Functions.AAdd( aParams, this.oProject.Number );



                  // The alias is the prefix followed by the four numbers with no separators. For
                  // example, FlagNo 2, GroupNo 1, GroupElementNo 0 and FieldNo 5 give the prefix
                  // followed by 2105.
                  cFlagAlias = string.Concat( cDynAliasPrefix, oFieldCache.FlagNo, oFieldCache.GroupNo, oFieldCache.GroupElementNo, oFieldCache.FieldNo );



                  // %1 and %2 both become the alias. The function result is joined as that alias
                  // on its component_id, so the surrounding query must name its component table
                  // COMMON.
                  cLine = "TdbSearchDynDataAttribute(?,?,?,?,?) AS %1 ON (COMMON.id = %2.component_id)";
                  xRetVal = global::Library.Functions.StringMergeArray( cLine, new __Array( new __Usual[] { cFlagAlias , cFlagAlias } ) );
			return xRetVal ;
}


public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
{
			DynamicFieldSearchAttribute xRetVal;

                  DynamicFieldTreeSelectorDialog     oDialog;

                  oDialog = new TdbFieldTreeSelectorDialog( oOwnerWin, new __Usual( oProject ), __Usual._NIL, cPlacementType, cOnlyFlagNo );
                  // The dialog is shown before its Result is read below.
                  oDialog.Show( (__Usual) 3 );

                  // A new attribute is returned only when Result is 1 and a field was selected.
                  // Otherwise, such as on cancel or with no selection, the caller gets null.
                  if ( oDialog.Result == 1 && ! VulcanRTFuncs.Functions.Empty( oDialog.SelectedFieldCache ) )
                  {
                        // The new attribute has an empty name but keeps this attribute's placement
                        // type and flag limit.
                        TdbSearchDynDataAttribute oResult = new TdbSearchDynDataAttribute( oProject, "", cPlacementType, cOnlyFlagNo );
                              oResult.FieldCache = oDialog.SelectedFieldCache;
                        xRetVal = oResult;
                  }
                  else
                  {
                        xRetVal = null;
                  }
			return xRetVal ;
}



}
}
