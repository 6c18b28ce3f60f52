/*
 * Lists the components in which one standard component is used, and can jump to the system of a
 * selected component. Load fills Items from the standard component's Occurrences. GoTo looks up
 * the selected TdbComponent's system through the TdbManager and asks the view window to select it.
 * An information box is shown when the view window can't find it.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class TdbStandardComponentOccurrenceListWindow : TdbChooseComponentListWin
{
[ClipperCallingConvention(new string[] { })]
		public override void GoTo(params __Usual[] a)
		{


                  Torvoza.Galtenix.Classes.DBRecord xRecord = GetSelectedDBRecord( );

                  // No selection, or a record that isn't a TdbComponent, returns without doing
                  // anything.
                  if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual( new __Usual(xRecord), "TDBCOMPONENT" ) )
                  {
                        return;
                  }

            TdbManager     oManager = (TdbManager) oProject.TdbManager;
            TdbComponent  oTdbComp = (TdbComponent) xRecord;
            // SystemID is cast to uint inside checked, so a negative id throws an
            // OverflowException instead of wrapping.
            TdbSystem     oTdbSystem = oManager.GetOrCreateSystem( checked( (uint) oTdbComp.SystemID ) );



                  // When there is no system or no view window, nothing is selected and no message
                  // is shown.
                  if ( ! VulcanRTFuncs.Functions.Empty( oTdbSystem ) && ! VulcanRTFuncs.Functions.Empty( oTdbViewWindow ) )
                  {
                        // The box is shown only when the view window reports that it couldn't
                        // select the system.
                        if ( ! oTdbViewWindow.SelectLevelItem( oTdbSystem ) )
                        {
                        global::Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_FIND_ELEMENT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_GO_TO_SYSTEM") , this );
                        }
                  }

                  return;
		}


public override bool Load(DBItem oItem,bool lSavingFirst)
		{

                  bool     lRetVal;

                  // An empty item clears the list and returns true. Any other type is only logged
                  // and returns false, leaving Items unchanged.
                  if ( VulcanRTFuncs.Functions.Empty( oItem ) )
                  {
                        // empty project
                        Items = new __Array(new __Usual[] {});
                        lRetVal = true;
                  }
                  else if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual( new __Usual(oItem), "TDBSTANDARDCOMPONENT" ) )
                  {
                       global::Library.Functions.DebugOutput( "ERROR: not a TdbStandardComponent!", new __Usual(oItem) );
                  lRetVal = false;
                  }
                  else
                  {
                  TdbStandardComponent oTdbComp = (TdbStandardComponent)oItem;

                  Items = oTdbComp.Occurrences;             // tdb_component records, not tdb_standard_component records
                  lRetVal = true;
                  }

                  return lRetVal;
		}


}
}
