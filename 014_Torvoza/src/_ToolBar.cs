/*
 * A toolbar that adds buttons from the project's action table and leaves out those the current
 * user lacks rights for. AppendItem accepts a number (0 for a separator, a button with an explicit
 * id, or an action id offset by 1024) or an Action object. Actions pass through _PermissionAddItem
 * before the base AppendItem and tooltip registration run. AddItem builds a new Action with the
 * next shared menu id. AppendItemAndRegister also registers the id with a menu when the append
 * succeeds. oProject and nPermissionGroup are set by the _DropDownToolBar constructor.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
public class _ToolBar : Vulcan.VO.ToolBar
{
	/// <summary>
	/// The item is allowed when the user's rights value for the group is at most nPermission, so a
	/// lower value passes more checks. AdmRights 2 with nPermission 3 allows the item; AdmRights 4
	/// does not. Group 888 and any unlisted group always allow.
	/// </summary>
	public virtual bool _PermissionAddItem(int nPermissionGroup, int nPermission)
	{
		bool lRetVal = false;
		if (nPermissionGroup == 1)
		{
			lRetVal = this.oProject.User.AdmRights <= nPermission;
		}
		else if (nPermissionGroup == 2)
		{
			lRetVal = this.oProject.User.RoomRights <= nPermission;
		}
		else if (nPermissionGroup == 5)
		{
			lRetVal = this.oProject.User.RoomSurfaceTreatmentRights <= nPermission;
		}
		else if (nPermissionGroup == 3)
		{
			lRetVal = this.oProject.User.EquipmentRights <= nPermission;
		}
		else if (nPermissionGroup == 4)
		{
			lRetVal = this.oProject.User.TenderRights <= nPermission;
		}
		else if (nPermissionGroup == 6)
		{
			lRetVal = this.oProject.User.TdbRights <= nPermission;
		}
		else if (nPermissionGroup == 7)
		{
			lRetVal = this.oProject.User.ConsignationRights <= nPermission;
		}
		else if (nPermissionGroup == 888)
		{
			lRetVal = true;
		}
		else
		{
			lRetVal = true;
		}
		return lRetVal;
	}
	public virtual int _NextMenuId
	{
		get
		{
			// Each read increments the shared Library counter and returns the new value, so
			// reading twice uses up two ids.
			int nRetVal = (Library.Functions.MenuIDCounter = Library.Functions.MenuIDCounter + 1);
			return nRetVal;
		}
	}
	public virtual int AddItem(string cText, string cToolTipText, global::Vulcan.__Symbol sMethod, int nPermission, int nPermissionGroup, int nBitmapIndex)
	{
		int nMenuItemID = this._NextMenuId;
		Torvoza.Galtenix.Classes.Action oAction = new Torvoza.Galtenix.Classes.Action(nMenuItemID, 132 + nBitmapIndex, nBitmapIndex, cToolTipText, nPermission, nPermissionGroup, new global::Vulcan.VO.HyperLabel(sMethod, cText, cText, cText));
		// Returns the new id on success, or 0 when the append fails, for example when permission
		// is denied.
		int RetVal = (this.AppendItem(new __Usual[] { new __Usual(oAction) })) ? nMenuItemID : 0;
		return RetVal;
	}
	[ClipperCallingConvention(new string[] { "xNewItem", "nMenuItemID", "oBmp", "nPosition", "cText" })]
	public override global::Vulcan.__Usual AppendItem(params Vulcan.__Usual[] a)
	{
		global::Vulcan.__Usual xNewItem = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual nMenuItemID = a != null && a.Length>1 ? a[1] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual oBmp = a != null && a.Length>2 ? a[2] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual nPosition = a != null && a.Length>3 ? a[3] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual cText = a != null && a.Length>4 ? a[4] : Vulcan.__Usual._NIL;
		global::Vulcan.__Usual lSuccess = false;
		if (VulcanRTFuncs.Functions.IsNumeric(xNewItem))
		{
			// A number given together with an id is appended as it is, without an action lookup or
			// permission check.
			if (Vulcan.__Usual.__InexactNotEquals(nMenuItemID, Vulcan.__Usual._NIL))
			{
				lSuccess = (bool) base.AppendItem(xNewItem, nMenuItemID, oBmp, nPosition, cText, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, 0x10u);
			}
			else if (xNewItem == 0)
			{
				// 0 appends a separator.
				lSuccess = (bool) base.AppendItem(0);
			}
			else
			{
				// Other numbers are action ids; the project table is read at id minus 1024, so
				// 1030 reads entry 6. A missing entry returns false.
				Torvoza.Galtenix.Classes.Action oAction = this.oProject.Action((int) (xNewItem - 1024));
				if (VulcanRTFuncs.Functions.Empty(oAction))
				{
					return lSuccess;
				}
				if (this._PermissionAddItem(oAction.PermissionGroup, oAction.Permission))
				{
					// The hyper label's HelpContext string becomes the button text, and the
					// tooltip is added for the same bitmap and id.
					lSuccess = (bool) base.AppendItem(oAction.BID, oAction.AID, this.oProject.Bitmap, oAction.BPOS, Library.Functions.EscapeAmpersand(VulcanRTFuncs.Functions.AsString(oAction.HyperLabel.HelpContext)), Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, 0x10u);
					base.AddTipText(oAction.BID, oAction.AID, oAction.TipText);
				}
			}
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(xNewItem, "ACTION"))
		{
			Torvoza.Galtenix.Classes.Action oAction = (Torvoza.Galtenix.Classes.Action) Vulcan.__Usual.ToObject(xNewItem);
			if (this._PermissionAddItem(oAction.PermissionGroup, oAction.Permission))
			{
				lSuccess = (bool) base.AppendItem(oAction.BID, oAction.AID, this.oProject.Bitmap, oAction.BPOS, Library.Functions.EscapeAmpersand(VulcanRTFuncs.Functions.AsString(oAction.HyperLabel.HelpContext)), Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, 0x10u);
				base.AddTipText(oAction.BID, oAction.AID, oAction.TipText);
			}
		}
		// Any other kind of item returns false.
		return lSuccess;
	}
	public virtual void AppendItemAndRegister(int nAID, _Menu oMenu)
	{
		// The id is registered only after a successful append, so a denied button leaves no menu
		// entry.
		if ((bool) this.AppendItem(nAID))
		{
			oMenu.RegisterItemByAID(nAID);
		}
	}
	protected Torvoza.Galtenix.Classes.Project oProject;
	protected int nPermissionGroup;
	[ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
	public _ToolBar(params __Usual[] a) : base(a)
	{
	}
}
