/*
 * Builds the standard-room toolbar from fixed action IDs and adds an equipment button whose form
 * depends on the project's room preferences. The constructor stores the menu passed as the third
 * argument before it calls Populate, so every button registered in Populate uses that menu.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public partial class StandardRoomToolBar : _ToolbarWithIcons
{
	private _Menu oMenu;

	[ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup", "oMenu" })]
	public StandardRoomToolBar(params __Usual[] args) : base(args)
	{
		// The menu is optional: with fewer than three arguments, or an argument that is not a
		// _Menu, the field stays null.
		this.oMenu = args != null && args.Length > 2 ? __Usual.ToObject(args[2]) as _Menu : null;
		this.Populate();
	}

	[ClipperCallingConvention(new string[] { })]
	public virtual void Populate(params __Usual[] args)
	{
		AppendItemAID(1065, (ResourceID)new Resource_IDT_ADD(), this.oMenu);
		AppendItemAID(1043, (ResourceID)new Resource_IDT_X(), this.oMenu);
		AppendItemAID(1027, (ResourceID)new Resource_IDT_FOLDER_OPEN(), this.oMenu);
		// If no equipment list types exist, no equipment button is added at all.
		if ( oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0 )
		{
			// With two or more types, one drop-down button lists each type. With exactly one type,
			// a plain button opens it directly.
			if ( oProject.RoomPreferencesManager.EquipmentListTypes.Count > 1 )
			{
				int nCounter = 1;
				ContextMenu oContextMenu = new ContextMenu(new __Array(), this.oProject, 2, 3);
				int nMacroID = AppendItemParams(new __Symbol("OPEN"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT")+"...", "", (ResourceID)new Resource_IDT_FOLDER_OPEN(), 3, 2, 0, this.oMenu);
				foreach (Torvoza.Galtenix.Classes.EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
				{
					// The shortcut hint counts from 1, so the third type is labelled "Name\tCTRL +
					// 3". Each item carries its list type as cargo, which MenuCommand reads back,
					// and is registered with the menu so its command is routed.
					Torvoza.Galtenix.Classes.Action oMenuCommand = oContextMenu.AddItemWithCargo(oEquipmentListType.Name+"\tCTRL + " + AsString(nCounter), new __Symbol("OPENEQUIPMENTLIST"), 3, true, oEquipmentListType);
					this.oMenu.RegisterItem(oMenuCommand.AID, oMenuCommand.HyperLabel);

					nCounter = nCounter + 1;
				}
				this.EnableButtonDropDown(nMacroID, (_Menu)oContextMenu, true);
			}
			else
			{
				AppendItemParams(new __Symbol("OPENSINGLEEQUIPMENTLIST"), Torvoza.Galtenix.Language.Language.GetLang("LANG_EQUIPMENT"), "", (ResourceID)new Resource_IDT_FOLDER_OPEN(), 3, 2, 0, this.oMenu);
			}
		}
		AppendItemAID(1166, (ResourceID)new Resource_IDT_FOLDER_OPEN(), this.oMenu);
		AppendItemAID(1055, (ResourceID)new Resource_IDT_LOG(), this.oMenu);
		// The print button is added without any menu.
		AppendItemAID(1090, (ResourceID)new Resource_IDT_PRINTER(), (_Menu)null);
	}
}
