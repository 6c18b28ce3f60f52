/*
 * Drives next/previous navigation from a record-view window through the rows of a separate list
 * window. The owner window passed to the constructor is kept in oWin. It receives the toolbar
 * enable/disable calls and decides which rows count, by answering CHECKLISTITEMDESC for each
 * candidate. Assigning ListWindow copies the list's selected row into nListIndex. MenuCommand then
 * moves nListIndex, either with FindNextItemIndex or to an index taken from the item id, and
 * NextItem loads that row into the owner window and moves the list selection to it.
 */
using System;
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
	public partial class NextPrevContainer
	{
		private const int PointerAppStarting = 5;
		private const int PointerArrow = 6;

		protected Vulcan.VO.Window oWin = null;
		protected Torvoza.Galtenix.Classes.ListWindowCommon oListWindow = null;
		/// <summary>
		/// Position of the row currently shown in the owner window; FindNextItemIndex searches
		/// outward from it and NextItem reads the row at it.
		/// </summary>
		protected int nListIndex = 0;
		[ClipperCallingConvention(new string[] {})]
		public virtual void DisableEnableToolBarItems(params Vulcan.__Usual[] args)
		{
			if( Functions.Empty(oWin.ToolBar) )
				return;
			
			
			// it seems that sometimes the toolbar will be empty, so it crashes here
		
			Functions.Send(oWin.ToolBar, new Vulcan.__Symbol("DISABLEITEM"), 1091);
			Functions.Send(oWin.ToolBar, new Vulcan.__Symbol("DISABLEITEM"), 1092);
		
			if( !Functions.Empty( this.ListWindow ) )
			{
				Vulcan.VO.ListView ol = this.ListWindow.ListView;
				
				if( !Functions.Empty( ol ) )
				{
					if( this.FindNextItemIndex(true) > nListIndex )
						Functions.Send(oWin.ToolBar, new Vulcan.__Symbol("ENABLEITEM"), 1091);
					
					if( this.FindNextItemIndex(false) < nListIndex )
						Functions.Send(oWin.ToolBar, new Vulcan.__Symbol("ENABLEITEM"), 1092);
				}
			}
			
			// Sends ENABLEACCELERATORS to the owner window once the button states are settled.
			Functions.Send(this.oWin, new Vulcan.__Symbol("ENABLEACCELERATORS"));
		}	// DisableEnableToolBarItems


		public virtual Torvoza.Galtenix.Classes.ListWindowCommon ListWindow
		{
			set
			{
				oListWindow = value;
				
				if( Functions.Empty( oListWindow ) )
					return;
					
				
				Vulcan.VO.ListViewItem oLI;
				Vulcan.VO.ListView ol = oListWindow.ListView;
				
				if( Functions.Empty( ol ) )
					return;
				
				// With no selected row, nListIndex keeps its previous value and the toolbar is not
				// refreshed.
				oLI = (Vulcan.VO.ListViewItem) Vulcan.__Usual.ToObject( ol.GetSelectedItem() );
				
				if( Functions.Empty (oLI) )
					return;
					
				
				nListIndex = (int) oLI.ItemIndex;
				
				this.DisableEnableToolBarItems();
			}
			get
			{
				return oListWindow;
			}
		}	// ListWindow
	
	
	
		public virtual int FindNextItemIndex(bool lNext)
		{
			if( Functions.Empty( oListWindow ) )
				return 0;
			
			int nIndex = nListIndex;
			int nCurrent = nIndex;
			
			
			// Walks one item at a time from nCurrent and lets the owner window reject items
			// through CHECKLISTITEMDESC. Example: with nListIndex 4 searching forward, if item 5
			// is rejected and item 6 is accepted the result is 6. If the list runs out first, the
			// result is 4.
			while(true)
			{
				Vulcan.__Array oList = oListWindow.GetNextListItems(lNext, 1, nCurrent);
				
				if( Functions.Empty(oList) )
					return nIndex;
				
				
				ListItemDesc oLID = (ListItemDesc) Vulcan.__Usual.ToObject( oList.__GetElement(0) );
				
				if( Functions.Empty(oLID) )
					return nIndex;
				
				
				nCurrent = oLID.Index;
				
				if( !Functions.Send(oWin, new Vulcan.__Symbol("CHECKLISTITEMDESC"), new Vulcan.__Usual(oLID)) )
					continue; // skip this element
				
				
				return nCurrent;
			}
		}	// FindNextItemIndex
		
		[ClipperCallingConvention(new string[] {})]
		public virtual void NextItem(params Vulcan.__Usual[] args) 
		{
			oWin.Pointer = new Vulcan.VO.Pointer(PointerAppStarting);
			
			if( Functions.Empty( oListWindow ) )
			{
				oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
				return;
			}
			
			Vulcan.VO.ListView olist;
			olist = oListWindow.ListView;
			
			if( Functions.Empty( olist ) )
			{
				oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
				return;
			}
			
			Vulcan.VO.ListViewItem oItemList;
			
			
			oItemList = (Vulcan.VO.ListViewItem) Vulcan.__Usual.ToObject( olist.GetItemAttributes( nListIndex ) );
			
			if( Functions.Empty( oItemList ) )
			{
				oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
				return;
			}
			
			int nItemId = 0;
			
			// The row's ID may be stored as a number or as a string, and a string goes through
			// Val. Any other type is reported and leaves nItemId at 0, which is still sent.
			if( Functions.IsNumeric( oItemList.GetValue(new Vulcan.__Symbol("ID")) ) )
				nItemId = (int) oItemList.GetValue(new Vulcan.__Symbol("ID"));
			else if( Functions.IsString( oItemList.GetValue(new Vulcan.__Symbol("ID")) ) )
				nItemId = (int) Functions.Val( (string) oItemList.GetValue(new Vulcan.__Symbol("ID")) );
			else
				Functions.QOut("ERROR: NextPrevContainer:NextItem() id is not numeric or string");
			
			
			Functions.Send(oWin, new Vulcan.__Symbol("FILLDATASAVINGFIRST"), nItemId);
			
			
			
			// The previous selection is cleared before the target row is selected and focused, so
			// the highlight moves from the old row to the target row.
			Vulcan.VO.ListViewItem oPrevItemList = (Vulcan.VO.ListViewItem) Vulcan.__Usual.ToObject( olist.GetSelectedItem() );
			
			if( !Functions.Empty( oPrevItemList ) )
			{
				oPrevItemList.Selected = false;
				oPrevItemList.Focused  = false;
				
				olist.SetItemAttributes( oPrevItemList );
			}
			
			oItemList.Selected = true;
			oItemList.Focused  = true;
			olist.SetItemAttributes( oItemList );
			
			oWin.Pointer = new Vulcan.VO.Pointer(PointerArrow);
			
		}	// NextItem


		[ClipperCallingConvention(new string[] {"oOwner"})]
		public NextPrevContainer(params Vulcan.__Usual[] args) 
		{
			Vulcan.__Usual oOwner = args != null && args.Length > 0 ? args[0] : default(Vulcan.__Usual);

			// Every other method of the class uses this owner window, so the argument is expected
			// to be a Window.
			this.oWin = (Vulcan.VO.Window) Vulcan.__Usual.ToObject(oOwner);

		}	// Constructor
		[ClipperCallingConvention(new string[] {"oEvent"})]
		public virtual Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oEvent = args != null && args.Length > 0 ? args[0] : default(Vulcan.__Usual);
			
			bool lDoNext = false;
			
			// Id 1091 steps forward and 1092 steps back. Ids above 50000 jump straight to a list
			// position, so 50007 selects index 7. Any other id leaves nListIndex unchanged and
			// loads nothing.
			if( Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == 1091 )
			{
				nListIndex = this.FindNextItemIndex(true);
				lDoNext = true;
			}
			else if( Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == 1092 )
			{
				nListIndex = this.FindNextItemIndex(false);
				lDoNext = true;
			}
			else if( Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") > 50000 )
			{
				nListIndex = (int) (Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") - 50000);
				
				lDoNext = true;
			}
			
			
			
			if( lDoNext )
				this.NextItem();
			
			return Vulcan.__Usual._NIL;
		}	// MenuCommand
	}	// NextPrevContainer
}

#pragma warning restore 1591
