using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes {
	public class RFPFieldData : DynamicDerivedFieldData	{
		public RFPFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base(oQuery, oProject, oItem, oProject.RFPWindowCache) { }

		public RFPFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem) { }



		public override void InitializeSettings(DBItem oItem) {
			if (!_CheckItem(oItem, new Vulcan.__Symbol("ROOM"))) return;
			Room oRoom;
			oRoom = (Room)oItem;
			cDataTable = "rfp_data_room";
			aIdParams = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"room" });
			aIdValues = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((DBRecord)oRoom).ID });
			lIsDerived = ((AbstractRoom)oRoom).RFPType == 3;
			lOverwritten = IsDerived && Vulcan.__Usual.__InexactNotEquals(StdValue, Value);
		}

		public override bool Load(SQLQuery oQuery) {
			string cTableName = "";
			if (!base.Load(oQuery) ) return false;

			cTableName = (string)((cSQLSelect)oQuery).FieldGetByName("tablename");
			if (cTableName == "rfp_data_zone") { 
				nMarkType = MarkType.YELLOW;
				lReadOnly = true;
				cToolTipText = $"{(global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("zone_type")))}: {(global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("zone")))}";
			}

			return true;
		} 

		public override void Revert() {
			SQLQuery oQuery;

			Vulcan.__Array aParams;
			aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
			AAdd(aParams, aIdValues.__GetElement(0));
			AAdd(aParams, (Vulcan.__Usual)FlagNo);
			AAdd(aParams, (Vulcan.__Usual)GroupNo);
			AAdd(aParams, (Vulcan.__Usual)GroupElementNo);
			AAdd(aParams, (Vulcan.__Usual)FieldNo);

			oQuery = new SQLQuery(oProject.Connection, "DELETE FROM rfp_data_room where room=? AND flag_no=? AND group_no=? AND group_element_no=? AND field_no=?", aParams, new Vulcan.__Usual((object)null), false);
			((cSQLSelect)oQuery).Close();
		}
	}
}
