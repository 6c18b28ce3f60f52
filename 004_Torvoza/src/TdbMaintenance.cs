using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

/// <summary cref="galteNixClasses.TDBMaintenance">This class represents a maintenance routine. In addition to the attributes specified below it inherits all attributes from DBItem.</summary>
/// <attribute cref="MaintenanceDescription">Description of the maintenance routine.</attribute>
/// <attribute cref="ResponsibleStaff">Responsible staff for the maintenance routine.</attribute>
/// <attribute cref="MaintenanceIntervalAction">Text describing the maintenance interval action.</attribute>
/// <attribute cref="Cost">The estimated cost of the maintenance routine.</attribute>
/// <attribute cref="MaintenanceInterval">The maintenance interval when using the IntervalType 'c' the unit is calendar months and when using 'h' the interval is in operation hours.</attribute>
/// <attribute cref="InternalControlType">The type of internal control for the routine.</attribute>
/// <attribute cref="IntervalType">The maintenance interval type, 'c' represents calendar months and 'h' represents hours.</attribute>
/// <attribute cref="DurationText">Duration of the maintenance routine in format 'hours:minutes'.</attribute>
/// <attribute cref="DurationHours">Duration hours of the maintenance routine.</attribute>
/// <attribute cref="DurationMinutes">Duration minutes of the maintenance routine.</attribute>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbMaintenance : DBItem {
	/// Total estimated cost.
	protected int nCost;
	/// Maintenance interval value.
	protected int nMaintenanceInterval;
	/// Duration in minutes.
	protected int nDuration;
	/// Maintenance interval in operation hours.
	protected int nMaintenanceIntervalHours;
	/// Number of hours in time of the duration.
	protected int nDurationHours;
	/// Number of minutes in time of the duration.
	protected int nDurationMinutes;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void _UpdateDuration(params Vulcan.__Usual[] args) {
		// Total minutes are rebuilt from the hour and minute parts; for example 2 hours and 5
		// minutes give 125. The checked block throws on an overflowing hour count instead of
		// storing a wrapped value.
		int nTotalMinutes = checked(nDurationHours * 60 + nDurationMinutes);
		// The record is marked changed only when the total differs, so setting the same hours or
		// minutes again does not cause a save.
		if (nTotalMinutes != nDuration) {
			nDuration = nTotalMinutes;
			lHasChanged = true;
		}
	}

	/// <exclude />
	/// Sets the Duration minutes.
	public virtual string DurationMinutes {
		get {
			// Minutes are always shown with at least two digits, so 5 reads as "05".
			string cReturnVal = PadL(AsString(nDurationMinutes), 2, "0");
			return cReturnVal;
		}
		set {
			// Val turns text without a leading number into 0, so such input sets the minutes to
			// zero instead of failing.
			nDurationMinutes = (int)Val(value);
			_UpdateDuration();
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void _UpdateHoursAndMinutes(params Vulcan.__Usual[] args) {
		// This is the reverse of _UpdateDuration; for example 125 minutes become 2 hours and 5
		// minutes. It does not set lHasChanged, since the stored total is unchanged.
		nDurationHours = nDuration / 60;
		nDurationMinutes = nDuration % 60;
	}

	/// <exclude />
	/// Retrives the Internal control type to a new one.
	public virtual string InternalControlType {
		get {
			string cReturnVal = cInternalControlType;
			return cReturnVal;
		}
		set {
			if (value != cInternalControlType) {
				cInternalControlType = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Retrives the responsible staff to a new one.
	public virtual string ResponsibleStaff {
		get {
			string cReturnVal = cResponsibleStaff;
			return cReturnVal;
		}
		set {
			if (value != cResponsibleStaff) {
				cResponsibleStaff = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Retrives the action interval text to a new one.
	public virtual string MaintenanceIntervalAction {
		get {
			string cReturnVal = cMaintenanceIntervalAction;
			return cReturnVal;
		}
		set {
			if (value != cMaintenanceIntervalAction) {
				cMaintenanceIntervalAction = value;
				// Every new action text is also handed to the manager, which collects the action
				// types offered for other routines.
				TdbManager oPM = (TdbManager)oProject.TdbManager;
				oPM.AddMaintenanceInternalActionType(value);
				lHasChanged = true;
			}
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public override DBRecord Copy(params Vulcan.__Usual[] args) {
		// Id 0 is passed to the constructor and the copy is filled only through its setters, so it
		// gets this project's defaults and marks its own changes; it is saved as a new row and not
		// as this one.
		TdbMaintenance oReturn = new TdbMaintenance(0, oProject);
		oReturn.Name = cName;
		oReturn.MaintenanceDescription = cMaintenanceDescription;
		oReturn.ResponsibleStaff = cResponsibleStaff;
		oReturn.Cost = nCost;
		oReturn.IntervalType = cIntervalType;
		oReturn.MaintenanceInterval = nMaintenanceInterval;
		oReturn.MaintenanceIntervalAction = cMaintenanceIntervalAction;
		oReturn.MaintenanceIntervalHours = nMaintenanceIntervalHours;
		// Hours must be set before minutes. Each setter rebuilds the total from both parts, and
		// the minutes setter takes text, so the number is converted with AsString.
		oReturn.DurationHours = nDurationHours;
		oReturn.DurationMinutes = AsString(nDurationMinutes);
		oReturn.InternalControlType = cInternalControlType;

		return oReturn;
	}

	/// <exclude />
	/// Total estimated cost.
	public virtual int Cost {
		get {
			return nCost;
		}
		set {
			if (value != nCost) {
				nCost = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Number of hours in time of the duration.
	public virtual int DurationHours {
		get {
			return nDurationHours;
		}
		set {
			nDurationHours = value;
			_UpdateDuration();
		}
	}

	/// <exclude />
	/// Maintenance interval value.
	public virtual int MaintenanceInterval {
		get {
			return nMaintenanceInterval;
		}
		set {
			if (value != nMaintenanceInterval) {
				nMaintenanceInterval = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Duration in format "hours:minutes".
	public virtual string DurationText {
		get {
			// Hours are not padded and minutes always have two digits; for example 2 hours and 5
			// minutes read as "2:05".
			string cReturnVal = AsString(nDurationHours) + ":" + PadL(AsString(nDurationMinutes), 2, "0");
			return cReturnVal;
		}
	}

	/// <exclude />
	/// Maintenance interval type text.
	public virtual string IntervalTypeText {
		get {
			string cReturnVal;
			// "a" means an action, "h" operating hours and "c" calendar months. Any other code,
			// including an empty one, gives an empty text.
			if (cIntervalType == "a") {
				cReturnVal = Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_ACTION");
			} else if (cIntervalType == "h") {
				cReturnVal = Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_HOURS");
			} else if (cIntervalType == "c") {
				cReturnVal = Torvoza.Galtenix.Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_CALENDER");
			} else {
				cReturnVal = "";
			}
			return cReturnVal;
		}
	}

	/// <exclude />
	/// Maintenance interval value as text.
	public virtual string MaintenanceIntervalAsText {
		set {
			// This goes through the MaintenanceInterval setter so that the change flag is set only
			// when the value differs.
			MaintenanceInterval = (int)Val(value);
		}
		get {
			string cReturnVal = AsString(nMaintenanceInterval);
			return cReturnVal;
		}
	}

	/// <exclude />
	/// Maintenance description.
	protected string cMaintenanceDescription = "";
	/// <exclude />
	/// Maintenance responsible staff.
	protected string cResponsibleStaff = "";
	/// <exclude />
	/// Internal Control Type.
	protected string cInternalControlType = "";
	/// <exclude />
	/// Maintenance interval action.
	protected string cMaintenanceIntervalAction = "";
	/// <exclude />
	/// Where the maintenance is used, !IMPORTANT not set when having SQLQuery in load.
	protected string cUsedFor = "";
	/// <exclude />
	/// Type of interval.
	protected string cIntervalType = "";

	/// <exclude />
	/// id, id of the project
	public TdbMaintenance(int nId, Project oProject) : base(nId, oProject) {
		// Defaults are applied only to a new record. The interval starts in calendar months and
		// the control type comes from the manager, so loaded records keep their stored values.
		if (lNew) {
			TdbManager oPM = (TdbManager)oProject.TdbManager;
			cIntervalType = "c";
			cInternalControlType = oPM.DefaultMaintenanceInternalControlOption;
		}
	}

	/// <exclude />
	/// Retrives the Maintenance interval type to the one given.
	public virtual string IntervalType {
		get {
			return cIntervalType;
		}
		set {
			if (value != cIntervalType) {
				cIntervalType = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Load an item using a specific cSQLSelect (or no if it is empty)
	/// @s1 Returns TRUE if successful or FALSE if there fails.
	public override bool Load(SQLQuery oQuery) {
		bool lDeleteQuery = false;
		if (oQuery == null) {
			// used_for comes from a database function in this same query. When the caller passes
			// its own query, that column has to be in it, or cUsedFor stays unset.
			oQuery = new SQLQuery(oProject.Connection, "SELECT *, tdb_get_maintenance_used(id) AS used_for FROM tdb_maintenance WHERE id = ?", new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
			lDeleteQuery = true;
			// The query built here is closed on failure. A query passed in by the caller is never
			// closed by this method.
			if (!oQuery.Success || oQuery.EOF) {
				oQuery.Close();
				return false;
			}
		}
		cName = Library.Functions.FromDBToString(oQuery.FieldGetByName("maintenance_routine"));
		cMaintenanceDescription = Library.Functions.FromDBToString(oQuery.FieldGetByName("maintenance_description"));
		cResponsibleStaff = Library.Functions.FromDBToString(oQuery.FieldGetByName("responsible_staff"));
		nCost = Library.Functions.FromDBToInt(oQuery.FieldGetByName("cost"));
		nDuration = Library.Functions.FromDBToInt(oQuery.FieldGetByName("duration"));
		cInternalControlType = Library.Functions.FromDBToString(oQuery.FieldGetByName("internal_control_type"));
		cUsedFor = Library.Functions.FromDBToString(oQuery.FieldGetByName("used_for"));
		cIntervalType = Library.Functions.FromDBToString(oQuery.FieldGetByName("interval_type"));
		nMaintenanceInterval = Library.Functions.FromDBToInt(oQuery.FieldGetByName("maintenance_interval"));
		cMaintenanceIntervalAction = Library.Functions.FromDBToString(oQuery.FieldGetByName("maintenance_interval_action"));
		nMaintenanceIntervalHours = Library.Functions.FromDBToInt(oQuery.FieldGetByName("maintenance_interval_hours"));
		// Only the total duration is stored in the database, so the hour and minute parts are
		// derived from it after loading.
		_UpdateHoursAndMinutes();
		// A query passed in by the caller is left open, so the caller can go on reading the next
		// row with it.
		if (lDeleteQuery) {
			oQuery.Close();
		}
		return true;
	}

	/// <exclude />
	/// Retrives the Maintenance description to the one given..
	public virtual string MaintenanceDescription {
		get {
			return cMaintenanceDescription;
		}
		set {
			if (value != cMaintenanceDescription) {
				cMaintenanceDescription = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Maintenance interval in hours.
	public virtual int MaintenanceIntervalHours {
		get {
			return nMaintenanceIntervalHours;
		}
		set {
			if (value != nMaintenanceIntervalHours) {
				nMaintenanceIntervalHours = value;
				lHasChanged = true;
			}
		}
	}

	/// <exclude />
	/// Hours Maintenance interval with conditions on its own.
	public virtual string MaintenanceIntervalHoursText {
		get {
			string cReturnVal;
			// The hour interval is shown only for the "h" type, so a value stored for another type
			// stays hidden.
			if (cIntervalType == "h") {
				cReturnVal = AsString(nMaintenanceIntervalHours);
			} else {
				cReturnVal = "";
			}
			return cReturnVal;
		}
	}

	/// <exclude />
	/// Text of Maintenance interval with conditions of its own
	public virtual string MaintenanceIntervalText {
		get {
			string cReturnVal;
			// The calendar interval is shown only for the "c" type.
			if (cIntervalType == "c") {
				cReturnVal = AsString(nMaintenanceInterval);
			} else {
				cReturnVal = "";
			}
			return cReturnVal;
		}
	}

	/// <exclude />
	/// Connections to the components and systems of the maintenance
	public override Vulcan.__Array Occurrences {
		get {
			// Components are added first and systems after them. The sort at the end then orders
			// the whole list by item number.
			Vulcan.__Array aReturn = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oQuery;
			TdbComponent oComponent;
			TdbSystem oSystem;
			TdbMaintenanceConnection oMC;

			TdbManager oPM = (TdbManager)oProject.TdbManager;

			// Select components.
			oQuery = new SQLQuery(oProject.Connection, " " +
				"SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " +
				"can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " +
				"contr.no || ' - ' || contr.name as contract_text, " +
				" std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count " + // for standard component
				" FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id)  LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id)" +
				" LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id)" +
				", tdb_component_classification cl " +
				", tdb_maintenance_component mai " +
				" WHERE (cl.classification=c.classification) " +
				" AND mai.component_id = c.id AND c.project_id = ? AND mai.maintenance_id = ? " +
				" ORDER BY component_number", new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number, nID }), false);
			if (oQuery.Success) {
				while (!oQuery.EOF) {
					// The component loads itself from the current row of the shared query. If one
					// row fails, an error box is shown and the rest are skipped, so the list may
					// be partly filled.
					oComponent = new TdbComponent((int)oQuery.FieldGetByName("id"), oProject);
					if (!oComponent.Load(oQuery)) {
						new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, "ERROR: Unable to load component.").Show();
						break;
					}
					oMC = new TdbMaintenanceConnection(oComponent, this, oProject);
					// These connections already exist in the database, so saving them must not
					// insert them again.
					oMC.IsNew = false;
					oMC.Editable = oComponent.Editable;
					AAdd(aReturn, oMC);
					oQuery.Skip(1);
				}
			}
			oQuery.Close();
			// Select systems.
			oQuery = new SQLQuery(oProject.Connection, "SELECT t.*, " +
				"cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
				"can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
				"contr.no || ' - ' || contr.name as contract_text, " +
				"m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
				"file_count.file_count AS document_count " +
				" FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
				" LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
				", tdb_maintenance_system mai " +
				" WHERE t.project_id=? " +
				" AND mai.system_id = t.id AND mai.maintenance_id = ? " +
				" ORDER BY system_number ", new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number, nID }), false);
			if (oQuery.Success) {
				while (!oQuery.EOF) {
					// The manager builds the system from the current row. A null stops the loop
					// and leaves the remaining rows out.
					oSystem = oPM.CreateSystem(oQuery);
					if (oSystem == null) {
						break;
					}
					oMC = new TdbMaintenanceConnection(oSystem, this, oProject);
					oMC.IsNew = false;
					oMC.Editable = oSystem.Editable;
					AAdd(aReturn, oMC);
					oQuery.Skip(1);
				}
			}
			oQuery.Close();

			// ItemNumberOrder compares the Number of each connection's Item, which puts components
			// and systems in one combined order.
			ASort(aReturn, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, new ItemNumberOrder());
			return aReturn;
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
	public virtual void ReloadUsedFor(params Vulcan.__Usual[] args) {
		// Where the maintenance is used.
		cUsedFor = "";
		// Unlike Load, this reads only the first column of the first row; on failure cUsedFor
		// stays empty.
		SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT tdb_get_maintenance_used(?) ORDER BY 1", new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
		if (!oQuery.Success) {
			oQuery.Close();
		} else {
			// First column
			cUsedFor = (string)oQuery.FieldGet(1);
			oQuery.Close();
		}
	}

	/// <exclude />
	/// Save to the database
	/// @s1 Returns TRUE if save was successful return FALSE if not
	public override bool Save() {
		SQLQuery oQuery;

		// The value order must match the column order in both the INSERT and the UPDATE. The id
		// goes first for an insert and last for an update.
		Vulcan.__Array cData = new Vulcan.__Array(new Vulcan.__Usual[] { cName, cMaintenanceDescription, nCost, cIntervalType, nMaintenanceInterval, cMaintenanceIntervalAction, nMaintenanceIntervalHours, nDuration, cResponsibleStaff, cInternalControlType });

		if (lNew) {
			// The id is taken from the sequence before the insert, so it is known without reading
			// it back. If the insert then fails, nID already holds the new value while lNew stays
			// true.
			oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new Vulcan.__Array(new Vulcan.__Usual[] { "tdb_maintenance_id_seq" }));
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			nID = Library.Functions.FromDBToInt(oQuery.FieldGet(1));
			oQuery.Close();

			oQuery = new SQLQuery(oProject.Connection, "INSERT INTO tdb_maintenance(id, maintenance_routine, maintenance_description, cost, interval_type, maintenance_interval, maintenance_interval_action, maintenance_interval_hours, duration, responsible_staff, internal_control_type) " +
				"VALUES (?,?,?,?,?,?,?,?,?,?,?)",
				Library.Functions.ArrayMerge(new Vulcan.__Array(new Vulcan.__Usual[] { nID }), cData), new Vulcan.__Array(new Vulcan.__Usual[] { false, true, true, true, false, true, true, true, true, true, true }));
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			oQuery.Close();
			lNew = false;
		} else if (this.IsDeleted) {
			oQuery = new SQLQuery(oProject.Connection, "DELETE FROM tdb_maintenance WHERE id = ? ", new Vulcan.__Array(new Vulcan.__Usual[] { nID }), false);
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			oQuery.Close();
		} else if (lHasChanged) {
			oQuery = new SQLQuery(oProject.Connection, "UPDATE tdb_maintenance SET maintenance_routine=?, maintenance_description=?, cost=?, interval_type=?, maintenance_interval=?, maintenance_interval_action=?, maintenance_interval_hours=?, duration=?, responsible_staff=?, internal_control_type=? " +
				"WHERE id =? ", Library.Functions.ArrayMerge(cData, new Vulcan.__Array(new Vulcan.__Usual[] { nID })), new Vulcan.__Array(new Vulcan.__Usual[] { true, true, true, false, true, true, true, true, true, true, false }));
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			oQuery.Close();
			lHasChanged = false;
		}
		// Rebuilds the hour and minute parts from the saved total, including when nothing was
		// written.
		_UpdateHoursAndMinutes();
		return true;
	}

	/// <exclude />
	/// Where the maintenance is used.
	public virtual string UsedFor {
		get {
			return cUsedFor;
		}
	}

	/// Orders maintenance connections by the number of their item.
	private sealed class ItemNumberOrder : Vulcan.Codeblock {
		internal ItemNumberOrder() : base(2) {
		}

		public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args) {
			Vulcan.__Usual x = Vulcan.Codeblock._BlockArg(args, 0);
			Vulcan.__Usual y = Vulcan.Codeblock._BlockArg(args, 1);
			// Returns true when x comes before y; ASort expects this "less than" test.
			return ItemNumber(x) < ItemNumber(y);
		}

		private static Vulcan.__Usual ItemNumber(Vulcan.__Usual uConnection) {
			// Reads Item.Number by name at run time, so every element must have an Item with a
			// Number.
			return IVarGet(Vulcan.__Usual.ToObject(IVarGet(Vulcan.__Usual.ToObject(uConnection), "Item")), "Number");
		}
	}
}
