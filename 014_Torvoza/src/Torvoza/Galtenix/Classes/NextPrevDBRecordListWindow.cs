/*
 * A DBRecord list window that can also own a NextPrevContainer, which steps through another list
 * window's rows. Setting ListWindow picks a container class from the type name of the list. The
 * container then calls back into this window by message: CHECKLISTITEMDESC to filter rows,
 * FILLDATASAVINGFIRST to load the chosen row and ENABLEACCELERATORS after updating the toolbar.
 * Menu and control events go to the base class first and are then passed to the container.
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
	public partial class NextPrevDBRecordListWindow : DBRecordListWindow
	{
		protected Torvoza.Galtenix.Classes.NextPrevContainer oContainer = null;
		[ClipperCallingConvention(new string[] {"oOwner", "oProject"})]
		public NextPrevDBRecordListWindow(params Vulcan.__Usual[] args) : base(args)
		{
		}
		/// <summary>
		/// Creates the toolbar only if none exists. It then attaches a ListItemsMenu dropdown with
		/// NextItems false to button 1092 and one with NextItems true to button 1091, matching the
		/// back and forward ids the container handles.
		/// </summary>
		public virtual void _DrawNextPrevMenus(int nGroupRight)
		{
			
			if( Functions.Empty(this.ToolBar) )
			{
			
				_DropDownToolBar oTool = new _DropDownToolBar(oProject, _ToolBarType.Next);
				
				oTool.AppendItem(1092);
				oTool.AppendItem(1091);
				
				this.ToolBar = oTool;
			}
			
			ListItemsMenu oMenu;
			oMenu = new ListItemsMenu(oProject, nGroupRight);
			oMenu.SubMenu.NextItems = false;
			Functions.Send(this.ToolBar, new Vulcan.__Symbol("ENABLEBUTTONDROPDOWN"), 1092, oMenu, false);
			
			oMenu = new ListItemsMenu(oProject, nGroupRight);
			oMenu.SubMenu.NextItems = true;
			Functions.Send(this.ToolBar, new Vulcan.__Symbol("ENABLEBUTTONDROPDOWN"), 1091, oMenu, false);
		}	// _DrawNextPrevMenus
		/// <summary>
		/// Answers the container's CHECKLISTITEMDESC message during FindNextItemIndex; a false
		/// result makes the search skip that row.
		/// </summary>
		public override bool CheckListItemDesc(Torvoza.Galtenix.Classes.ListItemDesc oLID)
		{
			
			return oLID.IncludeItem(0);
		}	// CheckListItemDesc
		[ClipperCallingConvention(new string[] {"oEvent"})]
		public override Vulcan.__Usual ControlNotify(params Vulcan.__Usual[] args)
		{
			Vulcan.__Usual oEvent = args != null && args.Length > 0 ? args[0] : default(Vulcan.__Usual);
			
			base.ControlNotify( oEvent );
			
			if( !Functions.Empty( oContainer ) )
				oContainer.ControlNotify((Vulcan.VO.ControlNotifyEvent) Vulcan.__Usual.ToObject(oEvent));
			
			return Vulcan.__Usual._NIL;
		}	// ControlNotify
		/// <summary>
		/// Target of the FILLDATASAVINGFIRST message sent by the container's NextItem; here it does
		/// nothing and returns false.
		/// </summary>
		public virtual bool FillDataSavingFirst(Vulcan.__Usual xin)
		{
			
			return false;
		}	// FillDataSavingFirst
		[ClipperCallingConvention(new string[] {})]
		public virtual void DeleteViewWindowPointer(params Vulcan.__Usual[] args)
		{
			
			// Setting null makes the container's setter return early, so nListIndex is kept. The
			// refresh that follows then disables both buttons, because no list window remains to
			// re-enable them.
			oContainer.ListWindow = null;
			
			this.DisableEnableToolBarItems();
		}	// DeleteViewWindowPointer
		[ClipperCallingConvention(new string[] {})]
		public virtual void DisableEnableToolBarItems(params Vulcan.__Usual[] args)
		{	
			
			// With a container the decision is left to it; without one, both navigation buttons
			// are simply disabled.
			if( !Functions.Empty( oContainer ) )
			{
				oContainer.DisableEnableToolBarItems();
				
				return;
			}
			
			
			if( !Functions.Empty( this.ToolBar ) )
			{
				Functions.Send(this.ToolBar, new Vulcan.__Symbol("DISABLEITEM"), 1091);
				Functions.Send(this.ToolBar, new Vulcan.__Symbol("DISABLEITEM"), 1092);
			}		
		}	// DisableEnableToolBarItems
		[ClipperCallingConvention(new string[] {})]
		public virtual void EnableAccelerators(params Vulcan.__Usual[] args)
		{
			
			this.Accelerator = new _Accelerator(8);
			
			return;
		}	// EnableAccelerators

		public virtual Torvoza.Galtenix.Classes.ListWindowCommon ListWindow
		{
			get
			{
				if( !Functions.Empty( oContainer ) )
					return oContainer.ListWindow;
				
				return null;
			}
			set
			{
				// The names are tested in this order, so a value matching both gets a
				// DBRecord2NextPrevContainer. Each assignment builds a new container, so the
				// previous container and its nListIndex are dropped.
				if( Functions.IsInstanceOf( value, "DBRECORDLISTWINDOW2" ) )
				{
					oContainer = new DBRecord2NextPrevContainer(this);
				}
				else if( Functions.IsInstanceOf( value, "DBRECORDLISTWINDOW" ) )
				{
					oContainer = new DBRecordNextPrevContainer(this);
				}
				else  
				{
					oContainer = new NextPrevContainer(this);
				}
														
				oContainer.ListWindow = value;
			}
		}	// ListWindow

		[ClipperCallingConvention(new string[] {"oEvent"})]
		public  override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] args) 
		{
			Vulcan.__Usual oEvent = args != null && args.Length > 0 ? args[0] : default(Vulcan.__Usual);

			// The base class handles the command first; the container then handles navigation ids.
			// Without a container, only the base class handles the command.
			base.MenuCommand( oEvent );
			
			if( !Functions.Empty( oContainer ) )
				oContainer.MenuCommand(oEvent);

			return Vulcan.__Usual._NIL;
		}	// MenuCommand
	}	// NextPrevDBRecordListWindow
}

#pragma warning restore 1591
