/*
 * A toolbar whose buttons can open drop-down menus. _aDropDownMenus holds one row per button: item
 * id, menu and whole-button flag. EnableButtonDropDown adds or updates rows,
 * __GetButtonDropDownMenu finds the menu for a button id, and Destroy destroys each stored menu
 * before the toolbar itself. EnablePrintDropDown builds a PrintSubMenu of custom reports, reports
 * and optional export entries; EnablePrintDropDownMenu wraps it in a ContextMenu attached to the
 * button. The constructors keep the project and the permission group.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class _DropDownToolBar : _ToolBar
{
	[ClipperCallingConvention(new string[] { "hToolBar", "nItemId" })]
	public override global::Vulcan.__Usual __GetButtonDropDownMenu(params Vulcan.__Usual[] a)
	{
		global::Vulcan.__Usual hToolBar = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual nItemId = a != null && a.Length>1 ? a[1] : Vulcan.__Usual._NIL;
		// A zero toolbar handle returns NIL without searching.
		if (hToolBar != (Vulcan.__Usual) IntPtr.Zero)
		{
			uint upCount = VulcanRTFuncs.Functions.ALen(this._aDropDownMenus);
			// nCount runs from 1 as in the array API, and nCount - 1 is the zero-based row for
			// __GetElement. The first row with a matching id wins; no match returns NIL.
			for (uint nCount = 1; nCount <= upCount; nCount = nCount + 1)
			{
				if (this._aDropDownMenus.__GetElement(new int[] { (int) nCount - 1, 0 }) == nItemId)
				{
					return this._aDropDownMenus.__GetElement(new int[] { (int) nCount - 1, 1 });
				}
			}
		}
		return Vulcan.__Usual._NIL;
	}
	protected global::Vulcan.__Array _aDropDownMenus;
	[ClipperCallingConvention(new string[] { })]
	public override global::Vulcan.__Usual Destroy(params Vulcan.__Usual[] a)
	{
		for (int i = 1; i <= (int) (VulcanRTFuncs.Functions.ALen(this._aDropDownMenus)); i = i + 1)
		{
			// Each menu is destroyed and its slot set to NIL, so a second Destroy call skips it.
			if (!VulcanRTFuncs.Functions.Empty(this._aDropDownMenus.__GetElement(new int[] { i - 1, 1 })))
			{
				VulcanRTFuncs.Functions.__InternalSend(this._aDropDownMenus.__GetElement(new int[] { i - 1, 1 }), "Destroy", new __Usual[] { });
				this._aDropDownMenus.__SetElement(Vulcan.__Usual._NIL, new int[] { i - 1, 1 });
			}
		}
		return base.Destroy(new __Usual[] { });
	}
	public virtual void EnablePrintDropDown(int nToolbarAIDToAddDropDown, _Menu oMenuToRegister, System.Collections.Generic.IList<Torvoza.Galtenix.Classes.JrxmlReportInfo> aReports, [Vulcan.Internal.DefaultParameterValue(null, 0)] System.Collections.Generic.IList<Torvoza.Galtenix.Classes.JrxmlReportInfo> aCustomReports, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lAddExports)
	{
		_Menu oMenu;
		// Custom reports are added before the standard reports, and export entries, if wanted,
		// come last.
		oMenu = new PrintSubMenu(oProject, 888);
		((PrintSubMenu) oMenu).AddCustomReports(aCustomReports, oMenuToRegister);
		((PrintSubMenu) oMenu).AddReports(aReports, oMenuToRegister);
		if (lAddExports == true)
		{
			((PrintSubMenu) oMenu).AddExportEntries(oMenuToRegister, (aReports.Count > 0));
		}
		this.EnablePrintDropDownMenu(nToolbarAIDToAddDropDown, (PrintSubMenu) oMenu);
	}
	public virtual void EnablePrintDropDownMenu(int nToolbarAIDToAddDropDown, PrintSubMenu oPrintSubMenu)
	{
		// The print menu always opens on the whole button (last argument true).
		this.EnableButtonDropDown(nToolbarAIDToAddDropDown, (_Menu) new ContextMenu(oPrintSubMenu, oProject, 888, 888), true);
	}
	[ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
	public _DropDownToolBar(params Vulcan.__Usual[] a) : base()
	{
		// A first argument that is not a Project leaves oProject null.
		this.oProject = a != null && a.Length > 0 ? Vulcan.__Usual.ToObject(a[0]) as Project : null;
		// A missing or non-numeric second argument gives permission group 0.
		this.nPermissionGroup = a != null && a.Length > 1 && a[1].IsNumeric ? (int) a[1] : 0;
		// The array starts empty, so lookups and Destroy work before any drop-down has been added.
		this._aDropDownMenus = new __Array(new __Usual[0]);
	}
	public _DropDownToolBar(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
	{
	}
	/// <summary>
	/// Gives the button of nItemID the drop-down oMenu (a row of _aDropDownMenus; a later call for
	/// the same button replaces it). lWholeDropDown: the whole button opens the menu, not only its arrow.
	/// </summary>
	public virtual bool EnableButtonDropDown(int nItemID, Menu oMenu, bool lWholeDropDown)
	{
		// The button style is set before the row is updated, and the method returns true in every
		// case.
		this.SetButtonDropDownStyle(nItemID, lWholeDropDown);
		for (int i = 0; i < (int) VulcanRTFuncs.Functions.ALen(this._aDropDownMenus); i = i + 1)
		{
			if (this._aDropDownMenus.__GetElement(new int[] { i, 0 }) == nItemID)
			{
				// For an existing row only the menu is replaced; the whole-button flag stored
				// first stays in the row.
				this._aDropDownMenus.__SetElement(new __Usual(oMenu), new int[] { i, 1 });
				return true;
			}
		}
		// A new row is [id, menu, flag]. Enabling buttons 1030 and 1031 gives two rows; enabling
		// 1030 again only swaps its menu.
		VulcanRTFuncs.Functions.AAdd(this._aDropDownMenus, new __Usual(new __Array(new __Usual[] { nItemID, new __Usual(oMenu), lWholeDropDown })));
		return true;
	}
}
