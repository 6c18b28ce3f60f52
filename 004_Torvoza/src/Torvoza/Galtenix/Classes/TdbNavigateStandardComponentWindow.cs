/*
 * Shows component classifications and uses them to fill the standard component list of a
 * TdbViewWindow. LoadClassificationsInUse fills this window with one folder per classification
 * that at least one standard component uses. Selecting a folder, Search and ShowAll each replace
 * oViewWindow.StdListItems with results from the project's TdbManager. Each of those three leaves
 * the view untouched unless the view window reports IsStandardComponentView. Search takes its
 * query text and row limit from oSearchWin.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbNavigateStandardComponentWindow : DBRecordListWindow
{
/// <summary>
/// Read by Search for SearchQuery and MaxRows. It must be set before Search runs.
/// </summary>
protected TdbSearchStandardComponentWindow oSearchWin;
protected TdbViewWindow oViewWindow;

[ClipperCallingConvention(new string[] { "oOwner", "oProject", "oViewWindow" })]
public TdbNavigateStandardComponentWindow(params __Usual[] a) : base(a)
{
                  // Taken from the third constructor argument. It is null when fewer than three
                  // arguments are given or when the argument is not a TdbViewWindow. Search,
                  // ShowAll and ListViewSelectionChanged all read
                  // oViewWindow.IsStandardComponentView.
                  oViewWindow = a != null && a.Length > 2 ? __Usual.ToObject( a[2] ) as TdbViewWindow : null;
                  // Adds the single Name column, 220 wide, before BuildListView, so the column
                  // exists when the list view is built.
                  AddSimpleColumnCON( Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 220 );
                  BuildListView();
}

[ClipperCallingConvention(new string[] { })]
public virtual bool LoadClassificationsInUse(params __Usual[] a)
{

                  SQLQuery      oSQLQuery;
            string        CS_LOC_SQL_STRING = "";
            __Array       aSystems = new __Array(new __Usual[] {});

            // The query returns each classification id and name that has at least one row in
            // tdb_standard_component_classification, sorted by id and then by name.
            CS_LOC_SQL_STRING = "SELECT cc.classification, cc.name ";
            CS_LOC_SQL_STRING += "FROM tdb_component_classification cc ";
            CS_LOC_SQL_STRING += "WHERE EXISTS (SELECT * FROM tdb_standard_component_classification sys WHERE sys.classification = cc.classification)";
            CS_LOC_SQL_STRING += "ORDER BY 1,2 ";


                  oSQLQuery = new SQLQuery( oProject.Connection, CS_LOC_SQL_STRING, new __Array(new __Usual[] {}), false );

                  // On a failed query the query is closed and false is returned, and Items keeps
                  // its previous contents.
                  if ( ! oSQLQuery.Success )
                  {
                        oSQLQuery.Close();
                  return false;
                  }

                  while ( ! oSQLQuery.EOF )
                  {
                        // Each row becomes a folder with id 0 and the row's name. Its
                        // ClassificationId is the classification column converted through
                        // FromDBToString, which selecting the folder later passes to the manager.
                        TdbComponentClassificationFolder oFolder = new TdbComponentClassificationFolder( 0, oSQLQuery.FieldGetByName("name"), oProject );
                        oFolder.ClassificationId = global::Library.Functions.FromDBToString( oSQLQuery.FieldGetByName("classification") ) ;
                        VulcanRTFuncs.Functions.AAdd( aSystems , oFolder);

                        // Advances one row per pass. Without it EOF would never be reached.
                        oSQLQuery.Skip( 1 );
                  }

                  // close
                  oSQLQuery.Close();



                  // add systems to list window
                  Items = aSystems;
                  return true;
}


[ClipperCallingConvention(new string[] { })]
public virtual void Search(params __Usual[] a)
{


			// Search is ignored unless the view window is showing standard components.
			if ( ! oViewWindow.IsStandardComponentView )
			{
			return;
			}

                  TdbManager     oManager = (TdbManager) oProject.TdbManager;
                  // MaxRows is cast to uint inside checked, so a negative row limit throws an
                  // OverflowException instead of wrapping.
                  __Array          aItems = oManager.SearchStandardComponents( oSearchWin.SearchQuery , checked( (uint) oSearchWin.MaxRows ) );
                  oViewWindow.StdListItems = aItems;
                  return;
}


[ClipperCallingConvention(new string[] { })]
public virtual void ShowAll(params __Usual[] a)
{
                  __Array oDummyArray;
                  TdbManager     oManager = (TdbManager) oProject.TdbManager;



			if ( ! oViewWindow.IsStandardComponentView )
			{
			return;
			}

                  // Uses the "*" query with 0 as the row limit and replaces the view's list with
                  // the result.
                  oDummyArray =  oManager.SearchStandardComponents( "*", 0u );
                  oViewWindow.StdListItems = oDummyArray;
                  return;
}

[ClipperCallingConvention(new string[] { "oE" })]
public override __Usual ListViewSelectionChanged(params __Usual[] a)
{
			 // These two values are passed to Vulcan.VO.Pointer to switch the cursor around the
			 // load below.
			 const int POINTER_WAIT = 5;
			 const int POINTER_ARROW = 6;

			 __Usual    xRetVal;
__Usual oE;
if(a != null && a.Length > 0 ) oE = a[0]; else oE=__Usual._NIL;

                  // notify owner
                  base.ListViewSelectionChanged(  oE );

                  // notify viewwindow
			if ( ! oViewWindow.IsStandardComponentView )
			{
			// ignore
			    xRetVal = __Usual._NIL;
			// The base handler has already run at this point, so the owner is notified even when
			// the view window ignores the selection.
			return xRetVal ;
			}

            TdbComponentClassificationFolder  oTdbComponentClassificationFolder;
            TdbManager      oManager = (TdbManager) oProject.TdbManager;

                  Torvoza.Galtenix.Classes.DBRecord xRecord;

                  xRecord = GetSelectedDBRecord();

                  // Only a classification folder loads components. Any other record, or no
                  // selection, leaves StdListItems as it was.
                  if ( VulcanRTFuncs.Functions.IsInstanceOfUsual( new __Usual(xRecord), "TDBCOMPONENTCLASSIFICATIONFOLDER" ) )
                  {
                  oTdbComponentClassificationFolder = (TdbComponentClassificationFolder) xRecord;
            // The wait pointer is set before the manager query and the arrow is restored after the
            // list is replaced.
            this.Pointer = new Vulcan.VO.Pointer( POINTER_WAIT );
            __Array  aItems = oManager.GetStandardComponentsForComponentClassification( oTdbComponentClassificationFolder );
                        oViewWindow.StdListItems = aItems;
                        this.Pointer = new Vulcan.VO.Pointer( POINTER_ARROW );
                  }

            xRetVal = __Usual._NIL;
            return xRetVal ;
}


}
}
