/*
 * Builds the list of room attribute descriptors that the attributes screen uses, and keeps it
 * after the first full build. Each descriptor pairs a localized label and a symbol with a type
 * code and SQL select and join fragments written against XX-, YY- and r-prefixed aliases. The list
 * has fixed room columns, then level columns, then entries for each description, area,
 * measurement, equipment list type and zone type found in the project's room preferences. Status,
 * equipment, surface-treatment, zone and RFP-log entries are added only when the user's matching
 * rights value is below 4. BuildFunctionLevelAttributes also fills the level join, where, column
 * and export fields that the public properties expose, so those properties hold nothing until
 * _BuildAttribs has run.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Room-specific AttributeBuilder: it supplies the "r" prefixes, the export prefix and the room
	/// attribute list, and it keeps the room function level query parts for other code to read.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class RoomAttributeBuilder : AttributeBuilder
	{
		/// <summary>
		/// Two names per level, for example "sr1no" and "sr1name", in level order. They are filled
		/// by BuildFunctionLevelAttributes.
		/// </summary>
		private Vulcan.__Array aRoomFunctionQueryColumnNames;
		/// <summary>
		/// One ExportAttribute per level, reading "srN.id" under the alias "srNid".
		/// </summary>
		private Vulcan.__Array aRoomFunctionQueryInternalExportAttributes;
		/// <summary>
		/// One "srN.id" expression per level, for example "sr1.id" and "sr2.id" when there are two
		/// levels.
		/// </summary>
		private Vulcan.__Array aRoomFunctionIDColumns;
		/// <summary>
		/// Set only at the end of a complete _BuildAttribs run. While it is empty, every call
		/// builds the list again.
		/// </summary>
		private Vulcan.__Array aCachedAttribs;
		/// <summary>
		/// Default export prefix. The public setter on ExportPrefix can replace it.
		/// </summary>
		private string cExportPrefix = "room";
		/// <summary>
		/// Starts empty. BuildFunctionLevelAttributes rebuilds it from level 1 each time its query
		/// succeeds.
		/// </summary>
		private string cRoomFunctionQueryJoinPart = "";
		private string cRoomFunctionQueryWherePart = "";
		/// <summary>
		/// Nothing is built here. The level fields stay unset until _BuildAttribs calls
		/// BuildFunctionLevelAttributes.
		/// </summary>
		public RoomAttributeBuilder(Project oProject) : base(oProject)
		{
		}
		/// <summary>
		/// OR-joined test of r.level against every level alias. For two levels it reads " r.level =
		/// sr1.id OR r.level = sr2.id". It is empty before any build or when no level names exist.
		/// </summary>
		public string RoomFunctionQueryWherePart
		{
			get
			{
				string result = cRoomFunctionQueryWherePart;
				return result;
			}
		}
		/// <summary>
		/// "r" matches the r.id references in the description, area, measurement and equipment
		/// fragments built below.
		/// </summary>
		internal override string SearchPrefix
		{
			get
			{
				string result = "r";
				return result;
			}
		}
		/// <summary>
		/// Same "r" as SearchPrefix, so the column and search fragments name the same room alias.
		/// </summary>
		internal override string ColumnPrefix
		{
			get
			{
				string result = "r";
				return result;
			}
		}
		/// <summary>
		/// Reading is internal and writing is public. The value is cExportPrefix, which is "room"
		/// unless it has been set.
		/// </summary>
		public override string ExportPrefix
		{
			internal get
			{
				string result = cExportPrefix;
				return result;
			}
			set
			{
				cExportPrefix = value;
			}
		}
		/// <summary>
		/// Read-only: The RoomFunctionQueryJoinPart property
		/// </summary>
		public string RoomFunctionQueryJoinPart
		{
			// Level 1 is the plain table, and each later level is left-joined to its parent. For
			// two levels it reads " room_function_structure sr1 LEFT JOIN room_function_structure
			// sr2 ON (sr1.id = sr2.parent)".
			get
			{
				string result = cRoomFunctionQueryJoinPart;
				return result;
			}
		}
		/// <summary>
		/// Returns the field itself, not a copy, so callers see later rebuilds only if they read
		/// the property again.
		/// </summary>
		public Vulcan.__Array RoomFunctionIDColumns
		{
			get
			{
				Vulcan.__Array result = aRoomFunctionIDColumns;
				return result;
			}
		}
		/// <summary>
		/// Returns the no/name alias pairs in level order. Two levels give sr1no, sr1name, sr2no,
		/// sr2name.
		/// </summary>
		public Vulcan.__Array RoomFunctionQueryColumnNames
		{
			get
			{
				Vulcan.__Array result = aRoomFunctionQueryColumnNames;
				return result;
			}
		}
		/// <summary>
		/// Returns the per-level id ExportAttributes. The array is replaced, not appended to, on
		/// each successful level query.
		/// </summary>
		public Vulcan.__Array RoomFunctionQueryInternalExportAttributes
		{
			get
			{
				Vulcan.__Array result = aRoomFunctionQueryInternalExportAttributes;
				return result;
			}
		}
		/// <summary>
		/// This method is used to build array of attributes that is displayed on the Torvoza.Galtenix.Screen.Attributes.
		/// The result is cached, so the attributes are only built once.
		/// </summary>
		internal override Vulcan.__Array _BuildAttribs()
		{
			// When the cached array has entries it is returned as it is, so changes to preferences
			// or rights after the first build do not alter the list.
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aCachedAttribs))
			{
				return aCachedAttribs;
			}

			// Entries are appended in display order. The separators added at several points split
			// the list into blocks.
			Vulcan.__Array attributes = new Vulcan.__Array(new Vulcan.__Usual[0]);
			string name;
			string selectPart;
			string attGroup;
			string joinPart;
			Vulcan.__Symbol symbol;
			AllAttribInfo attrib;
			AllAttribInfoBasic basic;
			uint index;
			uint count;

			// A separator opens the list, before the fixed room columns.
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoSearchSeparator(new Vulcan.__Usual[0])));

			// CanImportAttribute is set after AAdd. This still applies because the array holds a
			// reference to the same object.
			basic = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), 1, new Vulcan.__Symbol("ROOMFUNCTIONNUMBER"), 12, "CP", "XX.room_func_no", "room_func_no", 3);
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)basic));
			basic.CanImportAttribute = false;

			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoBasic(string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), ":"), 3, new Vulcan.__Symbol("ARCITECTNUMBER"), 10, "C", "XX.arcitect_no", "", 3)));

			// The description is appended only when its length is above zero. Name "101" with
			// description "Office" gives "101, Office", and an empty or NULL description gives
			// "101", because length(NULL) is not > 0 and falls to the ELSE branch.
			basic = new AllAttribInfoBasic(string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), ":"), 3, new Vulcan.__Symbol("FULLNAME"), 18, "C", "XX.name || case when length(XX.description) > 0 then ', ' || XX.description else '' end", "full_room_name", 3);
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)basic));
			basic.CanImportAttribute = false;

			basic = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), 4, new Vulcan.__Symbol("NAME"), 14, "C", "XX.name", "room_name", 3);
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)basic));
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_DESCRIPTION"), 4, new Vulcan.__Symbol("DESCRIPTION"), 10, "C", "XX.description", "", 3)));

			// Level attributes
			BuildFunctionLevelAttributes(attributes);

			// Descriptions
			Vulcan.__Array descriptions = oProject.RoomPreferencesManager.RoomDescriptionAttributeNames;
			// Each row of descriptions holds the description name, an import flag and a numeric
			// id, read from columns 0, 1 and 2.
			count = VulcanRTFuncs.Functions.ALen(descriptions);
			for (index = 1u; index <= count; index++)
			{
				// The loop index runs from 1 while __GetElement is zero-based, hence index - 1.
				string description = (string)descriptions.__GetElement(new int[] { (int)index - 1, 0 });
				bool allowImport = (bool)descriptions.__GetElement(new int[] { (int)index - 1, 1 });
				int descriptionId = (int)descriptions.__GetElement(new int[] { (int)index - 1, 2 });
				string descriptionIdText = VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)descriptionId);

				symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("RoomDesc", description));
				// The id keeps each join alias unique. Id 7 gives select "COALESCE(YYrd7.value,
				// '')" and join "room_description YYrd7 ON (YYrd7.room = r.id AND YYrd7.name=?)".
				// Rooms without a row show an empty string.
				selectPart = "COALESCE(YYrd" + descriptionIdText + ".value, '')";
				attGroup = "YYrd" + descriptionIdText;
				joinPart = "room_description YYrd" + descriptionIdText + " ON (YYrd" + descriptionIdText + ".room = r.id AND YYrd" + descriptionIdText + ".name=?)";

				// The one-element array holding the description name lines up with the single ? in
				// joinPart.
				attrib = new AllAttribInfo(description, 2, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 10, "C", selectPart, attGroup, joinPart, true, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)description }), null, 2);
				attrib.CustomImportAttribute = (ImportAttribute)new RoomDescriptionImportAttribute(new Vulcan.__Usual[] { (Vulcan.__Usual)description, (Vulcan.__Usual)description, Vulcan.__Usual.op_Implicit((object)oProject) });
				attrib.CanImportAttribute = !allowImport;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
			}

			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_USERROOMNO"), 4, new Vulcan.__Symbol("USERROOMNUMBER"), 12, "C", "XX.user_room_no", "", 3)));
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_DRAWING_NO"), 4, new Vulcan.__Symbol("DRAWINGNUMBER"), 12, "C", "XX.drawing_no", "", 3)));
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_DRAWING_NAME"), 4, new Vulcan.__Symbol("DRAWINGNAME"), 12, "C", "XX.drawing_name", "", 3)));

			// Programmed Gross Sqm
			name = Torvoza.Galtenix.Language.Language.GetLang("LANG_PROG_GROSS_AREA");
			symbol = new Vulcan.__Symbol("PROGRAMMEDGROSSSQM");
			// A missing or zero gross_net_factor counts as 1. For example, 20 sqm with factor 1.3
			// gives 26, and 20 sqm with no factor gives 20.
			selectPart = "(XX.programmed_sqm * CASE WHEN COALESCE(YYf_gross.gross_net_factor, 0) = 0 THEN 1 ELSE YYf_gross.gross_net_factor END)";
			attGroup = "programmed_gross_sqm";
			// The factor comes from the room_function_structure row that XX.level points to.
			joinPart = "room_function_structure as YYf_gross ON YYf_gross.id = XX.level ";
			attrib = new AllAttribInfo(name, 2, 4, symbol, 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 10, "N", selectPart, attGroup, joinPart, true, null, null, 2);
			attrib.CanImportAttribute = false;
			// Marked to export as an extra attribute. It cannot be imported because it is a
			// computed value.
			attrib.ExportAsExtraAttribute = true;
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// Programmed and custom areas
			Vulcan.__Array sqmNames = oProject.RoomPreferencesManager.RoomSqmAttributeNames;
			count = VulcanRTFuncs.Functions.ALen(sqmNames);
			attrib = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROG_SQM"), 3, new Vulcan.__Symbol("PROGRAMMEDSQM"), 8, "N", "XX.programmed_sqm", "", 3);
			// When custom sqm names exist, the plain programmed area is not importable. Otherwise
			// it gets an area import handler.
			if (count != 0u)
			{
				attrib.CanImportAttribute = false;
			}
			else
			{
				attrib.CustomImportAttribute = (ImportAttribute)new RoomAreaImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROG_SQM"), new Vulcan.__Symbol("PROGRAMMEDSQM"), oProject);
			}
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// Each row of sqmNames is [id, name]. The id builds the aliases and the name builds
			// the label, the symbol and the ? parameter.
			for (index = 1u; index <= count; index++)
			{
				Vulcan.__Usual sqmId = sqmNames.__GetElement(new int[] { (int)index - 1, 0 });
				Vulcan.__Usual sqmName = sqmNames.__GetElement(new int[] { (int)index - 1, 1 });
				string sqmIdText = VulcanRTFuncs.Functions.AsString(sqmId);

				// With id 3 and name "Net", this gives the label "<LANG_PROG_SQM> Net", the symbol
				// PROG_SQM_Net, the alias YYsqm3 and the group YYp_sqm3.
				name = (string)((Vulcan.__Usual)string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROG_SQM"), " ") + sqmName);
				symbol = VulcanRTFuncs.Functions.String2Symbol((string)((Vulcan.__Usual)"PROG_SQM_" + sqmName));
				// There is no COALESCE here, so a room without a matching room_sqm row yields
				// NULL.
				selectPart = "YYsqm" + sqmIdText + ".sqm";
				attGroup = "YYp_sqm" + sqmIdText;
				joinPart = "room_sqm YYsqm" + sqmIdText + " ON (YYsqm" + sqmIdText + ".room = r.id AND YYsqm" + sqmIdText + ".name=?)";

				attrib = new AllAttribInfo(name, 2, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 8, "N", selectPart, attGroup, joinPart, true, new Vulcan.__Array(new Vulcan.__Usual[] { sqmName }), null, 2);
				attrib.CustomImportAttribute = (ImportAttribute)new RoomCustomAreaImportAttribute(name, (string)sqmName, oProject);
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
			}

			// Actual area can be imported through RoomAreaImportAttribute, under the same symbol
			// it is shown with.
			attrib = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_SQM"), 3, new Vulcan.__Symbol("ACTUALSQM"), 8, "N", "XX.actual_sqm", "", 3);
			attrib.CustomImportAttribute = (ImportAttribute)new RoomAreaImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_SQM"), new Vulcan.__Symbol("ACTUALSQM"), oProject);
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// Difference between programmed and actual area
			name = Torvoza.Galtenix.Language.Language.GetLang("LANG_DIFF_PROG_ACTUAL");
			symbol = VulcanRTFuncs.Functions.String2Symbol("DIFF_PROG_ACTUAL");
			// The difference is computed from the room's own columns, so the join part is empty.
			// Actual 22 and programmed 20 give 2.
			selectPart = "(actual_sqm - programmed_sqm)";
			attGroup = "diff_prog_actual";
			attrib = new AllAttribInfo(name, 2, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 8, "N", selectPart, attGroup, "", false, null, null, 2);
			attrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			name = string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_DIFF_PROG_ACTUAL"), " %");
			symbol = VulcanRTFuncs.Functions.String2Symbol("DIFF_PROG_ACTUAL_PST");
			// If either area is 0 the result is 0, which also avoids dividing by a zero programmed
			// area. Actual 22 and programmed 20 give (22/20 - 1) * 100 = 10.
			selectPart = "(CASE WHEN programmed_sqm = 0 OR actual_sqm = 0 THEN 0 ELSE ((actual_sqm / programmed_sqm) -1) * 100 END)";
			attGroup = "diff_prog_actual_pst";
			attrib = new AllAttribInfo(name, 2, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 8, "N", selectPart, attGroup, "", false, null, null, 2);
			attrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// Treatment height and circumference below use the same area import handler, each
			// keyed by its own symbol.
			attrib = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TREATMENT_HEIGHT"), 4, new Vulcan.__Symbol("TREATMENTHEIGHT"), 8, "N", "XX.treatment_height", "", 3);
			attrib.CustomImportAttribute = (ImportAttribute)new RoomAreaImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_TREATMENT_HEIGHT"), new Vulcan.__Symbol("TREATMENTHEIGHT"), oProject);
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			attrib = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_CIRCUMFERENCE"), 4, new Vulcan.__Symbol("TREATMENTCIRCUMFERENCE"), 8, "N", "XX.treatment_circumference", "", 3);
			attrib.CustomImportAttribute = (ImportAttribute)new RoomAreaImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_CIRCUMFERENCE"), new Vulcan.__Symbol("TREATMENTCIRCUMFERENCE"), oProject);
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// Measurements
			Vulcan.__Array measurementTypes = oProject.RoomPreferencesManager.RoomMeasurementTypes;
			count = VulcanRTFuncs.Functions.ALen(measurementTypes);
			// Each row of measurementTypes is [name, type id, import flag]. For the second row
			// with type id 15, the alias is YYmeasurement2, the group YYmeasurement15 and the
			// symbol MEASHUREMENT_15.
			for (index = 1u; index <= count; index++)
			{
				Vulcan.__Usual measurementName = measurementTypes.__GetElement(new int[] { (int)index - 1, 0 });
				Vulcan.__Usual measurementTypeId = measurementTypes.__GetElement(new int[] { (int)index - 1, 1 });
				bool allowImport = (bool)measurementTypes.__GetElement(new int[] { (int)index - 1, 2 });
				string indexText = VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)index);

				name = (string)measurementName;
				symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("MEASHUREMENT_", VulcanRTFuncs.Functions.AsString(measurementTypeId)));
				// A room without a measurement row shows 0 rather than NULL.
				selectPart = "COALESCE(YYmeasurement" + indexText + ".value, 0)";
				attGroup = "YYmeasurement" + VulcanRTFuncs.Functions.AsString(measurementTypeId);
				joinPart = "room_measurement YYmeasurement" + indexText + " ON (YYmeasurement" + indexText + ".room_id = r.id AND YYmeasurement" + indexText + ".type=?)";

				// The type id fills the single ? in joinPart, matching room_measurement.type.
				attrib = new AllAttribInfo(name, 2, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 8, "N", selectPart, attGroup, joinPart, true, new Vulcan.__Array(new Vulcan.__Usual[] { measurementTypeId }), null, 2);
				attrib.CustomImportAttribute = (ImportAttribute)new RoomMeasurementImportAttribute(new Vulcan.__Usual[] { measurementName, measurementTypeId, Vulcan.__Usual.op_Implicit((object)oProject) });
				attrib.CanImportAttribute = !allowImport;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
			}

			// The note column is the last entry before the separator that ends the core room
			// block.
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE"), 4, new Vulcan.__Symbol("NOTE"), 15, "C", "XX.room_note", "", 3)));

			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoSearchSeparator(new Vulcan.__Usual[0])));

			// Setup the status codes for room.
			Vulcan.__Array statusCodes = new Vulcan.__Array(new Vulcan.__Usual[] {
				(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_NOT_CREATED"), (Vulcan.__Usual)"0" }),
				(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_UNIQUE"), (Vulcan.__Usual)"1" }),
				(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD"), (Vulcan.__Usual)"2" }),
				(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_DERIVED"), (Vulcan.__Usual)"3" }),
				(Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_COPIED"), (Vulcan.__Usual)"4" })
			});

			// RFP status
			if (oProject.User.RoomRights < 4)
			{
				// Shown only when RoomRights is below 4. The display value comes from the
				// room_rfp_type function, while searches use the raw XX.rfp_type code set just
				// below. The search code is matched against the "0" to "4" values in statusCodes.
				attrib = new AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_STATUS"), 2, 3, new Vulcan.__Symbol("RFPTYPETEXT"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "SO", "room_rfp_type(XX.id)", "", "", false, null, statusCodes, 3);
				attrib.cSpesialSelectForSearchSelect = "XX.rfp_type";
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

				// A null label becomes an empty string, and single quotes are doubled so each
				// label can sit inside an SQL string literal. For example, Don't becomes Don''t.
				string notCreated = (Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_NOT_CREATED") ?? "").Replace("'", "''");
				string unique = (Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_UNIQUE") ?? "").Replace("'", "''");
				string fromStandard = (Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_FROM_STANDARD") ?? "").Replace("'", "''");
				string derived = (Torvoza.Galtenix.Language.Language.GetLang("LANG_DERIVED") ?? "").Replace("'", "''");
				// Codes '1' and '4' both show the unique label. Any code outside '0' to '4' yields
				// NULL because there is no ELSE.
				selectPart = "CASE WHEN XX.rfp_type = '0' THEN '" + notCreated + "' WHEN XX.rfp_type = '1' OR XX.rfp_type = '4' THEN '" + unique + "' WHEN XX.rfp_type = '2' THEN '" + fromStandard + "' WHEN XX.rfp_type='3' THEN '" + derived + "' END";
				attrib = new AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP_STATUS_SHORT"), 2, 4, new Vulcan.__Symbol("RFPTYPETEXTSHORT"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "SO", selectPart, "rfp_type_short", "", false, null, statusCodes, 3);
				attrib.cSpesialSelectForSearchSelect = "XX.rfp_type";
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
			}

			// Equipment
			if (oProject.User.EquipmentRights < 4)
			{
				// Every equipment list type adds five entries: status, created, created by,
				// changed and changed by.
				foreach (EquipmentListType listType in oProject.RoomPreferencesManager.EquipmentListTypes)
				{
					string typeId;
					// Only the status symbol uses typeId. The first list type gets plain
					// EQUIPMENTTYPETEXT, and a later one with id 5 gets EQUIPMENTTYPETEXT5. The
					// other four symbols always append the id.
					if (object.ReferenceEquals(listType, oProject.RoomPreferencesManager.EquipmentListTypes[0]))
					{
						typeId = "";
					}
					else
					{
						typeId = VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)listType.Id);
					}
					string listTypeId = VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)listType.Id);

					// ("Equipment: Status")
					name = string.Concat(listType.Name, ": ", Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS"));
					symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("EQUIPMENTTYPETEXT", typeId));
					selectPart = "room_equipment_type(r.id," + listTypeId + ")";
					attGroup = "YYequipment_type_" + listTypeId;
					attrib = new AllAttribInfo(name, 3, 3, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "SO", selectPart, attGroup, "", true, null, statusCodes, 3);
					// Searching returns the stored type as text, or 0 when the room has no row for
					// this list type, so it can be compared with the string codes in statusCodes.
					attrib.cSpesialSelectForSearchSelect = "COALESCE((SELECT type FROM room_equipment_type WHERE room_id = r.id AND equipment_list_type_id = " + listTypeId + "), 0)::text";
					attrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

					// ("Equipment: Created")
					name = string.Concat(listType.Name, ": ", Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED"));
					symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("EQUIPMENT_LIST_TYPE_CREATED", listTypeId));
					// LIMIT 1 keeps the subquery scalar even if several rows match the room and
					// list type.
					selectPart = "(SELECT created FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + listTypeId + " LIMIT 1)";
					attGroup = "YYequipment_type_created_" + listTypeId;
					attrib = new AllAttribInfo(name, 3, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "DT", selectPart, attGroup, "", true, null, statusCodes, 3);
					attrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

					// ("Equipment: Created by")
					name = string.Concat(listType.Name, ": ", Torvoza.Galtenix.Language.Language.GetLang("LANG_CREATED_BY"));
					symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("EQUIPMENT_LIST_TYPE_CREATED_BY", listTypeId));
					selectPart = "(SELECT created_by FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + listTypeId + " LIMIT 1)";
					attGroup = "YYequipment_type_created_by_" + listTypeId;
					attrib = new AllAttribInfo(name, 3, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "C", selectPart, attGroup, "", true, null, statusCodes, 3);
					attrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

					// ("Equipment: Changed")
					name = string.Concat(listType.Name, ": ", Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGED"));
					symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("EQUIPMENT_LIST_TYPE_MODIFIED", listTypeId));
					// The newest version_start from article_room_quantity_version is used. When
					// there is no version row, the COALESCE falls back to the created time.
					selectPart = "(SELECT COALESCE(modified, created) FROM (SELECT created, (select version_start FROM article_room_quantity_version where room_id=r.id AND equipment_list_type_id=" + listTypeId + " ORDER BY version_start DESC LIMIT 1) as modified FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + listTypeId + " LIMIT 1) as foo1)";
					attGroup = "YYequipment_type_modified_" + listTypeId;
					attrib = new AllAttribInfo(name, 3, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "DT", selectPart, attGroup, "", true, null, statusCodes, 3);
					attrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

					// ("Equipment: Changed by")
					name = string.Concat(listType.Name, ": ", Torvoza.Galtenix.Language.Language.GetLang("LANG_CHANGED_BY"));
					symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("EQUIPMENT_LIST_TYPE_MODIFIED_BY", listTypeId));
					// The same fallback applies to the user: the newest version's username,
					// otherwise created_by.
					selectPart = "(SELECT COALESCE(modified_by, created_by) FROM (SELECT created_by, (select username FROM article_room_quantity_version where room_id=r.id AND equipment_list_type_id=" + listTypeId + " ORDER BY version_start DESC LIMIT 1) as modified_by FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + listTypeId + " LIMIT 1) as foo2)";
					attGroup = "YYequipment_type_modified_by_" + listTypeId;
					attrib = new AllAttribInfo(name, 3, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "C", selectPart, attGroup, "", true, null, statusCodes, 3);
					attrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
				}
			}

			// Surface treatment
			if (oProject.User.RoomSurfaceTreatmentRights < 4)
			{
				// Built the same way as the RFP status pair, but keyed on
				// room_surface_treatment_type and gated by RoomSurfaceTreatmentRights.
				attrib = new AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_STATUS"), 5, 3, new Vulcan.__Symbol("ROOMSURFACETREATMENTTYPETEXT"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "SO", "room_surface_treatment_type(XX.id)", "", "", false, null, statusCodes, 3);
				attrib.cSpesialSelectForSearchSelect = "XX.room_surface_treatment_type";
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

				string notCreated = (Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_NOT_CREATED") ?? "").Replace("'", "''");
				string unique = (Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_UNIQUE") ?? "").Replace("'", "''");
				string fromStandard = (Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS_FROM_STANDARD") ?? "").Replace("'", "''");
				string derived = (Torvoza.Galtenix.Language.Language.GetLang("LANG_DERIVED") ?? "").Replace("'", "''");
				// Same code-to-label mapping as the RFP short status. '1' and '4' share the unique
				// label, and an unmatched code gives NULL.
				selectPart = "CASE WHEN XX.room_surface_treatment_type = '0' THEN '" + notCreated + "' WHEN XX.room_surface_treatment_type = '1' OR XX.room_surface_treatment_type = '4' THEN '" + unique + "' WHEN XX.room_surface_treatment_type = '2' THEN '" + fromStandard + "' WHEN XX.room_surface_treatment_type='3' THEN '" + derived + "' END";
				attrib = new AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_STATUS_SHORT"), 2, 4, new Vulcan.__Symbol("ROOMSURFACETREATMENTTYPETEXTSHORT"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "SO", selectPart, "rst_type_short", "", false, null, statusCodes, 3);
				attrib.cSpesialSelectForSearchSelect = "XX.room_surface_treatment_type";
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
			}

			// Zones
			if (oProject.User.RoomRights < 4)
			{
				// Each child of the zone top item is a zone type. The separator is added only when
				// at least one zone type exists.
				LevelItem zoneTop = oProject.RoomPreferencesManager.GetZoneTopItem(true);
				count = VulcanRTFuncs.Functions.ALen(zoneTop.Children);
				if (count != 0u)
				{
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoSearchSeparator(new Vulcan.__Usual[0])));
				}
				for (index = 1u; index <= count; index++)
				{
					LevelItem zoneType = (LevelItem)Vulcan.__Usual.ToObject(zoneTop.Children.__GetElement((int)index - 1));
					string zoneId = VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)((DBRecord)zoneType).ID);

					name = zoneType.Name;
					symbol = VulcanRTFuncs.Functions.String2Symbol(string.Concat("Zone", name));
					// A room's own zone mapping wins over the mapping of its standard room
					// (XX.rfp_standard_room). If neither exists, the value is empty.
					selectPart = "COALESCE(YYzoneR" + zoneId + ".zone, YYzoneS" + zoneId + ".zone,'')";
					attGroup = "YYzone" + zoneId;
					// There are two ? placeholders, one for each join. For zone type id 4 the
					// aliases are YYzoneS4 and YYzoneR4.
					joinPart = "zone_std_room_map YYzoneS" + zoneId + "  ON (YYzoneS" + zoneId + ".room=XX.rfp_standard_room and YYzoneS" + zoneId + ".zone_type=?) LEFT JOIN zone_room_map YYzoneR" + zoneId + " ON (YYzoneR" + zoneId + ".room = XX.id and YYzoneR" + zoneId + ".zone_type=?)";

					// Set up the zones.
					Vulcan.__Array zoneCodes = new Vulcan.__Array(new Vulcan.__Usual[0]);
					// The zone codes are the NAME values of the zone type's children, in child
					// order. They serve as both the option list and the import value set.
					uint zoneCount = VulcanRTFuncs.Functions.ALen(zoneType.Children);
					for (uint zoneIndex = 1u; zoneIndex <= zoneCount; zoneIndex++)
					{
						VulcanRTFuncs.Functions.AAdd(zoneCodes, VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(zoneType.Children.__GetElement((int)zoneIndex - 1)), "NAME"));
					}

					// zoneType.Name is passed twice, once for each ? in joinPart.
					attrib = new AllAttribInfo(name, 2, 4, symbol, 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 10, "S", selectPart, attGroup, joinPart, true, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)zoneType.Name, (Vulcan.__Usual)zoneType.Name }), zoneCodes, 2);
					attrib.CustomImportAttribute = (ImportAttribute)new RoomZoneImportAttribute(name, oProject, zoneCodes);
					attrib.CanImportAttribute = true;
					VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
				}
			}

			// Time stamps
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)new AllAttribInfoSearchSeparator(new Vulcan.__Usual[0])));

			// Last changed room core
			selectPart = "(SELECT MAX(time) FROM log_room WHERE room=XX.id)";
			// Room core change time is the latest log_room entry for the room. It is always added
			// and is never importable.
			attrib = new AllAttribInfo(string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_LAST_CHANGED"), " ", Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMCORE")), 2, 4, new Vulcan.__Symbol("ROOMCORELASTCHANGED"), 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "DT", selectPart, "room_core_last_changed", "", false, null, null, 2);
			attrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// Last changed rfp
			if (oProject.User.RoomRights < 4)
			{
				// The RFP change time comes from the get_rfp_room_log function. It is added only
				// when RoomRights is below 4.
				selectPart = "(SELECT MAX(time) FROM get_rfp_room_log(XX.id))";
				attrib = new AllAttribInfo(string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_LAST_CHANGED"), " ", Torvoza.Galtenix.Language.Language.GetLang("LANG_RFP")), 2, 4, new Vulcan.__Symbol("RFPLASTCHANGED"), 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "DT", selectPart, "rfp_last_changed", "", false, null, null, 2);
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));
			}

			// The room id is the last entry in the list.
			attrib = new AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_ID"), 4, new Vulcan.__Symbol("ID"), 6, "I", "XX.id", "id", 3);
			attrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(attributes, Vulcan.__Usual.op_Implicit((object)attrib));

			// The list is cached only after every block above has been added. Later calls return
			// this same array.
			aCachedAttribs = attributes;
			return attributes;
		}
		/// <summary>
		/// Add the Level and Function (number / name) for every level of the room function structure to aAttributesToAppendTo.
		/// <param name="aAttributesToAppendTo">List of attributes to append the level attributes to</param>
		/// </summary>
		private void BuildFunctionLevelAttributes(Vulcan.__Array aAttributesToAppendTo)
		{
			// Runs one query for the project's level names and turns each row, in "no" order, into
			// one level of the room function hierarchy.
			global::SQLQuery statement;
			string funcPrefix = "";
			string funcNameAs = "";
			string funcNoAs = "";
			int levelNo = 1;
			AllAttribInfo attrib;
			Vulcan.__Array levelAttributes = new Vulcan.__Array(new Vulcan.__Usual[0]);

			statement = new global::SQLQuery(oProject.Connection, "SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no", new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)oProject.Number }));
			// On failure the statement is closed and no level entries are added. The level fields
			// and query parts keep whatever they held before, which is nothing on the first run.
			if (!statement.Success)
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { (Vulcan.__Usual)"RoomExcelExporter:BuildItemExportAttributes() Unable to get the level names." });
				((Torvoza.Galtenix.Library.cSQLSelect)statement).Close();
				return;
			}

			// The fields are reset before the loop, so a rebuild replaces the earlier level data
			// instead of appending to it.
			aRoomFunctionIDColumns = new Vulcan.__Array(new Vulcan.__Usual[0]);
			aRoomFunctionQueryColumnNames = new Vulcan.__Array(new Vulcan.__Usual[0]);
			aRoomFunctionQueryInternalExportAttributes = new Vulcan.__Array(new Vulcan.__Usual[0]);
			cRoomFunctionQueryJoinPart = "";
			cRoomFunctionQueryWherePart = "";
			string select = "";
			string compare = "";

			while (!((Torvoza.Galtenix.Library.cSQLSelect)statement).EOF)
			{
				// Level 1 gives the aliases sr1, sr1name and sr1no. Level 2 gives sr2, sr2name and
				// sr2no.
				funcPrefix = string.Concat("sr", VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)levelNo));
				funcNameAs = string.Concat(funcPrefix, "name");
				funcNoAs = string.Concat(funcPrefix, "no");

				// The first level is not joined, the following levels are joined node to node.
				if (levelNo == 1)
				{
					// Level 1 is the root of the join chain, and every later level is left-joined
					// to the previous one through its parent column.
					cRoomFunctionQueryJoinPart = string.Format(" room_function_structure {0}", funcPrefix);
					cRoomFunctionQueryWherePart = "";
				}
				else
				{
					// For level 3 this appends " LEFT JOIN room_function_structure sr3 ON (sr2.id
					// = sr3.parent)". The where part also gains " OR" before the next test.
					cRoomFunctionQueryJoinPart = string.Concat(cRoomFunctionQueryJoinPart, string.Format(" LEFT JOIN room_function_structure {0} ON (sr{1}.id = {0}.parent)", funcPrefix, levelNo - 1));
					cRoomFunctionQueryWherePart = string.Concat(cRoomFunctionQueryWherePart, " OR");
				}

				// A comma is placed only before levels after the first. Level 2 adds ", sr2.no as
				// sr2no, sr2.name as sr2name, sr2.id AS sr2id".
				select = string.Concat(select, string.Format("{3} {0}.no as {1}, {0}.name as {2}, {0}.id AS {0}id", funcPrefix, funcNoAs, funcNameAs, levelNo > 1 ? "," : ""));
				// This builds the join condition against the room_levels subquery. Two levels give
				// " r.level = room_levels.sr1id OR r.level = room_levels.sr2id".
				compare = string.Concat(compare, string.Format("{1} r.level = room_levels.{0}id", funcPrefix, levelNo > 1 ? " OR" : ""));
				// The where part tests r.level directly against each level's alias, in contrast to
				// compare, which uses room_levels columns.
				cRoomFunctionQueryWherePart = string.Concat(cRoomFunctionQueryWherePart, string.Concat(" r.level = ", funcPrefix, ".id"));

				VulcanRTFuncs.Functions.AAdd(aRoomFunctionIDColumns, (Vulcan.__Usual)string.Concat(funcPrefix, ".id"));

				// The label is "<level name> (<LANG_NO>)". The select expression is just the alias
				// sr1no, which only resolves once the room_levels join from SetJoinExpression is
				// in place.
				attrib = new AllAttribInfo(string.Concat(((Torvoza.Galtenix.Library.cSQLSelect)statement).FieldGetStringByName("name"), " (", Torvoza.Galtenix.Language.Language.GetLang("LANG_NO"), ")"), 2, 4, VulcanRTFuncs.Functions.String2Symbol(funcNoAs), 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "C", funcNoAs, funcNoAs, "", true, null, null, 1);
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(levelAttributes, Vulcan.__Usual.op_Implicit((object)attrib));

				attrib = new AllAttribInfo(string.Concat(((Torvoza.Galtenix.Library.cSQLSelect)statement).FieldGetStringByName("name"), " (", Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), ")"), 2, 4, VulcanRTFuncs.Functions.String2Symbol(funcNameAs), 3, new Vulcan.__Symbol((string)null), Vulcan.__Usual.op_Implicit((object)null), 12, "C", funcNameAs, funcNameAs, "", true, null, null, 1);
				attrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(levelAttributes, Vulcan.__Usual.op_Implicit((object)attrib));

				// Kept so they can be used when searching in the cache.
				VulcanRTFuncs.Functions.AAdd(aRoomFunctionQueryColumnNames, (Vulcan.__Usual)funcNoAs);
				VulcanRTFuncs.Functions.AAdd(aRoomFunctionQueryColumnNames, (Vulcan.__Usual)funcNameAs);
				// The level's id is exported under srNid so that it is available internally, for
				// example as sr2id.
				VulcanRTFuncs.Functions.AAdd(aRoomFunctionQueryInternalExportAttributes, Vulcan.__Usual.op_Implicit((object)new ExportAttribute(string.Concat(funcPrefix, ".id"), string.Concat(funcPrefix, "id"), string.Concat(funcPrefix, "id"), 2, 1, "C")));

				// levelNo drives all the alias numbering, so it must advance once per fetched row,
				// together with Skip.
				levelNo = levelNo + 1;
				((Torvoza.Galtenix.Library.cSQLSelect)statement).Skip(1);
			}
			((Torvoza.Galtenix.Library.cSQLSelect)statement).Close();

			// With two levels this becomes "(SELECT sr1.no as sr1no, … FROM
			// room_function_structure sr1 LEFT JOIN … WHERE sr1.parent IS NULL) room_levels ON (
			// r.level = … OR …)". Starting from the roots lists every path, and a room joins the
			// path that contains its level.
			string levelNameSelect = string.Format("(SELECT {0} FROM {1} WHERE sr1.parent IS NULL) room_levels ON ({2})", select, cRoomFunctionQueryJoinPart, compare);

			// Append the level attributes to aAttributesToAppendTo
			uint levelCount = VulcanRTFuncs.Functions.ALen(levelAttributes);
			// When no level names were fetched, levelAttributes is empty and the incomplete
			// levelNameSelect is never attached to anything.
			for (uint levelIndex = 1u; levelIndex <= levelCount; levelIndex++)
			{
				attrib = (AllAttribInfo)Vulcan.__Usual.ToObject(levelAttributes.__GetElement((int)levelIndex - 1));
				// Every level entry shares the same room_levels subquery with no parameters. Only
				// then are the entries appended, right after the fixed room columns.
				attrib.SetJoinExpression(levelNameSelect, new Vulcan.__Array(new Vulcan.__Usual[0]));
				VulcanRTFuncs.Functions.AAdd(aAttributesToAppendTo, Vulcan.__Usual.op_Implicit((object)attrib));
			}
		}
	}
}
