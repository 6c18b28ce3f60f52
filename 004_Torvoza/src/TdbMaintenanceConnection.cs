using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

/// <summary cref="galteNixClasses.TDBMaintenanceConnection">Connection between a maintenance routine and a component or system.</summary>
/// <attribute cref="Item">Returns the component or system for this TDBMaintenanceConnection.</attribute>
/// <attribute cref="Maintenance">Returns the maintenance routine for this TDBMaintenanceConnection.</attribute>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbMaintenanceConnection : DBRecord {
	/// Maintenance the connection is relaying to
	protected TdbMaintenance oMaintenance;
	/// Connection to the item
	protected DBItem oItem;

	/// A connection of the routine oMaintenance to the component or system oItem (new until saved).
	public TdbMaintenanceConnection(DBItem oItem, TdbMaintenance oMaintenance, Project oProject) : base(0, oProject) {
		this.oItem = oItem;
		this.oMaintenance = oMaintenance;
	}

	/// <exclude />
	/// Loading is not supported.
	/// @s1 Always returns FALSE.
	public override bool Load(SQLQuery oQuery) {
		return false;
	}

	/// <exclude />
	/// The item
	public virtual DBItem Item {
		get {
			return oItem;
		}
	}

	/// <exclude />
	/// The maintenance routine
	public virtual TdbMaintenance Maintenance {
		get {
			return oMaintenance;
		}
	}

	/// <exclude />
	/// Save to the database
	/// @s1 Returns TRUE if save was successful return FALSE if not
	public override bool Save() {
		string cTableName = "";
		string cColumnName = "";
		// The item type decides which link table and column are used. Any other type, or no item,
		// saves nothing and returns false.
		if (IsInstanceOfUsual(new Vulcan.__Usual(oItem), "TDBSYSTEM")) {
			cTableName = "tdb_maintenance_system";
			cColumnName = "system_id";
		} else if (IsInstanceOfUsual(new Vulcan.__Usual(oItem), "TDBCOMPONENT")) {
			cTableName = "tdb_maintenance_component";
			cColumnName = "component_id";
		} else {
			Library.Functions.DebugOutput("ERROR - empty item or not system or component", new Vulcan.__Usual(oItem));
			return false;
		}
		SQLQuery oQuery;

		if (lNew) {
			// The link row holds only the two ids, so both the item and the routine must already
			// be saved and have their ids.
			oQuery = new SQLQuery(oProject.Connection, "INSERT INTO " + cTableName + " (" + cColumnName + ", maintenance_id) VALUES (?,?)", new Vulcan.__Array(new Vulcan.__Usual[] { oItem.ID, oMaintenance.ID }), new Vulcan.__Array(new Vulcan.__Usual[] { false, false }));
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			// lNew is cleared only after a successful insert, so a failed save will try the insert
			// again next time.
			lNew = false;
			oQuery.Close();
			return true;
		} else if (lDeleted) {
			oQuery = new SQLQuery(oProject.Connection, "DELETE FROM " + cTableName + " WHERE " + cColumnName + " = ? AND maintenance_id = ?", new Vulcan.__Array(new Vulcan.__Usual[] { oItem.ID, oMaintenance.ID }), new Vulcan.__Array(new Vulcan.__Usual[] { false, false }));
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			oQuery.Close();
			return true;
		} else if (lHasChanged) {
			Library.Functions.DebugOutput("UPDATE NOT SUPPORTED");
			return true;
		} else {
			return true;
		}
	}
}
