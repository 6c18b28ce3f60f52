/*
 * Overrides the shared navigation step for list windows whose rows carry a DBRecordListItemDesc
 * under the ITEM key. Instead of resolving a numeric ID, it takes the DBRecord out of the row at
 * nListIndex and hands that object to the owner window. The owner window, the list window and
 * nListIndex all come from the NextPrevContainer base. MenuCommand moves nListIndex before it
 * calls NextItem.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Windows;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;


namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public partial class DBRecordNextPrevContainer : Torvoza.Galtenix.Classes.NextPrevContainer
	{
		private const int PointerAppStarting = 5;
		private const int PointerArrow = 6;

		public DBRecordNextPrevContainer(params Vulcan.__Usual[] args) : base(args)
		{
		}

		[ClipperCallingConvention(new string[] {"oItem"})]
		public virtual Vulcan.__Usual FillDataSavingFirst(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oItem = args != null && args.Length > 0 ? args[0] : default(Vulcan.__Usual);
			
			return Vulcan.__Usual._NIL;
		}	// FillDataSavingFirst

		[ClipperCallingConvention(new string[] {})]
		public  override void NextItem(params Vulcan.__Usual[] args) 
		{
			oWin.Pointer = new Vulcan.VO.Pointer(PointerAppStarting);
			
			if( Functions.Empty( oListWindow ) )
			{
				oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
				return;
			}
			
			
			// nListIndex has already been moved by MenuCommand, so this row is the destination and
			// not the row that is currently selected.
			Vulcan.VO.ListViewItem olist = (Vulcan.VO.ListViewItem) Vulcan.__Usual.ToObject( oListWindow.ListView.GetItemAttributes( nListIndex ) );
			
			if( Functions.Empty( olist ) )
			{
				new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, "Error when fetching next element").Show();
				return;
			}
			
			// The cast assumes the row's ITEM value is a DBRecordListItemDesc; a value of another
			// type would throw here.
			DBRecordListItemDesc oLID = (DBRecordListItemDesc) Vulcan.__Usual.ToObject( olist.GetValue(new Vulcan.__Symbol("ITEM")) );
			DBRecord oItem = oLID.Item;
			
			if( Functions.Empty(oItem) )
			{
				oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
				return;
			}
			
			// Unlike the base NextItem, the selection is moved before the owner window is told to
			// load the record, so the list already shows the target row while FILLDATASAVINGFIRST
			// runs.
			Vulcan.VO.ListViewItem oLI = (Vulcan.VO.ListViewItem) Vulcan.__Usual.ToObject( oListWindow.ListView.GetSelectedItem() );
			
			if( !Functions.Empty( oLI ) )
			{
				oLI.Selected = false;
				oLI.Focused  = false;
				oListWindow.ListView.SetItemAttributes(oLI);
			}
			
			olist.Selected = true;
			olist.Focused  = true;
			oListWindow.ListView.SetItemAttributes(olist);

			// The DBRecord itself is sent, not an ID read from the row.
			Functions.Send(oWin, new Vulcan.__Symbol("FILLDATASAVINGFIRST"), new Vulcan.__Usual(oItem));
			
			oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
			
			
			
		}	// NextItem


	}	// DBRecordNextPrevContainer
}

#pragma warning restore 1591
