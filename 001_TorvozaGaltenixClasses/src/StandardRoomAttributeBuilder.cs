/*
 * Builds the ordered attribute list for standard rooms. It starts with fixed code, name,
 * description, area and note columns, then adds one column per configured room description. Zone
 * columns and per-equipment-list-type change columns follow when the user's rights value is below
 * 4, and two counts of dependent rooms come last. Search separators split these groups. Each
 * dynamic column carries its own aliased join or subquery against r, with join parameters bound to
 * the ? placeholders.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
namespace Torvoza.Galtenix.Classes 
{
	
	public class StandardRoomAttributeBuilder : AttributeBuilder
	{
		
		/// <summary>
		/// Default export prefix; ExportPrefix can replace it, and only internal code can read it
		/// back.
		/// </summary>
		private string cExportPrefix = "standard_room";
		
		public StandardRoomAttributeBuilder( Project oProject) :
			base(oProject)
		{
			return;
		}
		
		/// <summary>
		/// Search and column prefixes are both r, the alias that every join and subquery below
		/// filters on through r.id.
		/// </summary>
		internal override string SearchPrefix
		{
			get
			{
				var RETVAL = "r";
				return RETVAL;
			}
		}
		
		internal override string ColumnPrefix
		{
			get
			{
				var RETVAL = "r";
				return RETVAL;
			}
		}
		
		public override string ExportPrefix
		{
			internal get
			{
				var RETVAL = cExportPrefix;
				return RETVAL;
			}
			set
			{
				cExportPrefix = value;
			}
		}
		
		internal override __Array _BuildAttribs()
		{
			__Array RETVAL;
			__Array aAttribs;
			__Array aList;
			uint nI;
			uint nCount;
			string cDescription;
			string cId;
			string cColumn;
			string cJoin;
			string cSearch;
			__Symbol symAttribute;
			AllAttribInfo da;
			aAttribs = new __Array(new __Usual[0]);
			Functions.AAdd(aAttribs, new AllAttribInfoSearchSeparator());
			var oCode = new AllAttribInfoBasic(Language.Language.GetLang("LANG_CODE"), 1, new __Symbol("ROOMFUNCTIONNUMBER"), 12, "CP", "XX.room_func_no", "room_func_no", 3);
			Functions.AAdd(aAttribs, oCode);
			// Among the fixed columns, only the code column is set importable here.
			oCode.CanImportAttribute = true;
			Functions.AAdd(aAttribs, new AllAttribInfoBasic(Language.Language.GetLang("LANG_STANDARDROOMNAME"), 3, new __Symbol("NAME"), 14, "C", "XX.name", "room_name", 3));
			Functions.AAdd(aAttribs, new AllAttribInfoBasic(Language.Language.GetLang("LANG_DESCRIPTION"), 4, new __Symbol("DESCRIPTION"), 10, "C", "XX.description", "", 3));
			// Each row of this list is a pair: element 0 is a GroupElementCache giving the label,
			// and element 1 is the id used to build the alias.
			aList = oProject.RoomPreferencesManager.StandardRoomDescriptionAttributeNames;
			nCount = Functions.ALen(aList);
			for (nI = 1; nI <= nCount; nI++)
			{
				var oElement = (GroupElementCache) __Usual.ToObject(aList.__GetElement(new int[] { (int) nI - 1, 0 }));
				cDescription = oElement.Label;
				// Read-only comes from the element's first field and later turns off import for
				// this column.
				var lReadOnly = (bool) Functions.IVarGet(__Usual.ToObject(oElement.Fields.__GetElement(0)), "ReadOnly");
				symAttribute = Functions.String2Symbol("RoomDesc" + cDescription);
				cId = Functions.AsString(aList.__GetElement(new int[] { (int) nI - 1, 1 }));
				// Alias and join are built per id, so each description joins its own copy of
				// standard_room_description. For id 7 the column becomes COALESCE(YYrd7.value,
				// ''), so a room without that row shows an empty string.
				cColumn = "COALESCE(YYrd" + cId + ".value, '')";
				cSearch = "YYrd" + cId;
				cJoin = "standard_room_description YYrd" + cId + " ON (YYrd" + cId + ".room = r.id AND YYrd" + cId + ".name=?)";
				// The one-item array holds the description label, which is bound to the ? in the
				// join's name filter.
				da = new AllAttribInfo(cDescription, 2, 4, symAttribute, 3, new __Symbol((string) null), __Usual._NIL, 10, "C", cColumn, cSearch, cJoin, true, new __Array(new __Usual[] { cDescription }), null, 2);
				da.CustomImportAttribute = new RoomDescriptionImportAttribute(cDescription, cDescription, oProject);
				da.CanImportAttribute = !lReadOnly;
				Functions.AAdd(aAttribs, da);
			}
			Functions.AAdd(aAttribs, new AllAttribInfoBasic(Language.Language.GetLang("LANG_STANDARDROM_AREA"), 3, new __Symbol("PROGRAMMEDSQM"), 8, "N", "XX.programmed_sqm", "", 3));
			Functions.AAdd(aAttribs, new AllAttribInfoBasic(Language.Language.GetLang("LANG_NOTE"), 4, new __Symbol("NOTE"), 15, "C", "XX.room_note", "", 3));
			//export zones
			if (oProject.User.RoomRights < 4)
			{
				// Each child of the zone top item becomes one zone column.
				var oZoneTopItem = oProject.RoomPreferencesManager.GetZoneTopItem(true);
				nCount = Functions.ALen(oZoneTopItem.Children);
				// The separator is skipped when there are no zones, so no empty group appears.
				if (nCount > 0)
				{
					Functions.AAdd(aAttribs, new AllAttribInfoSearchSeparator());
				}
				for (nI = 1; nI <= nCount; nI++)
				{
					var aZone = (LevelItem) __Usual.ToObject(oZoneTopItem.Children.__GetElement((int) nI - 1));
					cDescription = aZone.Name;
					symAttribute = Functions.String2Symbol("Zone" + cDescription);
					// Aliases are numbered by position, not by name: the second zone joins
					// zone_std_room_map as YYzone2, and its ? is bound to that zone's name.
					cColumn = "YYzone" + nI + ".zone";
					cSearch = "YYzone" + nI;
					cJoin = "zone_std_room_map YYzone" + nI + " ON (YYzone" + nI + ".room=r.id and YYzone" + nI + ".zone_type=?)";

					// A fresh list per zone collects the NAME of each child item; it goes both to
					// the attribute and to the zone import attribute.
					aList = new __Array(new __Usual[0]);

					//get zone items
					uint nChildCount = Functions.ALen(aZone.Children);
					for (uint nOSC = 1; nOSC <= nChildCount; nOSC++)
					{
						Functions.AAdd(aList, Functions.IVarGet(__Usual.ToObject(aZone.Children.__GetElement((int) nOSC - 1)), "NAME"));
					}

					da = new AllAttribInfo(cDescription, 2, 4, symAttribute, 3, new __Symbol((string) null), __Usual._NIL, 10, "S", cColumn, cSearch, cJoin, true, new __Array(new __Usual[] { aZone.Name }), aList, 2);
					da.CustomImportAttribute = new StandardRoomZoneImportAttribute(cDescription, oProject, aList);
					Functions.AAdd(aAttribs, da);
				}
			}
			// This separator is added even when the equipment block below is skipped.
			Functions.AAdd(aAttribs, new AllAttribInfoSearchSeparator());
			if (oProject.User.EquipmentRights < 4)
			{
				// Each equipment list type yields three non-importable columns. The first two are
				// the newest version_start and its username for that room and type, picked by
				// ORDER BY version_start DESC LIMIT 1. The third is the count of
				// room_equipment_type rows naming the room as their standard room.
				foreach (EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
				{
					da = new AllAttribInfo(oEquipmentListType.Name + ": " + Language.Language.GetLang("LANG_CHANGED"), 3, 4, Functions.String2Symbol("EQUIPMENT_LIST_TYPE_MODIFIED" + oEquipmentListType.Id), 3, new __Symbol((string) null), __Usual._NIL, 12, "DT", "(SELECT version_start FROM article_std_room_quantity_version where room_id=r.id and equipment_list_type_id=" + oEquipmentListType.Id + " ORDER BY version_start DESC LIMIT 1)", "YYequipment_type_modified_" + oEquipmentListType.Id, "", true, null, aList, 3);
					da.CanImportAttribute = false;
					Functions.AAdd(aAttribs, da);
					da = new AllAttribInfo(oEquipmentListType.Name + ": " + Language.Language.GetLang("LANG_CHANGED_BY"), 3, 4, Functions.String2Symbol("EQUIPMENT_LIST_TYPE_MODIFIED_BY" + oEquipmentListType.Id), 3, new __Symbol((string) null), __Usual._NIL, 12, "C", "(SELECT username FROM article_std_room_quantity_version where room_id=r.id and equipment_list_type_id=" + oEquipmentListType.Id + " ORDER BY version_start DESC LIMIT 1)", "YYequipment_type_modified_by_" + oEquipmentListType.Id, "", true, null, aList, 3);
					da.CanImportAttribute = false;
					Functions.AAdd(aAttribs, da);
					da = new AllAttribInfo(oEquipmentListType.Name + ": " + Language.Language.GetLang("LANG_COUNT_EQUIPMENT_DEPENDENT_ROOMS"), 2, 4, Functions.String2Symbol("EquipmentDependentRoomCount" + oEquipmentListType.Id), 3, new __Symbol((string) null), __Usual._NIL, 12, "C", "(SELECT count(*) FROM room_equipment_type WHERE standard_room_id=r.id AND equipment_list_type_id = " + oEquipmentListType.Id + ")", "YYequipment_type_count_" + oEquipmentListType.Id, "", true, null, aList, 2);
					da.CanImportAttribute = false;
					Functions.AAdd(aAttribs, da);
				}
			}
			// Two final counts, neither importable, of rooms whose RFP or surface-treatment
			// standard room is this one.
			cSearch = "(SELECT count(id) FROM room WHERE rfp_standard_room=r.id)";
			da = new AllAttribInfo(Language.Language.GetLang("LANG_COUNT_RFP_DEPENDENT_ROOMS"), 2, 4, new __Symbol("RFPDEPENDENTROOMCOUNT"), 3, new __Symbol((string) null), __Usual._NIL, 12, "I", cSearch, "rfp_dependent_room_count", "", false, null, null, 2);
			da.CanImportAttribute = false;
			Functions.AAdd(aAttribs, da);
			cSearch = "(SELECT count(id) FROM room WHERE room_surface_treatment_standard_room=r.id)";
			da = new AllAttribInfo(Language.Language.GetLang("LANG_COUNT_ROOM_TREATMENT_DEPENDENT_ROOMS"), 2, 4, new __Symbol("ROOMSURFACETREATMENTDEPENDENTROOMCOUNT"), 3, new __Symbol((string) null), __Usual._NIL, 12, "I", cSearch, "room_surface_treatment_dependent_room_count", "", false, null, null, 2);
			da.CanImportAttribute = false;
			Functions.AAdd(aAttribs, da);

			RETVAL = aAttribs;

			return RETVAL;
		}
	}
}
