#region Using
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
#endregion
#region Defines
#endregion
[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
public class RoomSurfaceTreatmentWindow : SurfaceTreatmentWindow{
	public override bool CheckListItemDesc(ListItemDesc oLID){
		bool RetVal;
		// Only list items of kind 4 are included.
		RetVal = oLID.IncludeItem(4);
		return RetVal;
	}
	public override Torvoza.Galtenix.Classes.AbstractRoom CreateDbItemFromId(int nId){
		Torvoza.Galtenix.Classes.AbstractRoom xRetVal;
		xRetVal = new Torvoza.Galtenix.Classes.Room(nId, oProject);
		return xRetVal;
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void DeleteRoomSurfaceTreatment(params __Usual[] o){
		if (oRoomManager.DeleteRoomSurfaceTreatment(oRoom)){
			this.EndWindow();
		}
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oDE" })]
	public override __Usual DateTimeSelectionChanged(params __Usual[] o){
		RoomSurfaceFlatWindow flatWindow;
		__Usual oDE = default(__Usual);
		if (o != null && o.Length > 0){
			oDE = o[0];
		}
		flatWindow = (RoomSurfaceFlatWindow)oFlatWindow;
		// The date is set only for this one reload and reset to an empty date afterwards, so later
		// loads show the live data again.
		base.DateTimeSelectionChanged(oDE);
		flatWindow.dDate = (Vulcan.__VODate)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oDE), "SelectedDate");
		this.Load(oRoom, true);
		flatWindow.dDate = new Vulcan.__VODate(0);
		return Vulcan.__Usual._NIL;
	}
	public override void PrintReport(){
		JrxmlReportManager reportManager;
		reportManager = (JrxmlReportManager)oProject.ReportManager;
		reportManager.RunReport(38, "&room-number=" + oRoom.RoomFunctionNumber);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override void EnableAccelerators(params __Usual[] o){
		this.Accelerator = new _Accelerator(15);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
	public override bool Save(params __Usual[] o){
		oFlatWindow.Save();
		// Refreshes the last-changed data before the info panel and the reload read it.
		Room.GetLastChangedRoomSurfaceTreatment();
		oFlatWindow.UpdateInfo((Torvoza.Galtenix.Classes.AbstractRoom)oRoom);
		return oFlatWindow.Load(oRoom, false);
	}
	[Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oME" })]
	public override __Usual MenuInit(params __Usual[] o){
		__Usual oME = default(__Usual);
		if (o != null && o.Length > 0){
			oME = o[0];
		}
		// Only the room menu gets the log submenu and item 1041 enabled; the base handler is not
		// called here.
		if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu")), "ROOMMENU")){
			_Menu xMenu;
			xMenu = (_Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oME), "Menu"));
			xMenu.EnableItem(1041);
			xMenu.EnableSubMenu(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"), true);
		}
		return Vulcan.__Usual._NIL;
	}
}
