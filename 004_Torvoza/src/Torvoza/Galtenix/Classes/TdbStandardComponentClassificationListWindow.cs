/*
 * Lists the classifications of one standard component. Load binds the window to a
 * TdbStandardComponent, or clears the window when given an empty item. AddMenuCommand lets the
 * user pick component types and saves one classification entry per pick, linked to that component.
 * Remove checks the user's TdbRights before deleting. oStdComp, set by Load, is the state
 * AddMenuCommand depends on.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class TdbStandardComponentClassificationListWindow : DBRecordListWindow
{
		protected TdbStandardComponent oStdComp;
[ClipperCallingConvention(new string[] { })]
		public override void AddMenuCommand(params __Usual[] a)
		{

                  // Nothing happens unless a component is loaded and not marked deleted.
                  if ( ! VulcanRTFuncs.Functions.Empty( oStdComp )  && ( ! oStdComp.IsDeleted ))
                  {
                        // A new component is saved before any classification entry is created and
                        // linked to oStdComp.ID.
                        if ( oStdComp.IsNew )
                  {
                              oStdComp.Save();
                  }

                        TdbChooseComponentTypeForStdComponentDialog o = new TdbChooseComponentTypeForStdComponentDialog( this, oProject ) ;
                        o.Show( (__Usual) 3 );

                              if ( o.Result == 1 )
                              {
                              __Array    aSelItems = o.SelectedItems;
                              TdbComponentClassificationRecord oMetaType;
                              uint nLen = VulcanRTFuncs.Functions.ALen( aSelItems );
                              // Each selected record is copied into a new entry with id 0 and
                              // linked to the component. Only entries whose Save returns true are
                              // added to the list, so a failed save leaves no row.
                              for ( uint n = 1 ; n <= nLen ; n += 1 )
                              {
                                    oMetaType = (TdbComponentClassificationRecord) __Usual.ToObject( aSelItems.__GetElement( (int) n - 1 ) );

                                    TdbStandardComponentClassification oNewEntry = new TdbStandardComponentClassification( 0 ,oProject) ;
                                    oNewEntry.LoadFromClassificationRecord( oMetaType );
                                    oNewEntry.StandardComponentId = oStdComp.ID;

                                          if ( oNewEntry.Save() )
                                          {
                                          // add to window
                                          base.Add( oNewEntry );
                                          }
                              }
                              }
                  }


                  return;
		}


public virtual bool Load(DBItem oItem,bool lSavingFirst)
		{


                  bool     lRetVal;

                  // An empty item clears the list and oStdComp and returns true. Any other type is
                  // only logged and returns false, leaving Items unchanged. A TdbStandardComponent
                  // shows its Classifications.
                  if ( VulcanRTFuncs.Functions.Empty( oItem ) )
                  {
                        // empty project
                        Items = new __Array(new __Usual[] {});
                        oStdComp = null;
                        lRetVal = true;
                  }
                  else if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual( new __Usual(oItem), "TDBSTANDARDCOMPONENT" ) )
                  {
                        global::Library.Functions.DebugOutput( "ERROR: not a TdbStandardComponent!", new __Usual(oItem) );
                        oStdComp = null;
                  lRetVal = false;
                  }
                  else
                  {
                        oStdComp = (TdbStandardComponent)oItem;
                  Items = oStdComp.Classifications;
                  lRetVal = true;
                  }

                  return lRetVal;
		}


public virtual bool Remove(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
{

			  // With TdbRights above 2, for example 3, nothing is removed and true is returned.
			  // With 2 or below the removal goes to the base.
			  if ( oProject.User.TdbRights > 2 )
			  {
				  return true ;
			  }
			  return base.Remove( new __Usual(oDBRecord) ) ;
}



}
}
