/*
 * Turns query rows into a tree of consignment orders, with each order under its agreement and each
 * agreement under its tender. The tenders, agreements, orders and suppliers are cached in hash
 * maps on the project's ConsignationManager, keyed by id, so later rows reuse the objects built
 * for earlier ones. Query produces the SELECT that Create reads. It adds one status_N column per
 * status type, numbered from 1 in the same order as the loop in Create. SetFilter stores an extra
 * condition and parameters, and Query appends that condition whenever it is read.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ServiceModel;
using Vulcan;
using Library;
#pragma warning disable BANG1026 // Prefer cheaper .Is check

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ConsignationOrderLevelItemFactory : Torvoza.Galtenix.Classes.LevelItemFactory
	{
		/// <summary>
		/// Extra condition set by SetFilter, beginning with " AND ". Until then it is null, and
		/// concatenating it in Query adds nothing.
		/// </summary>
		protected string cWhere;
		/// <summary>The consignment's orders of oProject (its ConsignationManager caches their tenders, agreements and suppliers).</summary>
		public ConsignationOrderLevelItemFactory(Torvoza.Galtenix.Classes.Project oProject) : base(oProject)
		{
		}
		/// <summary>
		/// Looks the row up from the most specific cache down: order, then agreement, then tender.
		/// It builds only the missing levels and returns the order, or null when oQuery is null.
		/// </summary>
		public override Torvoza.Galtenix.Classes.LevelItem Create(global::SQLQuery oQuery, Torvoza.Galtenix.Classes.Project oProject)
		{
			Torvoza.Galtenix.Classes.LevelItem oOutput;
			Torvoza.Galtenix.Classes.Tender oTender = null;
			Torvoza.Galtenix.Classes.Agreement oAgreement = null;
			Torvoza.Galtenix.Classes.Order oOrder;
			Torvoza.Galtenix.Classes.Offer oOffer;
			Torvoza.Galtenix.Classes.Supplier oSupplier;
			Torvoza.Galtenix.Classes.ConsignationManager oConsignationManager;
			global::HashMap oTenders;
			global::HashMap oAgreements;
			global::HashMap oOrders;
			global::HashMap oSuppliers;
			uint i;
			if (oQuery == null)
			{
				return null;
			}
			// Status types are loaded before they are counted, so nStatusTypes matches the
			// status_N columns the loop below reads.
			oConsignationManager = (Torvoza.Galtenix.Classes.ConsignationManager)(object)(this.oProject.ConsignationManager);
			oConsignationManager.LoadConsignationOrderStatus();
			var aStatusTypes = oConsignationManager.ConsignationOrderStatusTypes;
			var nStatusTypes = VulcanRTFuncs.Functions.ALen(aStatusTypes);
			oTenders = oConsignationManager.Tenders;
			oAgreements = oConsignationManager.Agreements;
			oOrders = oConsignationManager.Orders;
			oSuppliers = oConsignationManager.Suppliers;
			// If the order is already cached, it is returned as is and none of the row's other
			// fields are read.
			var nKey = (int)(oQuery.FieldGetByName("order_id"));
			if (oOrders.ContainsKey((uint)nKey))
			{
				oOutput = (Torvoza.Galtenix.Classes.LevelItem)Vulcan.__Usual.ToObject(oOrders.Get((uint)nKey));
			}
			else
			{
				nKey = (int)(oQuery.FieldGetByName("agreement_id"));
				if (oAgreements.ContainsKey((uint)nKey))
				{
					oAgreement = (Torvoza.Galtenix.Classes.Agreement)Vulcan.__Usual.ToObject(oAgreements.Get((uint)nKey));
					// A cached agreement brings its own tender, so the tender_id lookup below is
					// skipped.
					oTender = oAgreement.Tender;
				}
				else
				{
					nKey = (int)(oQuery.FieldGetByName("tender_id"));
					if (oTenders.ContainsKey((uint)nKey))
					{
						oTender = (Torvoza.Galtenix.Classes.Tender)Vulcan.__Usual.ToObject(oTenders.Get((uint)nKey));
					}
				}
				// Still empty means neither the agreement nor the tender was cached. A new tender
				// is built from the row and cached under tender_id.
				if (VulcanRTFuncs.Functions.Empty(oTender))
				{
					oTender = new Torvoza.Galtenix.Classes.Tender(oQuery.FieldGetByName("tender_id"), Functions.FromDBToString(oQuery.FieldGetByName("tender_name")), Functions.FromDBToInt(oQuery.FieldGetByName("tender_structure_id")), oProject, Functions.FromDBToString(oQuery.FieldGetByName("tender_no")));
					oTenders.Put((uint)(oQuery.FieldGetByName("tender_id")), oTender);
				}
				// A new agreement gets an Offer for the row's supplier on the tender. The supplier
				// comes from the cache or is built from the row itself, whose s.* columns hold the
				// supplier fields. Both the offer and the agreement are attached under the tender.
				if (VulcanRTFuncs.Functions.Empty(oAgreement))
				{
					oOffer = new Torvoza.Galtenix.Classes.Offer(Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id")), Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")), "", oProject, false);
					if (oSuppliers.ContainsKey((uint)(oQuery.FieldGetByName("supplier_id"))))
					{
						oSupplier = (Torvoza.Galtenix.Classes.Supplier)Vulcan.__Usual.ToObject(oSuppliers.Get((uint)(oQuery.FieldGetByName("supplier_id"))));
					}
					else
					{
						oSupplier = new Torvoza.Galtenix.Classes.Supplier(new __Usual(oProject), Vulcan.__Usual._NIL, new __Usual(oQuery));
						oSuppliers.Put((uint)(oQuery.FieldGetByName("supplier_id")), oSupplier);
					}
					oOffer.Supplier = oSupplier;
					oTender.AppendChild(oOffer);
					oAgreement = new Torvoza.Galtenix.Classes.Agreement(Functions.FromDBToInt(oQuery.FieldGetByName("agreement_id")), Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id")), Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")), Functions.FromDBToString(oQuery.FieldGetByName("agreement_no")), Functions.FromDBToString(oQuery.FieldGetByName("agreement_name")), oProject);
					oAgreement.Offer = oOffer;
					oTender.AppendChild(oAgreement);
					// checked makes a negative agreement_id throw an OverflowException instead of
					// wrapping to a large uint key.
					oAgreements.Put(checked((uint)Functions.FromDBToInt(oQuery.FieldGetByName("agreement_id"))), oAgreement);
				}
				if (Functions.FromDBToLogic(oQuery.FieldGetByName("addition_order")))
				{
					oOrder = new Torvoza.Galtenix.Classes.AdditionOrder(oQuery.FieldGetByName("order_id"), Functions.FromDBToString(oQuery.FieldGetByName("order_no")), Functions.FromDBToString(oQuery.FieldGetByName("order_name")), oQuery.FieldGetByName("agreement_id"), oQuery.FieldGetByName("tender_id"), oProject);
				}
				else
				{
					oOrder = new Torvoza.Galtenix.Classes.Order(oQuery.FieldGetByName("order_id"), Functions.FromDBToString(oQuery.FieldGetByName("order_no")), Functions.FromDBToString(oQuery.FieldGetByName("order_name")), oQuery.FieldGetByName("agreement_id"), oQuery.FieldGetByName("tender_id"), oProject);
				}
				// The order goes under the agreement, whether that agreement came from the cache
				// or was just created.
				oAgreement.AppendChild(oOrder);
				oOrder.DeliveryDate = Functions.FromDBToDate(oQuery.FieldGetByName("delivery_date"));
				oOrder.Locked = Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
				oOrder.ConfirmedDeliveryDate = Functions.FromDBToDate(oQuery.FieldGetByName("confirmed_delivery_date"));
				oOrder.ReceivedDate = Functions.FromDBToDate(oQuery.FieldGetByName("received_date"));
				oOrder.ConsignationComment = Functions.FromDBToString(oQuery.FieldGetByName("consignation_comment"));
				oOrder.ConsignationSupplierComment = Functions.FromDBToString(oQuery.FieldGetByName("supplier_comment"));
				// Column status_i holds the value for the type in row i-1, column 0 of
				// aStatusTypes. For example, with two types, status_1 goes to the first type and
				// status_2 to the second.
				for (i = 1; i <= nStatusTypes; i++)
				{
					oOrder.SetStatus(aStatusTypes.__GetElement(new int[] { (int)i - 1, 0 }), oQuery.FieldGetByName("status_" + VulcanRTFuncs.Functions.AsString(i)));
				}
				// Cleared after the SetStatus calls, so whatever they did to the flag, the values
				// just loaded start out marked as unchanged.
				oOrder.StatusChanged = false;
				oOrder.StatusLoaded = true;
				oOrder.IsEmpty = false;
				oOrders.Put((uint)(oQuery.FieldGetByName("order_id")), oOrder);
				oOutput = oOrder;
			}

			return oOutput;
		}
		/// <summary>
		/// Builds the SQL afresh on each read, so it picks up the current status types and the
		/// current cWhere.
		/// </summary>
		public override string Query
		{
			get
			{
				string cOutput = null;
				var cQuery = "";
				var oConsignationManager = (Torvoza.Galtenix.Classes.ConsignationManager)(object)(oProject.ConsignationManager);
				var aStatusTypes = oConsignationManager.ConsignationOrderStatusTypes;
				var nStatusTypes = (int)VulcanRTFuncs.Functions.ALen(aStatusTypes);

				cQuery = "SELECT o.agreement_id AS agreement_id, o.order_id, o.no AS order_no, o.name AS order_name, o.locked, o.delivery_date, o.confirmed_delivery_date, o.received_date, o.consignation_comment, o.supplier_comment, t.name AS tender_name, t.tender_id, t.tender_no, t.tender_structure_id, s.*, a.no AS agreement_no, a.name AS agreement_name, CASE WHEN ao.order_id IS NOT NULL THEN TRUE ELSE FALSE END AS addition_order ";

				for (int i = 1; i <= nStatusTypes; i++)
				{
					// Single quotes are doubled so the type text stays inside the SQL literal; a'b
					// becomes a''b.
					var cType = VulcanRTFuncs.Functions.AsString(aStatusTypes.__GetElement(new int[] { i - 1, 0 })).Replace("'", "''");
					// Each status type becomes a correlated subquery aliased status_1, status_2,
					// and so on. Create relies on these names.
					cQuery += ", (SELECT status FROM consignation_order_status_value WHERE order_id=o.order_id AND type='" + cType + "') AS status_" + VulcanRTFuncs.Functions.AsString(i) + " ";
				}

				// Only locked orders are selected. The LEFT JOIN leaves ao.order_id null when
				// there is no addition-order row, which makes addition_order false.
				cQuery += " FROM tender_order o JOIN tender t USING (tender_id) JOIN agreement a USING (agreement_id, tender_id) JOIN supplier s USING (supplier_id) LEFT JOIN tender_addition_order ao USING (order_id, tender_id, agreement_id) WHERE o.locked IS TRUE";
				cQuery += this.cWhere;
				cQuery += " ORDER BY o.no";
				cOutput = cQuery;
				return cOutput;
			}
		}
		/// <summary>
		/// An empty filter becomes "*". Unless lExact is set, the text is wrapped in asterisks, so
		/// "abc" becomes "*abc*" and an empty filter becomes "***". The resulting condition is ORed
		/// across aAttributes, and its parameters go to aExtraParams.
		/// </summary>
		public virtual void SetFilter(Vulcan.__Array aAttributes, string cFilter, bool lExact)
		{
			Torvoza.Galtenix.Classes.DbFilter oFilter;
			oFilter = new Torvoza.Galtenix.Classes.DbFilter();
			if (VulcanRTFuncs.Functions.Empty(cFilter))
			{
				cFilter = "*";
			}

			if ((!lExact))
			{
				cFilter = "*" + cFilter + "*";
			}

			oFilter.AddStringFilterMultiple(aAttributes, cFilter);
			this.cWhere = " AND " + oFilter.GetWhereClauseOR();
			this.aExtraParams = oFilter.GetParams();
		}
	}
}
#pragma warning restore BANG1026 // Prefer cheaper .Is check
