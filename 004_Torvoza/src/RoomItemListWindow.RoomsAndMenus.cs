/*
 * Part of the room list window: it turns the list's selection into IFC spaces, side-pane updates
 * and menu or toolbar states, builds and runs the SQL that loads the rooms, and adds new rooms.
 * _BuildQuery returns the SQL text and appends its positional parameters to the caller's array;
 * _GetRoomsFromQuery runs such a query into Room objects and refills aExtraColData row by row.
 * CurrentRoomCoreChanged updates the IFC assignment, the room view window and the tab window after
 * the selection changes. _SwitchRoomCoreTab opens or closes pane 2 and keeps lShowRoomCore in step
 * with it; AddRoom and CurrentRoomCoreChanged rely on that flag.
 */
using System;
using ixlaVik;
using System.Windows;

using System.Net.Mail;

using System.IO;

using System.Security.Cryptography;

using System.Reflection;


using System.Drawing;


using Microsoft.Win32;

using System.Linq; 

using Torvoza.Galtenix.Language;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;

using Vulcan;
using Vulcan.VO;

using Vulcan.Internal;

using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using __Symbol=Vulcan.__Symbol;
using __Codeblock=Vulcan.Codeblock;
using __Usual=Vulcan.__Usual;
using __Array=Vulcan.__Array;
using VOLogical=System.Boolean;
using VONumeric=System.Int32;


using Torvoza.Galtenix.ProjectLibrary.IFC;


using System.Data.Odbc;

using Torvoza.Galtenix.Library;

using System.Windows.Automation;

using System.Windows.Automation.Peers;

using System.Windows.Interop;

using System.ServiceModel;

using System.ServiceModel.Channels;

using System.ServiceModel.Description;

using System.Windows.Forms;


public partial class RoomItemListWindow : RoomListAndTabWindow {
	
	
/// <summary>
/// Collects IFC spaces from the selected records. A Room adds its IfcSpace when that is not empty,
/// but only when lOnlyModelObjects is false. An IfcSpace record is added as it is. For example, a
/// selection of a room with space S1 plus an IfcSpace S2 gives [S1, S2] for false and only [S2] for
/// true, because a Room then falls to the IFCSPACE test and fails it.
/// </summary>
public virtual Vulcan.__Array GetSelectedIfcSpaces(bool lOnlyModelObjects) {
	Vulcan.__Array return_value;
	Vulcan.__Array aSelectedRooms;
	Vulcan.__Array aIfcs = new __Array(new __Usual[]{});
	Torvoza.Galtenix.Classes.Room oRoom;
	uint upCount;
	
	
	aSelectedRooms=this.GetSelectedDBRecords();
	
	
	// The counter is 1-based, so each access subtracts 1 for the 0-based array.
	for (upCount=1;upCount <= ALen( aSelectedRooms); upCount++) {
		
		if (__Usual.ToLogic( (IsInstanceOfUsual((aSelectedRooms)[(int)upCount-1], "ROOM")) &&  !lOnlyModelObjects)) {
			
			oRoom=(Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aSelectedRooms[(int)upCount-1]);
			
			if (__Usual.ToLogic( !VulcanRTFuncs.Functions.Empty((oRoom).IfcSpace))) {
				
				(aIfcs).Add((oRoom).IfcSpace);
			}
		}
		else if (__Usual.ToLogic( IsInstanceOfUsual((aSelectedRooms)[(int)upCount-1], "IFCSPACE"))) {
			
			(aIfcs).Add((aSelectedRooms)[(int)upCount-1]);
		}
	}
	 return_value = aIfcs;
	return return_value;
}	


/// <summary>
/// When the IFC view is shown, spaces are read and assigned to the selected rooms before the room
/// view is told about the change, so it receives the current spaces. The tab window is reloaded
/// only while the room core pane is shown.
/// </summary>
[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
public virtual void CurrentRoomCoreChanged(params __Usual[] _p_aArgs) {
	if (__Usual.ToLogic(ShowIfcDataView)) {
		
		// A new reader is built for the current project on each call.
		Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader oReader=new Torvoza.Galtenix.ProjectLibrary.IFC.IfcRoomReader(new __Usual[]{new __Usual(oProject)});	
		
		(oReader).ReadAndAssignSpacesToRooms( GetSelectedRooms(), false);

		
		
		// With no room view window open, the IFC step stops after the spaces are assigned.
		if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oRoomViewWindow))) {
		
			(oRoomViewWindow).SelectedObjectsChanged( GetSelectedRooms(), GetSelectedIfcSpaces(false), this, System.Drawing.Color.Empty );
		}
	}

	UpdateSelectedItems();

	if (this.lShowRoomCore) {
		(oTabWindow).Load( new __Usual(GetSelectedRoom()), true );
	}
	
	return;
}



/// <summary>
/// Acts only if the user answers Yes. It then opens the quantity window for a StandardRoom built
/// from the standard room that the selected room's equipment list of this type refers to. No parent
/// list window is passed.
/// </summary>
public virtual void OpenStdRoomArticleQuantityWindow(Torvoza.Galtenix.Classes.EquipmentListType oListType) {
	Torvoza.Galtenix.Classes.Room oRoom=this.GetSelectedRoom();
	System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_OPEN_STANDARD_ARTICLE_OCCURRENCE_WINDOW"), string.Empty, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
	if (result == System.Windows.MessageBoxResult.Yes) 
		oManager.OpenRoomArticleQuantityWindow(new Torvoza.Galtenix.Classes.StandardRoom(((Torvoza.Galtenix.Classes.Room)oRoom).EquipmentStandardRoomFor(oListType), oProject), (ListWindowCommon)null, oListType, false);
	return;
}


/// <summary>
/// Only enables items and never disables them, so any item not listed keeps the state it had before
/// the call. For example, DD enables 1039, 1035 and 1037, and a value that matches none of the
/// types enables 1035, 1036 and 1037.
/// </summary>
public virtual void EnableRFPMenuSection(_Menu oMenu, int nRFPType) {
	
	if (nRFPType == (int)RoomRFPType.RFP) {
		(oMenu).EnableItem( 1039);
	} else if (nRFPType == (int)RoomRFPType.DD) {
		(oMenu).EnableItem( 1039);
		(oMenu).EnableItem( 1035);
		(oMenu).EnableItem( 1037);
	} else if (nRFPType == (int)RoomRFPType.FINAL) {
		(oMenu).EnableItem( 1039);
		(oMenu).EnableItem( 1035);
		(oMenu).EnableItem( 1036);
	} else if (nRFPType == (int)RoomRFPType.BUILT) {
		(oMenu).EnableItem( 1039);
		(oMenu).EnableItem( 1035);
	} else {
		(oMenu).EnableItem( 1035);
		(oMenu).EnableItem( 1036);
		(oMenu).EnableItem( 1037);
	}
}


/// <summary>
/// Passes the value to the base class and to the tab window if one exists, then presses or releases
/// toolbar button 1370 so that it matches the value.
/// </summary>
public override bool ShowIfcData {
	set {
		base.ShowIfcData = value;
		if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oTabWindow))) {
		
			(oTabWindow).ShowIfcData(value);
		}
		if (value) {
			__InternalSend(this.ToolBar, "PressItem", new __Usual[]{1370});

		} else {
			__InternalSend(this.ToolBar, "UnPressItem", new __Usual[]{1370});
		}
	}
}


/// <summary>
/// Finds the item whose first two fields equal the first two fields of the query's current row. It
/// returns the 1-based position of the first match, or 0 when there is none. For example, a match
/// on the third entry of aItems returns 3.
/// </summary>
public override int GetItemIndexByQueryResult(SQLQuery oQuery) {
	int return_value;
	__Array aQueryRes=oQuery.GetAllFields( false);
	uint upIndex=0;
	for (uint upCount=1; upCount <= ALen( aItems); upCount++) {
		__Array aItem=(__Array)aItems[(int)upCount-1];
		if (__Usual.ToLogic(aItem[0] == aQueryRes[0]) && __Usual.ToLogic(aItem[1] == aQueryRes[1])) {
			upIndex=upCount;
			break;
		}
	}
	 return_value = (int)upIndex;
	return return_value;
}



/// <summary>
/// The ? placeholders are positional, so parameters are appended to aParams in text order: FROM
/// parameters, then WHERE parameters, then the advanced-search WHERE parameters. The row source is
/// chosen in this order: advanced search across the project, then an explicit room id list, then a
/// zone, then a level.
/// </summary>
public override string _BuildQuery(Torvoza.Galtenix.Classes.LevelItem oLevel, Vulcan.__Array aOnlyRooms, Torvoza.Galtenix.Classes.SearchViewWindowResult oAdvancedSearchRes, Vulcan.__Array aParams) {
	string return_value;
	__Array aWhereParams = null;
	Torvoza.Galtenix.Classes.QueryPartsResult oQueryPartsResult;
	
	string cQuery="";
	string cFrom="";
	string cWhere="";
	
	bool lIsAdvanced;
	Vulcan.__Array aQueryParams=new __Array(new __Usual[]{});
	
	aWhereParams=new __Array(new __Usual[]{});
	
	
	// oQueryPartsResult can be empty. Every later use of it is guarded by an Empty test.
	oQueryPartsResult=_BuildQueryParts( (Torvoza.Galtenix.Classes.QueryPartsResult)oAdvancedSearchRes);
	
	
	
	lIsAdvanced=__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oAdvancedSearchRes));
	
	//	The Select Part of the Query (returns columns)
	
	cQuery="SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists ";
	
	cQuery=cQuery+(__Usual.ToLogic((VulcanRTFuncs.Functions.Empty(	oQueryPartsResult))) ? "" : (string)(oQueryPartsResult).SelectPart);
	
	if (__Usual.ToLogic(lIsAdvanced)) {
		//	We have to add the level_item table to the Query shelves, because of the join to advanced search
		
		cFrom=" FROM room_function_structure f, room r ";
		cWhere=" WHERE f.project_id = ? AND r.level=f.id ";
		
		(aWhereParams).Add(oProject.Number);
		
	} else if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	aOnlyRooms))) {
		//	We want a spesific list defined in aOnlyRooms
		
		cFrom=" FROM room r ";
		// One placeholder per room. For example, 3 rooms give "IN (? ,?,?)" with three parameters.
		// An empty list never reaches this branch.
		cWhere=" WHERE r.id IN (? "+Replicate(",?",ALen( aOnlyRooms)-1)+")";
		
		for (uint upCount=1; upCount <= ALen( aOnlyRooms); upCount++) {
			(aWhereParams).Add(aOnlyRooms[(int)upCount-1]);
		}
	} else {
		
		if (__Usual.ToLogic(IsInstanceOf(oLevel, "ZONE"))) {
			
			var oZone=(Torvoza.Galtenix.Classes.Zone)oLevel;
			(aQueryParams).Add((oZone.ZoneType).Name);
			(aQueryParams).Add((oZone).Name);
			(aQueryParams).Add(oProject.Number);
			
			// The three parameters must match the order of the function's arguments. WHERE TRUE
			// gives the later " AND" filters a valid start.
			cFrom=" FROM room r JOIN rooms_in_zone(?,?,?) ON (r.id=rooms_in_zone)";
			cWhere=" WHERE TRUE ";
		} else {
			
			//	Normal level
			cFrom=" FROM get_room_below_level(?) rid(rid int4), room r ";
			// The level ID is the only parameter of this source.
			cWhere=" WHERE rid.rid = r.id ";
			(aQueryParams).Add((oLevel).ID);
		}
	}
	
	//	We have to add the Level_item table to the FROM part
	//	because oAdvancedSeachResult may have queried a from value not part of the select
	//	for example if we query for attribute values or equipment numbers
	if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oQueryPartsResult))) {
		
		// The extra FROM parameters go into aQueryParams, so they stay ahead of the WHERE
		// parameters, just as the FROM text comes before the WHERE text.
		cFrom=cFrom+(oQueryPartsResult).FromPart;
		Library.Functions.AAppend( aQueryParams, (oQueryPartsResult).FromParams);
	}
	
	if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oAdvancedSearchRes))) {
		// The advanced search's FROM part is skipped when cFrom already contains it. This avoids a
		// second copy of the join and of its parameters.
		if (__Usual.ToLogic(!cFrom.Contains(((Torvoza.Galtenix.Classes.QueryPartsResult)(oAdvancedSearchRes)).FromPart))) {
			cFrom=cFrom+((Torvoza.Galtenix.Classes.QueryPartsResult)(oAdvancedSearchRes)).FromPart;
			Library.Functions.AAppend( aQueryParams, ((Torvoza.Galtenix.Classes.QueryPartsResult)(oAdvancedSearchRes)).FromParams);
		}
	}
	
	//	We have to add the Level_item table to the FROM part
	//	because oAdvancedSeachResult may have queried a from value not part of the select
	if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oQueryPartsResult))) {
		
		// Left-join parts come after the plain FROM parts, and the advanced search's left part is
		// again added only if it is not already present.
		cFrom=cFrom+(oQueryPartsResult).LeftFromPart;
		Library.Functions.AAppend( aQueryParams, (oQueryPartsResult).LeftFromParams);
	}
	
	if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oAdvancedSearchRes))) {
		if (__Usual.ToLogic(!cFrom.Contains(((Torvoza.Galtenix.Classes.QueryPartsResult)(oAdvancedSearchRes)).LeftFromPart))) {
			cFrom=cFrom+((Torvoza.Galtenix.Classes.QueryPartsResult)(oAdvancedSearchRes)).LeftFromPart;
			Library.Functions.AAppend( aQueryParams, ((Torvoza.Galtenix.Classes.QueryPartsResult)(oAdvancedSearchRes)).LeftFromParams);
		}
	}
	
	// Each branch's WHERE text already starts with a condition, so this " AND" always follows one.
	if (__Usual.ToLogic(!lShowDeletedRooms)) {
		cWhere=cWhere+" AND deleted=FALSE ";
	}
	
	cQuery=cQuery+cFrom+cWhere;
	
	//	Build params for query
	Library.Functions.AAppend( aParams, aQueryParams);
	Library.Functions.AAppend( aParams, aWhereParams);
	
	// The advanced WHERE part is appended after the deleted filter, so its parameters go last.
	// Both branches end with the same ordering by room_func_no.
	if (__Usual.ToLogic(lIsAdvanced)) {
		
		cQuery=cQuery+" AND ";
		cQuery=cQuery+(oAdvancedSearchRes).WherePart;
		
		Library.Functions.AAppend( aParams, (oAdvancedSearchRes).WhereParams);
		
		cQuery=cQuery+" ORDER BY r.room_func_no ";
	} else {
		
		cQuery=cQuery+" ORDER BY r.room_func_no ";
	}
	
	 return_value = cQuery;
	return return_value;
}


/// <summary>
/// The room core is refreshed only when the manager reports that the derived equipment was created.
/// </summary>
public virtual void CreateDerivedEquipment(Torvoza.Galtenix.Classes.EquipmentListType oListType) {
	if (__Usual.ToLogic(oManager.CreateDerivedEquipment( GetSelectedRooms(), oListType))) {
		
		this.CurrentRoomCoreChanged();
	}
}


/// <summary>
/// Follows the same pattern as the RFP section and only enables items. For example, SD enables
/// 1171, 1167 and 1169, and a value that matches none of the types enables 1170, 1167, 1168 and
/// 1169.
/// </summary>
public virtual void EnableFinishesMenuSelection(_Menu oMenu, int nFinishesType) {
	
	if (nFinishesType == (int)RoomFinishesType.FINISHES) {
		(oMenu).EnableItem( 1171);
	} else if (nFinishesType == (int)RoomFinishesType.SD) {
		(oMenu).EnableItem( 1171);
		(oMenu).EnableItem( 1167);
		(oMenu).EnableItem( 1169);
	} else if (nFinishesType == (int)RoomFinishesType.DD) {
		(oMenu).EnableItem( 1171);
		(oMenu).EnableItem( 1167);
		(oMenu).EnableItem( 1168);
	} else if (nFinishesType == (int)RoomFinishesType.FINAL) {
		(oMenu).EnableItem( 1171);
		(oMenu).EnableItem( 1167);
	} else {
		(oMenu).EnableItem( 1170);
		(oMenu).EnableItem( 1167);
		(oMenu).EnableItem( 1168);
		(oMenu).EnableItem( 1169);
	}
}
	

[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
public virtual void _EnableDisableToolbarItems(params __Usual[] _p_aArgs) {
	// Item 1059 is enabled under the same condition that lets AddRoom act: a room level with no
	// children, or a zone.
	if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	this.ToolBar))) {
		
		if (__Usual.ToLogic((IsInstanceOfUsual(new __Usual(oCurrentLevel), "ROOMLEVEL") && ALen(oCurrentLevel.Children) == 0) || IsInstanceOf(oCurrentLevel, "ZONE"))) {
			__InternalSend( this.ToolBar, "EnableItem", new __Usual[]{1059});
			
		} else {
			__InternalSend( this.ToolBar, "DisableItem", new __Usual[]{1059});
		}
	}
	
	return;
}



public virtual void _EnableDragDrop(bool l) {
	// When the user's RoomRights value is not 1 or no room view window is open, nothing is called
	// and the list view keeps its drag-drop state.
	if (__Usual.ToLogic((oProject.User.RoomRights == 1) && (!VulcanRTFuncs.Functions.Empty(	oRoomViewWindow)))) {
		
		(oListView).EnableDragDrop( l);
	}
	
	return;
}


	
	
/// <summary>
/// Acts only on a room level with no children or on a zone, and does nothing for any other level.
/// After the new room is created it is added to the list, and the refreshed list selects it.
/// </summary>
[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
public virtual unsafe void AddRoom(params __Usual[] _p_aArgs) {
	
	if (__Usual.ToLogic(IsInstanceOfUsual(new __Usual(oCurrentLevel), "ROOMLEVEL") && ALen(oCurrentLevel.Children) == 0)) {
		
		Torvoza.Galtenix.Classes.Room oNewRoom;
		
		//	HKEY_CURRENT_USER
		FabRegistry fo = new FabRegistry(@"Software\\galteNix\\", (void*)new IntPtr(0x80000001L));
			

		// A missing registry value reads as 0, so the confirmation is shown until the value is set
		// to a non-zero number.
		if (fo.GetInt("", "SkipAddRoomVerification", 0) == 0) {

			TaskDialogInterop.TaskDialogOptions CommunicationWarningOptions = new TaskDialogInterop.TaskDialogOptions();

             CommunicationWarningOptions.MainInstruction = Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_ADD_ROOM");
             CommunicationWarningOptions.Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_ROOM");
             CommunicationWarningOptions.VerificationText = Torvoza.Galtenix.Language.Language.GetLang("LANG_DO_NOT_SHOW_MESSAGE");
		     CommunicationWarningOptions.CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.YesNo;
			CommunicationWarningOptions.MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Information;
			CommunicationWarningOptions.OwnerHandle=(IntPtr)this.Handle();

			TaskDialogInterop.TaskDialogResult tdr = TaskDialogInterop.TaskDialog.Show(CommunicationWarningOptions);

			// The flag is stored before the answer is checked. Choosing No with the box ticked
			// still suppresses every later prompt.
			if (__Usual.ToLogic(tdr.VerificationChecked == true)) {
				fo.WriteInt("", "SkipAddRoomVerification", 1);
			}

			if (__Usual.ToLogic(tdr.Result == TaskDialogInterop.TaskDialogSimpleResult.No)) {
				return;
			}
		}
		
		oNewRoom=Torvoza.Galtenix.Classes.Room.Create((Torvoza.Galtenix.Classes.RoomLevel)oCurrentLevel);
		
		if (__Usual.ToLogic(!VulcanRTFuncs.Functions.Empty(	oNewRoom))) {
			
			// Switches to the DETAIL tab when the pane is hidden, or when it is open on another
			// tab. An open pane already on DETAIL is left alone.
			if (__Usual.ToLogic(( !this.lShowRoomCore) || __Usual.ToLogic((!VulcanRTFuncs.Functions.Empty(	oTabWindow)) ? (oTabWindow.SelectedTab != (__Symbol)("DETAIL")) : false))) {
				
				this._SwitchRoomCoreTab((__Symbol)("DETAIL"), new __Array(new __Usual[]{new __Usual(oNewRoom)}));	
			}
			
			// The room is added and the list refreshed before the search below, so the new row
			// exists when it is looked for.
			this.Add((DBRecord)oNewRoom);
			
			RefreshListView();
			
			this.DeselectAll();
			
			var aAllItems = (__Array)((ListView).GetAllItems());
			int nCount=__Usual.ToInt32(ALen( aAllItems));
			
			// After DeselectAll, every row whose room function number text equals the new room's
			// is selected, using the 1-based index that SelectItem takes.
			for (int nAt = 1 ; nAt <= nCount ; nAt ++ ) {
				var oItem = (Vulcan.VO.ListViewItem)__Usual.ToObject(aAllItems[nAt - 1]);
				if (__Usual.ToLogic(oItem.GetText((__Symbol)("ROOMFUNCTIONNUMBER")) == (oNewRoom).RoomFunctionNumber)) {
					this.ListView.SelectItem(nAt);
				}
			}
		}
		
	} else if (__Usual.ToLogic(IsInstanceOfUsual(new __Usual(oCurrentLevel), "ZONE"))) {
		
		// A null rooms array is passed on the zone path.
		AddRoomToZone((__Array)null,(Torvoza.Galtenix.Classes.Zone)oCurrentLevel);
	}
	
	return;
}


/// <summary>
/// Returns null when the query text is empty or the query fails. aExtraColData is reset only after
/// a successful query, so on failure it keeps its old rows. On success, entry n of aExtraColData
/// belongs to entry n of the returned rooms.
/// </summary>
public virtual Vulcan.__Array _GetRoomsFromQuery(string cQuery, Vulcan.__Array aParams) {
	Vulcan.__Array return_value;
	Vulcan.__Array aTmp=new __Array(new __Usual[]{});
	SQLQuery oQuery;
	
	
	if (__Usual.ToLogic(VulcanRTFuncs.Functions.Empty(	cQuery))) {
		 return_value = null;
		return return_value;
	}
	
	oQuery=new SQLQuery(oProject.Connection, cQuery, aParams, false);
	
	if (__Usual.ToLogic((oQuery).Success==false)) {
		(oQuery).Close();
		 return_value = null;
		return return_value;
	}
	
	
	aExtraColData=new __Array(new __Usual[]{});
	
	while (__Usual.ToLogic(!((oQuery).EOF))) {
		Torvoza.Galtenix.Classes.Room oItem=new Torvoza.Galtenix.Classes.Room(__Usual.ToInt32(((oQuery).FieldGetByName("id"))), oProject, oQuery, true);
		
		(aTmp).Add(oItem);
		
		//	Get the extra columns for the row as an array and put them into aExtraColData
		Vulcan.__Array aExtraInfo=this._FillExtraDataForRow( oQuery);
		
		(aExtraColData).Add(aExtraInfo);
		(oQuery).Skip(1);
	}
	
	(oQuery).Close();
	 return_value = aTmp;
	return return_value;
}


/// <summary>
/// True connects and false disconnects. The manager here is a local variable built on the project's
/// existing connection, not the window's oManager field.
/// </summary>
private void ConnectAndShowIfcData(bool lConnect) {

	var oManager = Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(oProject);

	if (lConnect) {
		// Only connects when the project has no EDM connection yet; on an existing one the room module shows the IFC data at once.
		if (__Usual.ToLogic(VulcanRTFuncs.Functions.Empty(oProject.EDM))) {
			// Pointer 5 is shown during the reconnect. Pointer 6 is set afterwards, both on
			// success and in the handled catch.
			this.oPointer=new Vulcan.VO.Pointer(5);

			var lConnected = false;
			
			try {
				lConnected = oManager.Reconnect();
				this.oPointer=new Vulcan.VO.Pointer(6);
			} catch (System.ApplicationException e) {
				this.oPointer=new Vulcan.VO.Pointer(6);

				// The exception types are compared exactly, so subclasses of these two types and
				// any other ApplicationException are rethrown. A false result or a handled EDM
				// exception leads to the IFC login in the shell window.
				if (e.GetType() == typeof(Torvoza.Galtenix.Library.EdmException) || e.GetType() == typeof(Torvoza.Galtenix.ProjectLibrary.EdmManagerException)) {
					lConnected=false;
				} else {
					throw e;
				}
			}
			
			if (__Usual.ToLogic((lConnected==false))) {
				( (ProjectWindow) oProject.ShellWindow).IfcLogin();
			}
		} else if (oRoomViewWindow != null) {
			oRoomViewWindow.NotifyIfcConnect();
		}
	} else {
		oManager.Disconnect();
	}
}



/// <summary>
/// Works as a toggle. If the pane is shown and the requested tab is already selected, the pane is
/// closed. Otherwise the pane is shown on that tab. Window updates are locked at the start and
/// unlocked with null at the end, so the pane changes do not redraw one by one.
/// </summary>
public virtual unsafe void _SwitchRoomCoreTab(__Symbol symNameToSelect, __Array aRooms) {
	
	VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());

	bool lDoConnect;

	if (__Usual.ToLogic(lShowRoomCore)) {
		lDoConnect=symNameToSelect != oTabWindow.SelectedTab;

		//	was checked		
		__InternalSend( oListView.ContextMenu, "CheckItem", new __Usual[]{1041});
	} else {
		lDoConnect=true;

		//	was unchecked
		__InternalSend( oListView.ContextMenu, "UnCheckItem", new __Usual[]{1041});
	}
	
	if (__Usual.ToLogic(lDoConnect)) {
		
		if (__Usual.ToLogic(VulcanRTFuncs.Functions.Empty(oTabWindow))) {
			
			// The tab window is created once, on first use, and becomes the client of pane 2.
			oTabWindow=new RoomTabWindow(this, new __Usual(oProject), this, lShowIfcDataView);
			this.SetPaneClient(new __Usual[]{oTabWindow, 2});
		}
		
		(this).ShowPane(new __Usual[]{2})  ;
		
		oTabWindow.SetView(false);
		oTabWindow.SelectTab(symNameToSelect);
		
		// The number of rooms chooses the load call: several rooms use LoadMultiple, one room uses
		// Load, and none loads NIL.
		if (__Usual.ToLogic(ALen( aRooms) > 1)) {
			(oTabWindow).LoadMultiple( aRooms);
		} else if (__Usual.ToLogic(ALen( aRooms) == 1)) {
			(oTabWindow).Load( aRooms[0], false);
		} else {
			(oTabWindow).Load(__Usual._NIL, true);
		}
		
		(oTabWindow).Show();
		(oListView).SetFocus();
	} else {
		(oTabWindow).QueryClose();
		(this).HidePane(new __Usual[]{2});
	}
	
	// Stores whether the pane is now shown. CurrentRoomCoreChanged and AddRoom read this flag.
	lShowRoomCore=lDoConnect;
	VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);	
	return;
}



[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
public virtual void AddRoomToZoneFromMenu(params __Usual[] _p_aArgs) {
	
	// The menu passes no rooms and no zone.
	AddRoomToZone((__Array)null, (Torvoza.Galtenix.Classes.Zone)null);
	
	return; 
}

}
