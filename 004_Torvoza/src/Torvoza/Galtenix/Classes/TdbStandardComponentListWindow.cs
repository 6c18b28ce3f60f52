/*
 * Lists standard components in Name and ProductName columns. AddStandardComponent appends a new
 * editable component and announces it to the view window. Delete tells the owner when the list has
 * become empty. MenuInit enables or disables menu items according to the selected record and then
 * hands the event to the base.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes

{
  using global::System.Runtime.InteropServices;



[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class TdbStandardComponentListWindow : AbstractTdbListWindow
{
[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
public TdbStandardComponentListWindow(params __Usual[] a) : base(a)
{
                  // Columns are added before BuildListView so they exist when the list view is
                  // built.
                  AddSimpleColumnCON( Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new __Symbol("Name"), 250 );
                  AddSimpleColumnCON( Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_NAME"), new __Symbol("ProductName"), 200 );
                  BuildListView();
}
[ClipperCallingConvention(new string[] { })]
		public virtual void AddStandardComponent(params __Usual[] a)
		{
                  TdbStandardComponent oStdComp = new TdbStandardComponent( 0 , oProject) ;
                  // Marked editable so that MenuInit enables the edit item when it is selected.
                  oStdComp.Editable = true;
                  base.Add( new __Usual(oStdComp) );
                  // The view window is notified after the row is added and receives the new
                  // component with the symbol.
                  oTdbViewWindow.Notify( (__Usual) new __Symbol("NEWSTANDARDCOMPONENTADDED") , new __Usual(oStdComp));
                  return;
		}


		public override void BuildListWindowFieldDataManager(Torvoza.Galtenix.Classes.DBRecord oItem)
		{


			  // No FieldData to handle here
			  return;
		}


[ClipperCallingConvention(new string[] { })]
public override void Delete(params __Usual[] a)
{

              // delete without checking
             base.Delete(  ) ;

             // The count is checked after every call, so an already-empty list also sends
             // LISTVIEWISEMPTY.
             if ( ((Vulcan.VO.ListView) oListView).ItemCount == 0)
             {
             VulcanRTFuncs.Functions.__InternalSend( this.Owner, "Notify", new __Usual[] { (__Usual) new __Symbol("LISTVIEWISEMPTY") } );
             }
}


[ClipperCallingConvention(new string[] { "oMenuInitEvent" })]
public override __Usual MenuInit(params __Usual[] a)
{
			 const int MNU_GOTO_SYSTEM = 1229;
			 const int MNU_REFRESH = 1230;
			 const int MNU_EDIT_STANDARD_COMPONENT = 1233;

			 __Usual    xRetVal;
__Usual oMenuInitEvent;
if(a != null && a.Length > 0 ) oMenuInitEvent = a[0]; else oMenuInitEvent=__Usual._NIL;

			  _Menu          oMenu;

			  // When the event carries no _Menu, no items are changed and only the base runs.
			  if ( ! VulcanRTFuncs.Functions.IsInstanceOfUsual( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( oMenuInitEvent ), "Menu" ) , "_MENU" ) )
			  {
				  xRetVal = base.MenuInit( oMenuInitEvent );
				  return xRetVal ;
			  }

			  oMenu = (_Menu) __Usual.ToObject( VulcanRTFuncs.Functions.IVarGet( __Usual.ToObject( oMenuInitEvent ), "Menu" ) );



			  // add actions
			  oMenu.EnableItem( MNU_REFRESH );


			  // go to system
	Torvoza.Galtenix.Classes.DBRecord xOccu = GetSelectedDBRecord( );

			  // With no selection both items below are disabled. With a selected record that isn't
			  // editable, go-to is enabled and edit is disabled.
			  if ( VulcanRTFuncs.Functions.Empty( xOccu ) )
			  {
				   oMenu.DisableItem( MNU_GOTO_SYSTEM );
			  }
			  else
			  {
				   oMenu.EnableItem( MNU_GOTO_SYSTEM );
			  }

			  // edit std component needs to be editable
			  if ( ! VulcanRTFuncs.Functions.Empty( xOccu ) && xOccu.Editable )
			  {
				  oMenu.EnableItem( MNU_EDIT_STANDARD_COMPONENT );
			  }
			  else
			  {
				  oMenu.DisableItem( MNU_EDIT_STANDARD_COMPONENT );
			  }
			  // The base handler runs after these items are set.
			  xRetVal = base.MenuInit( oMenuInitEvent );
			  return xRetVal ;
}


}
}
