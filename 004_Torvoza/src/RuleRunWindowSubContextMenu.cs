/*
 * A context menu that keeps the equipment lists of one room, given at construction, so the
 * window's submenu builder can add one item per list each time the menu opens.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using VulcanVOSystemClasses;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using Torvoza.Galtenix.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RuleRunWindowSubContextMenu : ContextMenu
{
	private List<EquipmentListType> _equipmentListsForRoom;

	/// <summary>
	/// The base menu starts with no items, and the list reference is stored as given.
	/// </summary>
	public RuleRunWindowSubContextMenu(__Usual oProject, __Usual nGroup, List<EquipmentListType> equipmentListsForRoom) : base(new __Array(new __Usual[0]), oProject, nGroup, 3)
	{
		_equipmentListsForRoom = equipmentListsForRoom;
	}

	public virtual List<EquipmentListType> EquipmentListsForRoom
	{
		get
		{
			List<EquipmentListType> uRet;
			uRet = _equipmentListsForRoom;
			return uRet;
		}
	}
}
