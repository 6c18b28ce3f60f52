/*
 * Edits the standard surface treatment that room treatments are compared against, through a
 * standard field-data manager fixed at construction. Load sets editability from the user's
 * treatment rights: 3 or more means read-only with the remove and add buttons and two menu items
 * off. Save wraps the base save in a progress dialog and reloads the room after a successful save.
 */
#region Using
using Vulcan;
using Vulcan.VO;
#endregion
#region Defines
#endregion
[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class StandardRoomSurfaceFlatWindow : SurfaceTreatmentFlatWindow{
	public StandardRoomSurfaceFlatWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, oProject){
		oFieldDataManager = new Torvoza.Galtenix.Classes.StdRoomSurfaceTreatmentFieldDataManager(oProject);
	}
	public override bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst){
		bool RetVal;
		oRoom = (Torvoza.Galtenix.Classes.AbstractRoom)oItem;
		// Same threshold as "rights > 2" in the room flat window. It is set before base.Load
		// because the base draws buttons from these properties.
		if (oProject.User.RoomSurfaceTreatmentRights >= 3){
			oProperties.lDrawRemoveButton = false;
			oProperties.lDrawSubAddDynamicFieldButton = false;
		} else{
			oProperties.lDrawRemoveButton = true;
			oProperties.lDrawSubAddDynamicFieldButton = true;
		}
		if (!base.Load(oItem, lSavingFirst)){
			RetVal = false;
		} else {
			// A null room fails the load even when the base load succeeded.
			if (oRoom == null){
				RetVal = false;
			}
			else {
				this.Caption = (Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT") + " - " + oRoom.RoomFunctionNumber);
				base.UpdateInfo((Torvoza.Galtenix.Classes.AbstractRoom)oRoom);
				if (oProject.User.RoomSurfaceTreatmentRights >= 3){
					this.SetReadOnly(true);
					oOwnerMenu.DisableItem(1172);
					oOwnerMenu.DisableItem(1295);
				} else {
					this.SetReadOnly(false);
					oOwnerMenu.EnableItem(1172);
					oOwnerMenu.EnableItem(1295);
				}
				RetVal = true;
			}
		}
		return RetVal;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override bool Save(params __Usual[] o){
		ProgressBarDialog dlg;
		dlg = new ProgressBarDialog(new __Usual(this), 300, 100);
		dlg.AppendProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_WAIT_WHILE_UPDATETIN_STD_RST"));
		dlg.Pointer = new Pointer(5);
		// The dialog is shown before the base save starts and is ended on both the failure and the
		// success path.
		dlg.Show(3);
		VulcanVOGUIClasses.Functions.ApplicationExec(1);
		if (!base.Save()){
			dlg.EndDialog(0);
			return false;
		}
		// Refreshes the last-change data, then reloads without saving first so the form shows the
		// stored state.
		oRoom.GetLastChangedRoomSurfaceTreatment();
		this.Load(oRoom, false);
		dlg.EndDialog(0);
		return true;
	}
}
