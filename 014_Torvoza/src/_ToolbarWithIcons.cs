/*
 * A drop-down toolbar whose buttons each get their own 16×16 icon, added to the toolbar's image
 * list. AppendItemAID looks up an action by id minus 1024 and passes its command symbol, text,
 * tooltip and permissions to AppendItemParams; one overload replaces the text. AppendItemParams
 * checks permission, takes a fresh id if none was given, adds the icon, and appends the button and
 * its tooltip. It then registers the command with the given menu or, without a menu, keeps the id
 * and hyper label in ItemsToRegister.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class _ToolbarWithIcons : _DropDownToolBar
{
	public virtual int AppendItemAID(int nAID, global::Vulcan.VO.ResourceID oIconResourceId, _Menu oRegisterWithMenu)
	{
		// nAID 1030 reads entry 6 of the project's action table.
		Torvoza.Galtenix.Classes.Action oAction = this.oProject.Action(nAID - 1024);
		// An action the application's table does not hold is not appended.
		if (oAction == null)
			return 0;
		int RetVal = AppendItemParams((global::Vulcan.__Symbol) oAction.HyperLabel.NameSym, VulcanRTFuncs.Functions.AsString(oAction.HyperLabel.HelpContext), oAction.TipText, oIconResourceId, oAction.Permission, oAction.PermissionGroup, nAID, oRegisterWithMenu);
		return RetVal;
	}
	public virtual int AppendItemAID(int nAID, string cCustomText, global::Vulcan.VO.ResourceID oIconResourceId, _Menu oRegisterWithMenu)
	{
		Torvoza.Galtenix.Classes.Action oAction = this.oProject.Action(nAID - 1024);
		// An action the application's table does not hold is not appended.
		if (oAction == null)
			return 0;
		int RetVal = AppendItemParams((global::Vulcan.__Symbol) oAction.HyperLabel.NameSym, cCustomText, oAction.TipText, oIconResourceId, oAction.Permission, oAction.PermissionGroup, nAID, oRegisterWithMenu);
		return RetVal;
	}
	public virtual int AppendItemParams(global::Vulcan.__Symbol symAction, string cToolbarText, string cToolTipText, global::Vulcan.VO.ResourceID oIconResource, int nPermission, int nPermissionGroup, int nMenuItemID, _Menu oMenuToRegisterWith)
	{
		// When permission is denied the method returns 0 before the image list is touched.
		if (!this._PermissionAddItem(nPermissionGroup, nPermission))
		{
			return 0;
		}
		// An id of 0 counts as empty, so a new id comes from the shared counter.
		if (VulcanRTFuncs.Functions.Empty(nMenuItemID))
		{
			nMenuItemID = this._NextMenuId;
		}
		// Each call adds a new icon, and the index it returns becomes this button's image.
		int nBitmapIndex = (int) (this.oImageList.Add(new __Usual[] { new Vulcan.VO.Icon(oIconResource, Vulcan.__Usual._NIL, 0x10, 0x10) }));
		// A number with an id takes AppendItem's branch with no action lookup, so permission is
		// not checked a second time.
		if (!this.AppendItem(nBitmapIndex, nMenuItemID, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, cToolbarText, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, 0x10u))
		{
			return 0;
		}
		base.AddTipText(nBitmapIndex, nMenuItemID, cToolTipText);
		if (!VulcanRTFuncs.Functions.Empty(oMenuToRegisterWith))
		{
			Vulcan.VO.HyperLabel oHL;
			oHL = new Vulcan.VO.HyperLabel(symAction, cToolbarText, cToolbarText, "");
			oMenuToRegisterWith.RegisterItem(nMenuItemID, oHL);
		}
		else
		{
			// kept for the menu the tool bar is handed to (_Menu.Toolbar)
			VulcanRTFuncs.Functions.AAdd(this.aItemsToRegister, new __Array(new __Usual[] { nMenuItemID, new Vulcan.VO.HyperLabel(symAction, cToolbarText, cToolbarText, "") }));
		}
		// Returns the id actually used, which is the new one when 0 was passed in.
		return nMenuItemID;
	}
	[ClipperCallingConvention(new string[] { })]
	public virtual void AppendSeperator(params Vulcan.__Usual[] a)
	{
		// 0 takes AppendItem's separator branch.
		this.AppendItem(new __Usual[] { 0 });
	}
	protected global::Vulcan.VO.ImageList oImageList;
	/// <summary>
	/// Starts empty; each row is [id, hyper label].
	/// </summary>
	protected global::Vulcan.__Array aItemsToRegister = new __Array(new __Usual[0]);
	/// <summary>The buttons appended without a menu to register with: pairs of menu item id and hyper label (the command).</summary>
	public virtual global::Vulcan.__Array ItemsToRegister
	{
		get { return this.aItemsToRegister; }
	}
	[ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
	public _ToolbarWithIcons(params Vulcan.__Usual[] a) : base(a)
	{
		// The icons are 16×16, matching the icon size made in AppendItemParams.
		this.oImageList = new Vulcan.VO.ImageList(new __Usual[] { 0, new Vulcan.VO.Dimension(0x10, 0x10) });
	}
	public _ToolbarWithIcons(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
	{
	}
}
