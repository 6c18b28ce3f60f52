/*
 * Shows a purchase item in a tabbed window. Load fetches the item, runs the base and purchase page
 * loads, and sets the heading from the item's type text and label. AppendDynamicTabs adds one flag
 * window per cached flag for a placement, read-only when the user's rights for the permission
 * group exceed the given permission. Notify passes events on to the owner and refreshes the
 * heading for level items.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Functions = VulcanRTFuncs.Functions;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class PurchaseTabWindow : DbItemTabWindow
{
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public PurchaseTabWindow(params __Usual[] a) : base(a)
	{
	}

	public override void AppendDynamicTabs(string cPlacement, int nPermissionGroup, int nPermission)
	{
		// Permission groups other than 4 and 7 always leave the tabs editable.
		bool lReadOnly = false;

		if (nPermissionGroup == 4) // Tender
		{
			if ((oProject.User.TenderRights > nPermission)) lReadOnly = true;
		}
		else if (nPermissionGroup == 7) // Consignment
		{
			if ((oProject.User.ConsignationRights > nPermission)) lReadOnly = true;
		}

		WindowCache oWindowCache = oProject.TenderWindowCache;

		// With no tender window cache, no dynamic tabs are added.
		if (Empty(oWindowCache)) return;

		__Array aFlags = oWindowCache.GetFlagsFromPlacement(cPlacement);
		DynamicFlagWindow oDynWindow;
		uint i;
		FlagCache oFlag;
		__Symbol xOffSet;

		// The loop counts from 1 up to ALen, so each element is read at i - 1.
		for (i = 1; i <= ALen(aFlags); i += 1)
		{
			oFlag = (FlagCache)__Usual.ToObject(aFlags[(int)i - 1]);

			if (Empty(oFlag)) continue;

			xOffSet = String2Symbol($"DynTab_{oFlag.FlagNo}");
			oDynWindow = new DynamicFlagWindow(this, new __Usual(oProject), new __Usual(oFlag)) 
			{
				Size = new Dimension(600, 570)
			};
			oDynWindow.SetReadOnly(lReadOnly);

			// A flag with an empty Position is appended at the end; otherwise it is inserted at
			// that position.
			if (Empty(oFlag.Position))
			{
				oTabControl.AppendTab(xOffSet, oFlag.Name, oDynWindow, 0);
			}
			else
			{
				oTabControl.InsertTab(oFlag.Position, xOffSet, oFlag.Name, oDynWindow, 0);
			}

			// Controls are drawn only after the window is placed in a tab.
			oDynWindow.DrawControls();
			oDynWindow.AppendButton(new HyperLabel(new __Symbol("SAVE"), Language.GetLang("LANG_SAVE"), Language.GetLang("LANG_SAVE")), true);
		}
	}
	public override bool Load(params __Usual[] args)
	{
		__Usual uItem = args != null && args.Length > 0 ? args[0] : default(__Usual), 
            		lForceReload = args != null && args.Length > 1 ? args[1] : default(__Usual);
		oItem = (DBItem)__Usual.ToObject(uItem);

		if (Empty(oItem)) return false;

		if (!oItem.Load(null)) return false;

		bool lSuccess = base.Load(uItem, lForceReload);
		// _LoadPurchasePages stands left of &&, so it runs even when the base load fails; the
		// result is true only if both succeed.
		lSuccess = _LoadPurchasePages(oItem, lForceReload) && lSuccess;

		// Update window heading
		oHeading.TextValue = AsString(IVarGet(__Usual.ToObject(uItem), "TypeText") + ": " + IVarGet(__Usual.ToObject(uItem), "Label"));

		return lSuccess;
	}

	public override __Usual Notify(params __Usual[] args)
	{
		__Usual sEvent = args != null && args.Length > 0 ? args[0] : default(__Usual),
			oItem = args != null && args.Length > 1 ? args[1] : default(__Usual);
		if (IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
		{
			Send(Owner, new __Symbol("NOTIFY"), sEvent, oItem);
		}

		if (!Empty(oItem) && IsInstanceOf(__Usual.ToObject(oItem), "LEVELITEM"))
		{
			LevelItem levelItem = (LevelItem)__Usual.ToObject(oItem);
			oHeading.TextValue = levelItem.TypeText + ": " + levelItem.Label;
		}

        // Notify returns NIL on every path.
        __Usual result = __Usual._NIL;

		return result;
	}
}
