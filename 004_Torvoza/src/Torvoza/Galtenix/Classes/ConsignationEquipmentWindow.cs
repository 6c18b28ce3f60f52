/*
 * Lists the consignment records of one order for the article selected in the companion article
 * window, and edits them from a context menu and the keyboard. The constructor builds the columns,
 * the list and a ConsignationMenu, then hands that menu's status map to a
 * ConsignationStatusListManager. From then on the manager handles status menu items, status keys,
 * opening and removal. Each action the manager reports as done ends in UpdateAggregated, which
 * reloads the selected row of the article window. Rows come from GetOccurrenceObjectsFromItem and
 * stay empty until Order is set, which ConsignationOccurrenceSplitWindow.Load does before loading.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Windows.Forms;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Library;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
        
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationEquipmentWindow : PurchaseOccurrenceInRoomWindow
	{
		/// <summary>
		/// Created last in the constructor from the menu's status map. MenuCommand, OnKey,
		/// SetStatus, DoOpenMenuCommand and RemoveFromConsignation all go through it, and each gets
		/// back a boolean that decides whether the article pane is reloaded.
		/// </summary>
		protected ConsignationStatusListManager oStatusManager;
		
		/// <summary>
		/// The order whose records are listed. While it is empty, GetOccurrenceObjectsFromItem
		/// yields no rows.
		/// </summary>
		public __Usual  Order;

		/// <summary>
		/// The consignment of an ordered article per room and individual (columns of SetColumns);
		/// the context menu changes the quantity received (3001), the room placement (1203), prints
		/// labels (3003), removes from the consignment (3002, 1142) and sets a status (the
		/// ConsignationMenu's status items, also Ctrl + digit, through the status manager).
		/// </summary>
		public ConsignationEquipmentWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
			: base(oOwner, oProject, oListType)
		{
			// The column arrays must be filled before BuildListView reads them to create the list.
			this.SetColumns();
			this.BuildListView();
			ConsignationMenu oMenu = new ConsignationMenu(new __Array(new __Usual[] { 3001, 1203, 3003, 3002, 1142 }), new __Usual(this.oProject), 7, 1);
			// AddStatusMenus must run before StatusMenuIdMap is read below, because only it
			// creates the map; otherwise the status manager would receive a null map.
			oMenu.AddStatusMenus();
			this.oListView.ContextMenu = oMenu;
			this.oStatusManager = new ConsignationStatusListManager(new __Usual(this.oProject), new __Usual(this), new __Usual(oMenu.StatusMenuIdMap));
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void ChangeQuantity(params __Usual[] a)
		{
			ConsignationOrderEquipment oCOR = (ConsignationOrderEquipment) this.GetSelectedDBRecord();
			// Acts only on a received record. MenuInit also requires a single selection without an
			// individual before it enables this item, but this method does not check the
			// individual itself.
			if (Functions.Empty(new __Usual(oCOR)) || !oCOR.Received)
			{
				return;
			}
			__Usual[] aDialogParams = new __Usual[9];
			aDialogParams[0] = (__Usual) this;
			aDialogParams[1] = (__Usual) 1;
			aDialogParams[2] = (__Usual) Language.Language.GetLang("LANG_CHANGE_CONSIGNATION_QUANTITY");
			aDialogParams[3] = new __Array(new __Usual[]{Language.Language.GetLang("LANG_QUANTITY_RECEIVED")});
			aDialogParams[4] = new __Array(new __Usual[]{"N"});
			aDialogParams[5] = new __Array(new __Usual[]{oCOR.Quantity});
			aDialogParams[6] = true;
			aDialogParams[7] = __Usual._NIL;
			aDialogParams[8] = new __Array(new __Usual[]{new __Array(new __Usual[]{7, 0})});
			DynamicGUIDialog oDlg = new DynamicGUIDialog(aDialogParams);
			oDlg.Show(3);
			// Only on a Result of 1 is the first entered value taken as the new quantity, saved
			// and the list row redrawn in place; any other result leaves the record untouched.
			if (oDlg.Result == 1)
			{
				oCOR.Quantity = (int) oDlg.Values.__GetElement(0);
				oCOR.Save();
				this._UpdateItem((DBRecord) oCOR, new __Symbol("UPDATE"));
			}
        }

		public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
		{
			__Array aReturn = null;
			// Returns an empty array for anything that is not an OFFEREDARTICLE, or when no order
			// is set, so the list shows no rows; otherwise the article supplies its consignment
			// records for this order.
			if (!Functions.IsInstanceOf((object) oItem, "OFFEREDARTICLE"))
			{
				aReturn = new __Array(new __Usual[0]);
			}
			else
			{
				OfferedArticle oArticle = (OfferedArticle) oItem;
				if (!Functions.Empty((__Usual) this.Order))
				{
					aReturn = oArticle.GetConsignationOrderEquipment((Order) __Usual.ToObject(this.Order));
				}
				else
				{
					aReturn = new __Array(new __Usual[0]);
				}
			}
			return aReturn;
		}
		
		[ClipperCallingConvention(new string[] { "oMCE" })]
		public override __Usual MenuCommand(params __Usual[] a)
		{
			__Usual result;
			__Usual oEvent = (__Usual) ((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
			
			// The base class handles the event first. The status manager then reports whether it
			// acted on the event, and only in that case is the article pane reloaded.
			base.MenuCommand((__Usual) oEvent);
			if (this.oStatusManager.MenuCommand((MenuCommandEvent) ((__Usual) oEvent)))
			{
				this.UpdateAggregated(new __Usual[0]);
			}
			result = __Usual._NIL;
			return result;
		}
		
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuInit(params __Usual[] a)
		{
			__Usual result;
			__Usual oEvent = (__Usual) ((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
            // Does nothing unless the event carries a _MENU in its Menu property.
            if (Functions.Empty((__Usual) oEvent) || !Functions.IsInstanceOfUsual(Functions.IVarGet(__Usual.ToObject(oEvent),"Menu"), "_MENU"))
			{
				result = __Usual._NIL;
			}
			else
			{
				_Menu oMenu = (_Menu) ((__Usual) Functions.IVarGet(__Usual.ToObject(oEvent),"Menu"));
				ConsignationOrderEquipment oCOR = null;
				// Item states depend on the selection count and the user's ConsignationRights.
				// Example: with two records selected and rights 1, items 3002 and 3003 end
				// enabled, while 1203 is enabled here and disabled again below, so room placement
				// needs exactly one selection.
				uint uLen = Functions.ALen(this.GetSelectedDBRecords());
				if (uLen != 0u)
				{
					if (this.oProject.User.ConsignationRights == 1)
					{
						oMenu.EnableItem(new __Usual[]{3002});
						oMenu.EnableItem(new __Usual[]{1203});
					}
					else
					{
						oMenu.DisableItem(new __Usual[]{3002});
						oMenu.DisableItem(new __Usual[]{1203});
					}
					oMenu.EnableItem(new __Usual[]{3003});
				}
				else
				{
					oMenu.DisableItem(new __Usual[]{3002});
					oMenu.DisableItem(new __Usual[]{3003});
					oMenu.DisableItem(new __Usual[]{1203});
				}
				if (uLen == 1u)
				{
                    oCOR = (ConsignationOrderEquipment) this.GetSelectedDBRecord();
                    // Quantity can be changed only for a received record that has no individual;
                    // 1142 needs just a single selection.
                    bool bTest = oCOR.Received && Functions.Empty(new __Usual(oCOR.Individ));
					if (bTest)
					{
						oMenu.EnableItem(new __Usual[]{3001});
					}
					else
					{
						oMenu.DisableItem(new __Usual[]{3001});
					}
					oMenu.EnableItem(new __Usual[]{1142});
				}
				else
				{
					oMenu.DisableItem(new __Usual[]{3001});
					oMenu.DisableItem(new __Usual[]{1142});
					oMenu.DisableItem(new __Usual[]{1203});
				}
				result = __Usual._NIL;
			}
			return result;
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void RemoveFromConsignation(params __Usual[] a)
		{
            // The status manager does the removal; the article pane is reloaded only when it
            // reports a change.
            if (this.oStatusManager.RemoveFromConsignation())
			{
				this.UpdateAggregated(new __Usual[0]);
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void ChangeRoomPlacement(params __Usual[] a)
		{
			ConsignationOrderEquipment oCOR = null;
			RoomChooseDialog oRCD = null;
			Room oRoom = null;
			string cSQL = "";
			string cTable = "";
			oCOR = (ConsignationOrderEquipment) this.GetSelectedDBRecord();
            if (Functions.Empty(new __Usual(oCOR)))
				return;
			// A record with an individual asks for confirmation first, and declining ends the
			// method here.
			if (!Functions.Empty(new __Usual(oCOR.Individ)) && !global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_WARNING"), Language.Language.GetLang("LANG_PLACEMENT_INDIVIDUAL"), this))
                return;
			global::Library.Functions.DebugOutput();
			oRCD = new RoomChooseDialog((Vulcan.VO.Window) this.oParent, this.oProject, false);
			oRCD.Caption = Language.Language.GetLang("LANG_CHOOSE_ROOM_FOR_NEW_PLACEMENT");
			this.Pointer = new Pointer(6);
			oRCD.Show(3);
			this.Pointer = new Pointer(5);
			// Nothing changes unless a room was chosen with Result 1 and the move was confirmed.
			if (oRCD.Result == 1)
			{
				oRoom = (Room) oRCD.ChoosenItem;
				if (!Functions.Empty(new __Usual(oRoom)))
				{
                    if (global::Library.Functions.YesNoBox("", Language.Language.GetLang("LANG_CONFIRM_MOVE_ROOM_OCCURRENCE") + oRoom.RoomFunctionNumber + "\r\n" + "\r\n" + Language.Language.GetLang("LANG_CONFIRM_CONTINUE"), this))
					{
						// The placement is written directly to the occurrence table that matches
						// the order kind, with room and occurrence ids bound as parameters. The
						// whole list is then refreshed rather than one row.
						if (Functions.IsInstanceOf(oCOR.Order, "ADDITIONORDER"))
						{
							cTable = "addition_order_occurrence";
						}
						else
						{
							cTable = "order_occurrence";
						}
						cSQL = "UPDATE " + cTable + " SET room_id=? WHERE occurrence_id=?";
                        new SQLQuery(this.oProject.Connection, cSQL, new __Array(new __Usual[]{oRoom.ID, (__Usual) oCOR.OccurrenceId}), false).Close();
						this.Refresh();
					}
				}
			}
			this.Pointer = new Pointer(6);
        }
		
		public virtual void DoOpenMenuCommand()
		{
			if (this.oStatusManager.Open(false))
			{
				this.UpdateAggregated(new __Usual[0]);
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public override void Delete(params __Usual[] a)
		{
			// Deleting from this list removes the record from the consignment instead.
			this.RemoveFromConsignation();
		}
		
		public override void DoOpen(DBRecord oItem)
		{
			// Ignores the record it is given and goes through the status manager like the menu
			// command.
			this.DoOpenMenuCommand();
		}
		
		[ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
		public virtual void OnKey(params __Usual[] a)
		{
			__Usual oControl = (__Usual) ((a != null && a.Length > 0) ? a[0] : __Usual._NIL);
			__Usual wKeyCode = (__Usual) ((a != null && a.Length > 1) ? a[1] : __Usual._NIL);
			
            // The key code goes to the status manager; the ConsignationMenu labels status items
            // with Ctrl plus their number.
            if (this.oStatusManager.OnKey((__Usual)wKeyCode))
			{
				this.UpdateAggregated(new __Usual[0]);
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void PrintLabel(params __Usual[] a)
		{
			__Array aRecords = this.GetSelectedDBRecords();
			int uLen = checked((int) Functions.ALen((__Usual) aRecords));
			// Labels are printed by the project's ConsignationManager for all selected records,
			// with this window passed along. An empty selection sends nothing.
			if (uLen != 0)
			{
				Functions.__InternalSend(new __Usual(this.oProject.ConsignationManager),"printLabels", aRecords, new __Usual(this));
			}
		}
		
		[ClipperCallingConvention(new string[] { })]
		public virtual void SetColumns(params __Usual[] a)
		{
			// The four arrays are parallel, with 15 entries each, and must stay in step. The first
			// four entries are {2, #ROOM, property} triples read from the room; the rest name
			// record properties directly.
			this.aListViewColumFields = new __Array(new __Usual[]{new __Array(new __Usual[]{2, new __Symbol("ROOM"), "RoomFunctionNumber"}), new __Array(new __Usual[]{2, new __Symbol("ROOM"), "ArcitectNumber"}), new __Array(new __Usual[]{2, new __Symbol("ROOM"), "UserRoomNumber"}), new __Array(new __Usual[]{2, new __Symbol("ROOM"), "Name"}), "AlternativID", "SerialNo", "IndividNo", "BarCode", "OrderedQuantity", "Quantity", "Status", "Comment", "FollowUpText", "FollowupBy", "FollowupDeadline"});
			this.aListViewColumNames = new __Array(new __Usual[]{Language.Language.GetLang("LANG_ROOM_FUNC_NO") + ":", Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":", Language.Language.GetLang("LANG_USERROOMNO") + ":", Language.Language.GetLang("LANG_NAME") + ":", Language.Language.GetLang("LANG_ALT_ID") + ":", Language.Language.GetLang("LANG_SERIAL_NO") + ":", Language.Language.GetLang("LANG_INDIVID_NO") + ":", Language.Language.GetLang("LANG_BARCODE") + ":", Language.Language.GetLang("LANG_ORDERED_QUANTITY"), Language.Language.GetLang("LANG_QUANTITY_RECEIVED"), Language.Language.GetLang("LANG_STATUS"), Language.Language.GetLang("LANG_COMMENT"), Language.Language.GetLang("LANG_FOLLOWUP"), Language.Language.GetLang("LANG_RESPONSIBILITY"), Language.Language.GetLang("LANG_DEADLINE")});
			this.aListViewColumWidth = new __Array(new __Usual[]{10, 8, 8, 15, 10, 7, 7, 7, 7, 7, 10, 10, 7, 7, 8});
			// "I" marks the ordered and received quantity columns.
			this.aListViewColumType = new __Array(new __Usual[]{"", "", "", "", "", "", "", "", "I", "I", "", "", "", "", ""});
		}
		
		[ClipperCallingConvention(new string[] { })]
		public override void UpdateAggregated(params __Usual[] a)
		{
			// Without an article window this does nothing. Otherwise the selected article row is
			// reloaded and focus is taken back to this list.
			if (!Functions.Empty((__Usual) this.oArticleWin))
			{
                this.oArticleWin.ReloadSelectedItem();
				this.SetFocus();
			}
        }
		
		public virtual void SetStatus(string cStatus)
		{
			// Same path as the menu and keyboard: the article pane is reloaded only if the manager
			// applied the status.
			if (this.oStatusManager.SetStatus(cStatus))
			{
				this.UpdateAggregated(new __Usual[0]);
			}
		}
		
	}
	
}
