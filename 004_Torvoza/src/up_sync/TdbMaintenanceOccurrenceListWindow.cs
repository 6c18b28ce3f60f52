/*
 * Lists the systems and components linked to one maintenance routine and lets the user link and
 * unlink them. Load takes the routine and shows its Occurrences, which are
 * TdbMaintenanceConnection rows. __GetTdbItem and GetImageIndex resolve each connection to its
 * linked item, so columns and icons come from that system or component. After each add or delete,
 * the routine recomputes its used-for value, and the routine list passed as the third constructor
 * argument is told to refresh that row.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vulcan.Windows;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;
using Symbol = Vulcan.__Symbol;



namespace up_sync
{
	public class TdbMaintenanceOccurrenceListWindow : AbstractTdbListWindowWithBoldSystems
	{
		protected TdbMaintenance oMaitenance;
		protected DBRecordListWindow2 oMaitenanceListWindow;

		/// <summary>(oOwner, oProject, oMaintenanceListWindow: the routines' list, told when a routine's connections change); the context menu adds (1296) and deletes (1297) connections, as MenuInit enables them.</summary>
		public TdbMaintenanceOccurrenceListWindow(params Usual[] a) : base(a)
		{
			// With fewer than three constructor arguments this stays null.
			oMaitenanceListWindow = a.Length > 2 ? Usual.ToObject(a[2]) as DBRecordListWindow2 : null;
			// the linked systems and components (their rows resolved by __GetTdbItem)
			AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), new Symbol("Number"), 120);
			AddSimpleColumnCON(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), new Symbol("Name"), 250);
			BuildListView();
			oListView.ContextMenu = new global::ContextMenu(new Array(new Usual[] { 1296, 1297 }), oProject, 6, 2);
		}

		public override DBRecord __GetTdbItem(Vulcan.VO.ListViewItem oLVI)
		{
			DBRecord oDBRet;
			var oObj = GetDBRecord(oLVI);
			if (oObj is TdbMaintenanceConnection)
			{
				var oConn = (TdbMaintenanceConnection)oObj;
				oDBRet = oConn.Item;
			}
			else
			{
				oDBRet = oObj;
			}
			return oDBRet;	
		}

		public override void AddMenuCommand()
		{
			if (Functions.Empty(oMaitenance))
			{
				Library.Functions.DebugOutput((Usual)"ERROR: empty maintenance - not adding");
			}
			else
			{
				if (oMaitenance.IsNew)
				{
					oMaitenance.Save();
				}
				// A routine not yet stored is saved first, so the new connections refer to a saved
				// routine.
				var pickDlg = new TdbChooseSystemAndComponentDialog(this, oProject) { SearchOnlyEditable = true, Caption = "Velg system / komponent å knytte vedlikeholdsrutinen til" };
				pickDlg.Show(3);
				if (pickDlg.Result == 1)
				{
					var aSCs = pickDlg.SelectedItems;
					// aSCs is indexed from zero, so the 1-based counter n reads element n-1; three
					// picks give n = 1..3 and indices 0..2.
					for (uint n = 1; n <= aSCs.ALen(); n++)
					{
						var oConn = new TdbMaintenanceConnection((DBItem)Usual.ToObject(aSCs[(int)n - 1]), oMaitenance, oProject);
						if (oConn.Save())
						{
							// Each new row takes its Editable flag from the picked item, and
							// MenuInit then uses that flag to allow or block deleting the row.
							oConn.Editable = (bool)Functions.IVarGet(Usual.ToObject(aSCs[(int)n - 1]), "Editable");
							this.Add(oConn);
						}
					}
				}
				// This runs whether or not the dialog was confirmed.
				oMaitenance.ReloadUsedFor();
				oMaitenanceListWindow._UpdateItem(oMaitenance, new Symbol("UPDATE"));
			}
		}

		public override void Delete(params Usual[] args)
		{
			if ((oProject.User.TdbRights > 2))
			{
				return;
			}
			// Deleting acts only when exactly one row is selected, and only when that record is
			// editable.
			var aRecords = this.GetSelectedDBRecords();
			if (aRecords.ALen() != 1)
			{
				return;
			}
			var oRecord = (DBRecord)Usual.ToObject(aRecords[0]);
			if (oRecord.Editable)
			{
				base.Delete();
				// After a delete, the routine's used-for value and its row in the routine list are
				// refreshed, as after an add.
				if (!Functions.Empty(oMaitenance))
				{
					oMaitenance.ReloadUsedFor();
					oMaitenanceListWindow._UpdateItem(oMaitenance, new Symbol("UPDATE"));
				}
			}
		}

		public override int GetImageIndex(DBRecord oItem)
		{
			int nRet;
			// Rows that are not connections get image 0; connections use the image the base class
			// gives their linked item.
			if (!Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBMAINTENANCECONNECTION"))
			{
				nRet = 0;
			}
			else
			{
				var oConn = (TdbMaintenanceConnection)oItem;
				nRet = base.GetImageIndex(oConn.Item);
			}
			return nRet;
		}
		
		public override Usual MenuInit(params Usual[] args)
		{
			Usual oMenuInitEvent = (args != null && args.Length > 0) ? args[0] : default(Usual);
			Usual uRet;
			if (!Functions.IsInstanceOfUsual(Functions.IVarGet(Usual.ToObject(oMenuInitEvent), "Menu"), "_MENU"))
			{
				uRet = base.MenuInit(oMenuInitEvent);
			}
			else
			{
				var menu = (_Menu)Usual.ToObject(Functions.IVarGet(Usual.ToObject(oMenuInitEvent), "Menu"));
				var aRecords = this.GetSelectedDBRecords();
				// Delete (1297) is enabled only for a single selected editable connection; add
				// (1296) stays enabled whatever is selected.
				if (aRecords.ALen() == 1 && Functions.IsInstanceOfUsual(aRecords[0], "TDBMAINTENANCECONNECTION"))
				{
					var oConn = (TdbMaintenanceConnection)Usual.ToObject(aRecords[0]);
					if (oConn.Editable)
					{
						menu.EnableItem(1297);
					}
					else
					{
						menu.DisableItem(1297);
					}
				}
				else
				{
					menu.DisableItem(1297);
				}
				menu.EnableItem(1296);
				uRet = base.MenuInit(oMenuInitEvent);
			}
			return uRet;
		}

		public override bool Load(DBItem oItem, bool lSavingFirst)
		{
			bool lRet;
			if (Functions.Empty(oItem))
			{
				Items = new Array();
				this.oMaitenance = null;
				lRet = true;
			}
			else
			{
				// Any non-empty item other than a routine fails without changing the list or
				// oMaitenance.
				if (!Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBMAINTENANCE"))
				{
					Library.Functions.DebugOutput((Usual)"ERROR: not a maintenance object", new __Usual(oItem));
					lRet = false;
				}
				else
				{
					this.oMaitenance = (TdbMaintenance)oItem;
					// The list shows the routine's own Occurrences array rather than the result of
					// a fresh query.
					this.Items = this.oMaitenance.Occurrences;
					lRet =  true;
				}
			}
			return lRet;
		}

	}
}
