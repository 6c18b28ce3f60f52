/*
 * Builds AdditionOrder items from rows returned by Query. Query lists a project's addition orders
 * by joining tender_addition_order to tender_order and tender, and its single parameter is the
 * project ID. Create reads the row's columns by name and passes them to the AdditionOrder
 * constructor.
 */
using Vulcan;
using Library;

namespace Torvoza.Galtenix.Classes {
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  public class AdditionOrderLevelItemFactory : LevelItemFactory {

    public override LevelItem Create(SQLQuery oQuery, Project oProject) {

      // An empty query yields null instead of an item.
      if (VulcanRTFuncs.Functions.Empty(oQuery)) {
        return null;
      }

      var oItem = new AdditionOrder(
        Functions.FromDBToInt(oQuery.FieldGetByName("order_id")),
        Functions.FromDBToString(oQuery.FieldGetByName("no")),
        Functions.FromDBToString(oQuery.FieldGetByName("name")),
        Functions.FromDBToInt(oQuery.FieldGetByName("agreement_id")),
        Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")),
        oProject
      );
      return oItem;
    }

		public override string Query =>
			"SELECT o.order_id, o.agreement_id, o.tender_id, o.name, o.no FROM tender_addition_order ao JOIN tender_order o USING (order_id, agreement_id, tender_id) JOIN tender USING (tender_id) WHERE project_id=?";
	}
}
