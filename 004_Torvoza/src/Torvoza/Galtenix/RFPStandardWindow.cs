/*
 * Provides the editing window for the requirements (RFP) of a standard room, built on the room tab
 * window. The constructor first creates the menu and then the toolbar, because the toolbar is
 * attached through that menu. It then sets a standard-room field data manager and draws the tab
 * dialog, which adds an equipment tab when allowed and creates a hidden yellow note window. Load
 * is the shared refresh step: the copy commands and Save call it with a forced reload after
 * changing the room, and it sets the caption, the info panel, the read-only state and the note's
 * visibility. Saving the note notifies the owner when the note window reports a change.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Reporting;

namespace Torvoza.Galtenix
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RFPStandardWindow : global::RoomDynamicTabWindow
	{
		// Methods
		[ClipperCallingConvention(new string[] { })]
		public virtual void CopyRFPFrom(params __Usual[] a)
		{
			Boolean lNoRoom;
			// With no room loaded there is nothing to copy into, so the command returns without
			// doing anything.
			if (VulcanRTFuncs.Functions.Empty(oRoom))
			{
				lNoRoom = true;
			}
			else
			{
				lNoRoom = false;
			}
			if (lNoRoom)
			{
				return;
			}
			// After the manager copies the data, the room's last RFP change is re-read and the
			// window reloads with lForceReload true and lSavingFirst false, so the tabs show the
			// copied values.
			oRoomManager.CopyRFPFromStd(oRoom);
			oRoom.GetLastChangedRFP();
			Load(oRoom, false, true);
			return;
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void CopyRFPFromUnique(params __Usual[] a)
		{
			Boolean lNoRoom;
			if (VulcanRTFuncs.Functions.Empty(oRoom))
			{
				lNoRoom = true;
			}
			else
			{
				lNoRoom = false;
			}
			if (lNoRoom)
			{
				return;
			}
			// This follows the same steps as CopyRFPFrom, but the room manager's unique-copy
			// routine fills the room.
			oRoomManager.CopyRFPFromUnique(oRoom);
			oRoom.GetLastChangedRFP();
			Load(oRoom, false, true);
			return;
		}
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual MenuCommand(params __Usual[] a)
		{
			__Usual uResult;
			__Usual oEvent = __Usual._NIL;
			if ( a != null && a.Length > 0 )
			{
				oEvent = a[0];
			}
			// Only menu items with an id above 2048 are checked for an equipment list type in
			// their hyper label's cargo. For those items, the article quantity window opens for
			// that list and the current room.
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") > 2048)
			{
				HyperLabelWithCargo oLabel;
				oLabel = (HyperLabelWithCargo)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
				Boolean lIsListType;
				// An empty label counts as not a list type, so Cargo is never read from a missing
				// label.
				if (VulcanRTFuncs.Functions.Empty(oLabel))
				{
					lIsListType = false;
				}
				else
				{
					lIsListType = VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oLabel.Cargo), "EQUIPMENTLISTTYPE");
				}
				if (lIsListType)
				{
					EquipmentListType oListType;
					RoomManager oManager;
					oListType = (EquipmentListType)__Usual.ToObject(new __Usual(oLabel.Cargo));
					// The room manager comes from the project here, not from the window's
					// oRoomManager field.
					oManager = (RoomManager)oProject.RoomManager;
					oManager.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
				}
			}
			// The event reaches the base class in every case, including after the quantity window
			// was opened.
			uResult = base.MenuCommand(oEvent);
			return uResult;
		}
		public RFPStandardWindow(Window oOwner, Project oProject, Int32 nReportType, Boolean lShowEquipmentButton) : 
				base(oOwner, oProject, true, true)
		{
			// The menu must exist before DrawToolbar, which stores the toolbar in this.Menu and
			// reads it back.
			this.Menu = new ProgramMenu(new __Usual[]{new __Usual(oProject), 2});
			DrawToolbar(oProject, (_Menu)__Usual.ToObject(this.Menu), nReportType, lShowEquipmentButton);
			oFieldDataManager = new StdRFPFieldDataManager(oProject);
			DrawDynamicTabDialog();
			// lEdited is cleared last, so building the toolbar and tabs does not leave the window
			// marked as changed.
			lEdited = false;
			return;
		}
		public virtual void CopyPartOfRFPFrom()
		{
			Boolean lNoRoom;
			if (VulcanRTFuncs.Functions.Empty(oRoom))
			{
				lNoRoom = true;
			}
			else
			{
				lNoRoom = false;
			}
			if (lNoRoom)
			{
				return;
			}
			// The cast assumes the loaded room is a StandardRoom, which is what CreateDbItemFromId
			// builds for this window.
			oRoomManager.CopyPartOfRFPFromStdRoom((StandardRoom)oRoom);
			oRoom.GetLastChangedRFP();
			Load(oRoom, false, true);
			return;
		}
		[ClipperCallingConvention(new string[] { })]
		public override void DrawDynamicTabDialog(params __Usual[] a)
		{
			Boolean lShowEquipment;
			// The equipment tab needs both EquipmentRights below 4 and the "show-equipment-in-rfp"
			// preference. At rights 4 or higher it never appears, whatever the preference. It is
			// appended before the base class draws its own tabs.
			if (oProject.User.EquipmentRights < 4)
			{
				lShowEquipment = oProject.AppData.GetPreferenceValueAsLogic("show-equipment-in-rfp");
			}
			else
			{
				lShowEquipment = false;
			}
			if (lShowEquipment)
			{
				oTabDialog.AppendTab(new StandardRoomEquipmentInRFPListWindow(new __Usual[3]{this.oTabDialog, new __Usual(this.oProject), false}), 
					Language.Language.GetLang("LANG_EQUIPMENT"));
			}
			base.DrawDynamicTabDialog();
			// The note window sits 5 pixels from the left and 70 above the canvas bottom, 10
			// narrower than the canvas and 60 high. For a 600×400 canvas that gives a 590×60 box
			// at (5, 330).
			oNoteWindow = new RoomYellowNoteWindow(new __Usual[]
				{
					this.oTabDialog,
					new Vulcan.VO.Point(new __Usual[]{5, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Height") - 70}),
					new Vulcan.VO.Dimension(new __Usual[]{VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Width") - 10, 60}) 
				});
			oNoteWindow.OwnerAlignment = 1152U;
			// The window starts hidden; Load decides later whether the note is shown.
			oNoteWindow.Hide();
			lEdited = false;
			return;
		}
		public override DBItem CreateDbItemFromId(Int32 nId)
		{
			DBItem oItem;
			// Every id becomes a StandardRoom, which the casts elsewhere in this window rely on.
			oItem = new StandardRoom(nId, oProject);
			return oItem;
		}
		private void DrawToolbar(Project oProject, _Menu oMenu, Int32 nReportType, Boolean lShowEquipmentButton)
		{
			_ToolbarWithIcons oToolbar;
			Int32 nCopyButton;
			Int32 nViewButton;
			ContextMenu oContextMenu;
			oToolbar = new _ToolbarWithIcons(new __Usual[]{new __Usual(oProject), 2});
			VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(this.Menu), "Toolbar", oToolbar);
			this.ToolBar = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Menu), "Toolbar");
			oToolbar.AppendItemAID(0x0444, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
			oToolbar.AppendItemAID(0x0443, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
			oToolbar.AppendSeperator();
			oToolbar.AppendItemAID(0x041D, new Resource_IDT_DISC_BLUE(), oMenu);
			// The returned button index is kept so the copy drop-down menu can be attached to it
			// further down.
			nCopyButton = oToolbar.AppendItemParams(new __Symbol("NA"), 
				Language.Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), 2, 2, 0, oMenu);
			oToolbar.AppendSeperator();
			oToolbar.AppendItemAID(0x0442, new Resource_IDT_PRINTER(), null);
			nViewButton = oToolbar.AppendItemParams(new __Symbol("NA"), 
				Language.Language.GetLang("LANG_VIEW_OPTIONS"), "", new Resource_IDT_ROW(), 3, 2, 0, oMenu);
			oToolbar.AppendItemAID(0x0410, new Resource_IDT_LOG(), oMenu);
			oToolbar.AppendItemAID(0x0465, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);
			oContextMenu = new ContextMenu(new __Usual[]{new __Array(new __Usual[0]), new __Usual(oProject), 2, 2});
			oContextMenu.AddAIDAndRegister(0x046B, oMenu);
			// The symbol matches this class's CopyPartOfRFPFrom, so choosing the item runs that
			// method.
			oContextMenu.AddItemAndRegister(Language.Language.GetLang("LANG_COPY_PART_OF_RFP_FROM"), new __Symbol("COPYPARTOFRFPFROM"), 
				2, true, oMenu);
			oContextMenu.AddSeperator();
			oContextMenu.AddAIDAndRegister(0x04BB, oMenu);
			oToolbar.EnableButtonDropDown(nCopyButton, oContextMenu, true);
			System.Collections.Generic.List<JrxmlReportInfo> aReports;
			String cReportName;
			aReports = new System.Collections.Generic.List<JrxmlReportInfo>();
			cReportName = Language.Language.GetLang("LANG_RFP_REPORT0");
			// Three print entries are always built: the full report with pictures, the report with
			// only used fields, and "more options", which opens the options dialog. A fourth
			// entry, only used fields with equipment, is inserted third when nReportType is 5.
			// Custom RDS template reports are passed separately.
			aReports.Add(new JrxmlReportInfo(nReportType, cReportName, "&pictures=true"));
			cReportName = Language.Language.GetLang("LANG_RFP") + ", " + Language.Language.GetLang("LANG_ONLY_USED_FIELDS");
			aReports.Add(new JrxmlReportInfo(nReportType, cReportName, "&rds-not-all-data=TRUE"));
			if (nReportType == 5)
			{
				cReportName = Language.Language.GetLang("LANG_RFP") + ", " + Language.Language.GetLang("LANG_ONLY_USED_FIELDS") + ", " + 
				Language.Language.GetLang("LANG_WITH_EQUIPMENT");
				aReports.Add(new JrxmlReportInfo(nReportType, cReportName, "&rds-not-all-data=TRUE&occurrences=TRUE"));
			}
			cReportName = Language.Language.GetLang("LANG_RFP") + " - " + Language.Language.GetLang("LANG_MORE_OPTIONS");
			JrxmlReportInfo oMoreOptionsReport;
			oMoreOptionsReport = new JrxmlReportInfo(nReportType, cReportName);
			oMoreOptionsReport.ShowOptionsDialog = true;
			aReports.Add(oMoreOptionsReport);
			Boolean lShowEquipment;
			// The equipment button appears only when the caller asks for it and the project has at
			// least one equipment list type.
			if (this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
			{
				lShowEquipment = lShowEquipmentButton;
			}
			else
			{
				lShowEquipment = false;
			}
			if (lShowEquipment)
			{
				Int32 nEquipmentButton;
				nEquipmentButton = oToolbar.AppendItemParams(new __Symbol("EQUIPMENTINROOMBUTTON"), Language.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), 
				"", new Resource_IDT_CUBES_YELLOW(), 2, 2, 0, oMenu);
				RoomEquipmentMenu oEquipmentMenu;
				oEquipmentMenu = new RoomEquipmentMenu(new __Usual[]{new __Usual(oProject), 2});
				oEquipmentMenu.Rebuild(this, oMenu);
				oContextMenu = new ContextMenu(new __Usual[]{oEquipmentMenu, new __Usual(oProject), 2, 3});
				oToolbar.EnableButtonDropDown(nEquipmentButton, oContextMenu, true);
			}
			// The print drop-down is bound to the same id as the printer button added above.
			oToolbar.EnablePrintDropDown(0x0442, oMenu, (System.Collections.Generic.IList<JrxmlReportInfo>)aReports, 
			JrxmlReportInfo.GetCustomRDSTemplateReports(this.oProject), true);
			oContextMenu = new ContextMenu(new __Usual[]{new RfpViewFilterMenu(new __Usual[]{new __Usual(oProject), 2}), new __Usual(oProject), 2, 3});
			oToolbar.EnableButtonDropDown(nViewButton, oContextMenu, true);
			this._DrawNextPrevMenus(2);
			return;
		}
		[ClipperCallingConvention(new string[] { "l" })]
		public override __Usual EndWindow(params __Usual[] a)
		{
			__Usual uResult;
			__Usual uParam = __Usual._NIL;
			if ( a != null && a.Length > 0 )
			{
				uParam = a[0];
			}
			// The owner is told through ENDWINDOWPARENT only if it has that method, and this
			// happens before the base class closes the window.
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "ENDWINDOWPARENT"))
			{
				VulcanRTFuncs.Functions.Send(new __Usual[]{this.Owner, new __Symbol("ENDWINDOWPARENT")});
			}
			uResult = base.EndWindow(uParam);
			return uResult;
		}
		public override Boolean Load(DBItem oItem, Boolean lSavingFirst, Boolean lForceReload)
		{
			Boolean lResult;
			// oRoom is replaced before the base load, so it already points to the new item even
			// when the base load fails and false is returned.
			oRoom = (AbstractRoom)oItem;
			if (!base.Load(oItem, lSavingFirst, lForceReload))
			{
				lResult = false;
			}
			else
			{
				// The caption has the form "<LANG_STANDARD_ROOM text> 1.02 - Office" for room
				// function number 1.02 named Office.
				this.Caption = Language.Language.GetLang("LANG_STANDARD_ROOM") + " " + oRoom.RoomFunctionNumber + " - " + 
				oRoom.Name;
				UpdateInfo((StandardRoom)oRoom);
				// Pending note edits are saved before the note window is loaded with this room's
				// note.
				SaveNote();
				oNoteWindow.Load(oRoom, false);
				// Room rights above 2 make the window read-only and hide the save button; rights
				// of 0 to 2 allow editing.
				if (this.Project.User.RoomRights > 2)
				{
					SetReadOnly(true);
					oTabDialog.HideSaveButton();
				}
				else
				{
					SetReadOnly(false);
					oTabDialog.ShowSaveButton();
				}
				Boolean lNoteEmpty;
				Boolean lNoteVisible;
				lNoteEmpty = VulcanRTFuncs.Functions.Empty(oRoom.Note);
				lNoteVisible = (Boolean)oNoteWindow.IsVisible();
				// OpenYellowNote is called only when the note's content and the window's
				// visibility disagree: a non-empty note in a hidden window, or an empty note in a
				// visible one. When they agree, nothing changes.
				if ((!lNoteEmpty && !lNoteVisible) || (lNoteEmpty && lNoteVisible))
				{
					OpenYellowNote();
				}
				lEdited = false;
				lResult = true;
			}
			return lResult;
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void SaveNote(params __Usual[] a)
		{
			// The owner hears of a change only when the note window's Save returns true.
			// NOTECHANGED is preferred, NOTIFY with CURRENTROOMCORECHANGED is the fallback, and an
			// owner with neither method gets no notice.
			if ((Boolean)oNoteWindow.Save())
			{
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTECHANGED"))
				{
					VulcanRTFuncs.Functions.Send(new __Usual[]{this.Owner, new __Symbol("NOTECHANGED")});
				}
				else if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
				{
					VulcanRTFuncs.Functions.Send(new __Usual[]{this.Owner, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED")});
				}
			}
			return;
		}
		[ClipperCallingConvention(new string[] { })]
		public override Boolean Save(params __Usual[] a)
		{
			Boolean lResult;
			String cOtherUser = "";
			Boolean lConfirmed = true;
			Boolean lChangedByOther = false;
			// The note is saved even when the window is read-only, before false is returned.
			SaveNote();
			if (lIsReadOnly)
			{
				lResult = false;
			}
			else
			{
				// A non-empty user name means another user changed the room. Their changes are
				// saved only if the user confirms, and in both cases the window is reloaded with a
				// forced reload.
				cOtherUser = oRoom.TabWindowUpdatedByOtherUser();
				if (!VulcanRTFuncs.Functions.Empty(cOtherUser))
				{
					lConfirmed = global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), 
					Language.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + cOtherUser + " " + Language.Language.GetLang(
					"LANG_DATA_CHANGED_OTHER_USER_DESC_2"), this);
					lChangedByOther = true;
				}
				if (lChangedByOther)
				{
					if (lConfirmed)
					{
						base.Save();
					}
					Load(oRoom, false, true);
				}
				else
				{
					base.Save();
				}
				// This runs after every save path, so Save returns true even when the user
				// declined to overwrite.
				oRoom.GetLastChangedRFP();
				oInfoWindow.UpdateInfo(oRoom);
				lResult = true;
			}
			return lResult;
		}
		[ClipperCallingConvention(new string[] { })]
		public virtual void ShowRFPLogWindow(params __Usual[] a)
		{
			oRoomManager.ShowRFPLog(oRoom);
			return;
		}
		public virtual void UpdateInfo(StandardRoom oRoom)
		{
			oInfoWindow.Created = oRoom.Created;
			oInfoWindow.CreatedBy = oRoom.CreatedBy;
			oInfoWindow.ChangedBy = oRoom.RFPChangedBy;
			oInfoWindow.Changed = oRoom.RFPChanged;
			// Room function number 1.02 with name Office gives "1.02 - Office". The parameter
			// shadows the oRoom field.
			oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.Name;
			return;
		}
	}
}
