/*
 * Synchronises rooms, room levels, standard rooms, zones, function programs, RFP specs and
 * equipment from the project database into the connected EDM/IFC model, and can read space data
 * back from the model into the rooms. The entry points are IfcSyncProject, IfcSyncLevels and
 * IfcSyncRooms. Each one resolves a set of room levels and hands it to _DoIfcSync. _DoIfcSync asks
 * the user which parts to sync, updates project, levels, function program and standard rooms, then
 * calls _IfcSyncRooms once per level or once for an explicit room list. Most steps build an SQL
 * query with positional parameters and pass it to _UpdateModelUsingQueryFunction along with a
 * model query name. The shared fields oExportedStandardRooms and oExportedArticles keep each
 * standard room or article from being exported more than once per run.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOFuncs = VulcanRTFuncs.Functions;
using Array = Vulcan.__Array;


using Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ProjectLibrary.IFC  
{
	public class IFCRoomWriter : IFCWriter
	{
		/// <summary>
		/// Keys are standard room ids already written to the model in the current sync. _DoIfcSync
		/// resets it before syncing rooms, and _IfcSyncRooms creates it and exports all standard
		/// rooms when it is still empty.
		/// </summary>
		protected HashMap oExportedStandardRooms;
		/// <summary>
		/// Keys are article ids already exported, mapped to their Article objects. It is recreated
		/// at the start of each RFP/equipment pass in _IfcSyncRooms, so it only spans one level or
		/// room batch.
		/// </summary>
		protected HashMap oExportedArticles;
		/// <summary>
		/// Its negation is passed as the first extra argument to the structure and space model
		/// queries, so the default false sends true.
		/// </summary>
		protected bool lSpaceInsteadOfZones = false;
		protected bool lUpdatePlannedArea = false;
		/// <summary>
		/// Its value is not read by any method shown here.
		/// </summary>
		protected bool lGuidInName = true;

		public IFCRoomWriter(Project oProject) : base(oProject)
		{
		}

		/// <summary>
		/// Runs a full interactive sync. It returns false on the first failed step and true when
		/// the user cancels or everything succeeds. aOnlyRooms, when not empty, takes precedence
		/// over the per-level loop. lWholeProject widens the structure update to all levels and
		/// enables planned-area updates.
		/// </summary>
		public virtual bool _DoIfcSync(Array aRoomLevels, Array aOnlyRooms, bool lWholeProject)
		{
			GUIElementLogical oUDSyncCoreElement = null;
			GUIElementLogical oUDSyncFpElement = null;
			GUIElementLogical oUDSyncRFPElement = null;
			GUIElementLogical oUDSyncEquipmentElement = null;
			GUIElementLogical oUDReadElement = null;
			GUIElementLogical oUDSyncSpacesElement = null;
			GUIElementLogical oUDCobieElement = null;
			bool lUpdateCore;
			bool lCreateNewSpaces;
			bool lRfp;
			bool lEquipment;
			bool lReadFromModelToDb;
			bool lFp;
			bool lCobie;
			int nToDo;
			int i;
			bool lWritableEDM;
			bool lRoomRights;

			// Option defaults are read from this registry key and the user's choices are written
			// back to it, so the dialog reopens with the last used settings.
			FabRegistry oRegistry = new FabRegistry(@"Software\galteNix\IFC\");
			// Nothing can be synced without an EDM session and query object, so the method stops
			// here before any dialog is shown.
			if (VulcanRTFuncs.Functions.Empty(oProject.EDM) || VulcanRTFuncs.Functions.Empty(oProject.EDM.Query))
			{
				new ErrorBox(__Usual._NIL, "Not connected to EDM").Show();
				return false;
			}

			// Model-writing options only appear for a writable model, and reading back into the
			// database only appears for users whose RoomRights is exactly 1.
			lWritableEDM = !oProject.EDM.ReadOnly;
			lRoomRights = oProject.User.RoomRights == 1;

			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();

			if (lWritableEDM)
			{
				oDrawer.Add(Language.Language.GetLang("LANG_ROOMCORE"), oUDSyncCoreElement = new GUIElementLogical());
				oUDSyncCoreElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-update-core", 1));
			}

			if (lRoomRights)
			{
				oDrawer.Add(Language.Language.GetLang("LANG_IFC_UPDATE_ROOM_FROM_MODEL"), oUDReadElement = new GUIElementLogical());
				oUDReadElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-read-from-model", 1));
			}

			if (lWritableEDM)
			{
				oDrawer.Add(Language.Language.GetLang("LANG_FUNCTION_PROGRAM"), oUDSyncFpElement = new GUIElementLogical());
				oUDSyncFpElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-update-fp", 0));
				oDrawer.Add(Language.Language.GetLang("LANG_RFP"), oUDSyncRFPElement = new GUIElementLogical());
				oUDSyncRFPElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-update-rfp", 0));
				oDrawer.Add(new GUIElementFixedText(""));
				oDrawer.Add(new GUIElementFixedText(Language.Language.GetLang("LANG_GENERATE_MODEL"), __Usual._NIL, __Usual._NIL, true));

				// The option to create new spaces is only offered when the connection reports it
				// can change model geometry. If it is hidden, lCreateNewSpaces stays false.
				if (oConnection.CanModifyGeometryInModel)
				{
					oDrawer.Add(Language.Language.GetLang("LANG_IFC_CREATE_NEW_SPACES_IN_MODEL"), oUDSyncSpacesElement = new GUIElementLogical());
					oUDSyncSpacesElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-create-spaces", 1));
				}

				oDrawer.Add("Cobie compliant (no spamsets, def structure)", oUDCobieElement = new GUIElementLogical());
				oUDCobieElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-cobie", 0));

				// Equipment sync is only offered for EquipmentRights values below 4. Otherwise its
				// control stays null and lEquipment stays false.
				if (oProject.User.EquipmentRights < 4)
				{
					oDrawer.Add(Language.Language.GetLang("LANG_EQUIPMENT"), oUDSyncEquipmentElement = new GUIElementLogical());
					oUDSyncEquipmentElement.DefaultVal = Convert.ToBoolean(oRegistry.GetInt("", "room-sync-update-equipment", 0));
				}
			}

			var oLocalOptionDialog = new DynamicGUIDialog(__Usual._NIL, 1, Language.Language.GetLang("LANG_IFC_SYNC"), new __Usual(oDrawer));
			oLocalOptionDialog.Icon = new Icon(new Resource_IDT_IFC());
			oLocalOptionDialog.Show(3);
			// A cancelled dialog is not treated as a failure, so callers get true and nothing is
			// changed.
			if (oLocalOptionDialog.Result == 0)
			{
				return true;
			}



			// Every flag starts false, so options whose controls were not shown count as off.
			lFp = false;

			lCobie = false;
			lCreateNewSpaces = false;
			lEquipment = false;
			lReadFromModelToDb = false;
			lRfp = false;
			lUpdateCore = false;


			// Controls are only read when they were created. oUDReadElement and the writable-EDM
			// controls are null when their permission was missing.
			if (lRoomRights) lReadFromModelToDb = Convert.ToBoolean(oUDReadElement.Value);

			if (lWritableEDM)
			{
				lUpdateCore = Convert.ToBoolean(oUDSyncCoreElement.Value);
				lFp = Convert.ToBoolean(oUDSyncFpElement.Value);
				if (!VulcanRTFuncs.Functions.Empty((object)oUDCobieElement))
				{
					lCobie = Convert.ToBoolean(oUDCobieElement.Value);
				}
				if (!VulcanRTFuncs.Functions.Empty((object)oUDSyncSpacesElement))
				{
					lCreateNewSpaces = Convert.ToBoolean(oUDSyncSpacesElement.Value);
				}
				lRfp = Convert.ToBoolean(oUDSyncRFPElement.Value);
				if (!VulcanRTFuncs.Functions.Empty((object)oUDSyncEquipmentElement))
				{
					lEquipment = Convert.ToBoolean(oUDSyncEquipmentElement.Value);
				}
			}

			// The core, read, fp, rfp, equipment and cobie keys are written even when their
			// controls were hidden, which stores false. The create-spaces key is only written when
			// its control existed, so its saved default survives sessions where geometry cannot be
			// changed.
			oRegistry.WriteInt("", "room-sync-update-core", Convert.ToInt32(lUpdateCore));
			if (!VulcanRTFuncs.Functions.Empty((object)oUDSyncSpacesElement))
			{
				oRegistry.WriteInt("", "room-sync-create-spaces", Convert.ToInt32(lCreateNewSpaces));
			}
			
			oRegistry.WriteInt("", "room-sync-read-from-model", Convert.ToInt32(lReadFromModelToDb));
			oRegistry.WriteInt("", "room-sync-update-fp", Convert.ToInt32(lFp));
			oRegistry.WriteInt("", "room-sync-update-rfp", Convert.ToInt32(lRfp));
			oRegistry.WriteInt("", "room-sync-update-equipment", Convert.ToInt32(lEquipment));
			oRegistry.WriteInt("", "room-sync-cobie", Convert.ToInt32(lCobie));
			

			// Estimate number of updates
			nToDo = 1;//Update project
			if (lCreateNewSpaces || lUpdateCore)
				nToDo++; //Sync spaces against galteNix
			if (lRfp || lEquipment)
				nToDo++;//Sync RFP or equipment
			if (lReadFromModelToDb)
				nToDo++; //Sync room from BIM to galteNix
			// Only the per-level loop repeats the room steps. A room list is synced in a single
			// _IfcSyncRooms call, so the count is not multiplied.
			if (VulcanRTFuncs.Functions.Empty((object)aOnlyRooms))
				nToDo *= (int)VulcanRTFuncs.Functions.ALen(aRoomLevels);
			nToDo += 3; //Update room levels, room zones, std rooms

			if (lFp)
				nToDo += (int)VulcanRTFuncs.Functions.ALen(aRoomLevels) + 1;

			ProgressBarDialog oProgress = new ProgressBarDialog(null);
			oProgress.Icon = new Icon(new Resource_IDT_HOUR_GLASS(), __Usual._NIL, 16, 16);

			oProgress.Show(3);
			oProgress.Range = new Range(0, nToDo);
			oProgress.UnitSize = 1.0f;

			
			if (lWritableEDM)
			{
				// The Cobie session options stay on the connection for the room sync below and are
				// cleared after all rooms succeed.
				if (lCobie) 
				{
					oConnection.AddSessionOption("exclude-spamsets", "true");
					oConnection.AddSessionOption("default-spatial-structure", "true", false);
				}

				// Planned area is only updated for a whole-project sync, and the field keeps that
				// choice after the method returns.
				lUpdatePlannedArea = lWholeProject;

				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_PROJECT"));
				if (!_UpdateProject(lUpdatePlannedArea))
				{
					oProgress.EndDialog(0);
					return false;
				}

				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_ROOM_LEVELS"));
				
				// Passing null to _UpdateRoomFuncStructure exports every level of the project
				// rather than only the selected ones.
				if(lWholeProject)
				{
					if (!_UpdateRoomFuncStructure(null))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}
				else
				{
					if (!_UpdateRoomFuncStructure(aRoomLevels))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}

				if (lFp) 
				{
					// _UpdateFunctionProgram advances the progress bar itself, once for the
					// project and once per level, which matches the ALen+1 added to nToDo.
					if (!_UpdateFunctionProgram(aRoomLevels, oProgress)) 
					{
						oProgress.EndDialog(0);
						return false;
					}
				}

				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_STANDARD_ROOMS"));
				// Standard rooms are exported before any room, so spaces whose RFP points to a
				// standard room can be linked to an existing space type.
				if (!_IfcSyncStandardRooms(null))
				{
					oProgress.EndDialog(0);
					return false;
				}
			}

			// A fresh map means each run exports a standard room's RFP again the first time a room
			// references it.
			oExportedStandardRooms = new HashMap();

			if (!VulcanRTFuncs.Functions.Empty((object)aOnlyRooms))
			{
				if (!_IfcSyncRooms(aOnlyRooms, null, oProgress, lUpdateCore,
					lCreateNewSpaces, lRfp, lEquipment, lReadFromModelToDb, lCobie))
				{
					oProgress.EndDialog(0);
					return false;
				}
			}
			else
			{
				// The level array is 1-based in Vulcan terms, so element i is read at index i-1.
				for (i = 1; i <= (int)VulcanRTFuncs.Functions.ALen((object)aRoomLevels); ++i)
				{
					if (!_IfcSyncRooms(null, (RoomLevel)__Usual.ToObject(aRoomLevels.__GetElement(i - 1)),
						oProgress, lUpdateCore,
						lCreateNewSpaces, lRfp, lEquipment, lReadFromModelToDb, lCobie))
					{
						oProgress.EndDialog(0);
						return false;
					}
				}
			}

			// Session options added for Cobie mode are removed once the room sync has finished
			// without error.
			oConnection.ClearSessionOptions();

			oProgress.EndDialog(1);

			// Only these two options write geometry or equipment into the model, so only then is
			// an open viewer told to reload it.
			if (lCreateNewSpaces || lEquipment) //if updated model
			{ //synchronize with viewer if open
				EDMConnectionManager viewerConnection = EDMConnectionManager.CreateWithExistingConnection(oProject, oConnection);
				viewerConnection.UpdateViewerModel();
			}


			return true;
		}

		/// <summary>
		/// Syncs an explicit list of Room objects. It derives the levels the rooms belong to, loads
		/// those levels and their descendants, sorts the rooms by function number, and runs
		/// _DoIfcSync in room-list mode. An empty input returns false without showing the dialog.
		/// </summary>
		public virtual bool IfcSyncRooms(Array aRooms)
		{
			Array aLevels;
			Array aLevelsSel;
			uint i, iLength;
			Room oRoom;
			string cExtraWhere = "";

			// find room levels
			aLevels = new Array();
			iLength = (uint)VulcanRTFuncs.Functions.ALen((object)aRooms);
			if (iLength == 0U)
			{
				return false;
			}

			for (i = 1U; i <= iLength; ++i)
			{
				// Elements that are not ROOM instances are logged and skipped, so a mixed array
				// still syncs its rooms.
				if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(aRooms.__GetElement((int)i - 1), "ROOM"))
				{
					global::Library.Functions.DebugOutput("ERROR - got on object which is not room - not syncing");
					continue;
				}

				oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
				// AScanBinExact is a binary search and needs a sorted array, so the array is
				// re-sorted after every add. This keeps the distinct level ids sorted as they are
				// collected.
				if (VulcanRTFuncs.Functions.AScanBinExact(aLevels, oRoom.Level) == 0U)
				{
					VulcanRTFuncs.Functions.AAdd(aLevels, oRoom.Level);
					VulcanRTFuncs.Functions.ASort(aLevels);
				}

			}

			// find levels
			iLength = (uint)VulcanRTFuncs.Functions.ALen((object)aLevels);
			if (iLength == 0U)
			{
				global::Library.Functions.DebugOutput("ERROR - no levels to get");
				return false;
			}
			else
			{
				// One placeholder per distinct level is built. Example with levels 5 and 9: "AND
				// (room_level_is_child_or_self(f.id, ?)  OR room_level_is_child_or_self(f.id, ?))"
				// with parameters 5, 9 after the project number.
				cExtraWhere = "AND (room_level_is_child_or_self(f.id, ?) " + VulcanRTFuncs.Functions.Replicate(" OR room_level_is_child_or_self(f.id, ?)", iLength - 1U) + ")";
			}

			aLevelsSel = _GetRoomLevels(cExtraWhere, aLevels);

			// RoomFunctionNumberOrder sorts the caller's array in place, ascending by function
			// number.
			VulcanRTFuncs.Functions.ASort(aRooms, null, null, new RoomFunctionNumberOrder());

			return _DoIfcSync(aLevelsSel, aRooms, false);
		}

		/// <summary>
		/// Syncs whole levels. The null room list makes _DoIfcSync loop over every given level.
		/// </summary>
		public virtual bool IfcSyncLevels(Array aRoomLevels)
		{
			return _DoIfcSync(aRoomLevels, null, false);
		}

		/// <summary>
		/// Builds one SELECT per zone type and joins them with UNION ALL to produce room-to-zone
		/// rows, then sends them to the model. A zone mapped directly to the room takes precedence
		/// over one inherited from its standard room through COALESCE. If there are no zone types,
		/// it returns true without touching the model.
		/// </summary>
		public virtual bool _IfcSyncRoomZones(string cLimitRoomsWhere, Array aParams)
		{
			string cQuery = "";
			SQLQuery oStdRoomQuery;
			bool lFirst;
			string cErrorText;
			string cName;
			string cRFPType;
			string cClassificationUrl;


			oStdRoomQuery = new SQLQuery(oProject.Connection, "SELECT * from zone_type ORDER BY name");
			if (!oStdRoomQuery.Success)
			{
				oStdRoomQuery.Close();
				return false;
			}

			if (oStdRoomQuery.RowCount == 0)
			{
				oStdRoomQuery.Close();
				return true;
			}
			cErrorText = "";
			lFirst = true;
			Array aQueryParams = new Array();

			while (!oStdRoomQuery.EOF)
			{
				cName = global::Library.Functions.FromDBToString(oStdRoomQuery.FieldGetByName("name"));
				cRFPType = global::Library.Functions.FromDBToString(oStdRoomQuery.FieldGetByName("classification_type"));
				cClassificationUrl = global::Library.Functions.FromDBToString(oStdRoomQuery.FieldGetByName("classification_url"));

				// cLimitRoomsWhere holds its own placeholders, so it is repeated once in every
				// UNION block.
				cQuery = "SELECT ? AS zone_type, ? AS classification_type, ? AS classification_url, " +
								 "z.name as zone, COALESCE(z.classification_reference,z.name), r.room_func_no " +
								 "FROM room r " +
								 "LEFT JOIN zone_room_map m ON (r.id = m.room AND m.zone_type = ?) " +
								 "LEFT JOIN zone_std_room_map sm ON (r.rfp_standard_room=sm.room AND sm.zone_type=?) " +
								 "JOIN room_function_structure f ON (r.level = f.id) " +
								 "LEFT JOIN zone z ON (z.name = coalesce(m.zone, sm.zone))" +
								 "WHERE " + cLimitRoomsWhere + " ";

				if (lFirst) lFirst = false;
				else cErrorText += " UNION ALL ";

				cErrorText += cQuery;
				// Each block takes five parameters in placeholder order (name, classification
				// type, URL, name for the room map, name for the standard-room map), followed by a
				// full copy of aParams. Example: two zone types and aParams of project number and
				// level id gives 2*(5+2) = 14 parameters.
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cName);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cRFPType);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cClassificationUrl);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cName);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cName);

				global::Library.Functions.AAppend(aQueryParams, aParams);

				oStdRoomQuery.Skip(1);
			}

			oStdRoomQuery.Close();
			// The combined rows are ordered by zone type and then by classification URL, the first
			// and third select columns.
			cErrorText += " ORDER BY 1, 3 ";

			if (!_UpdateModelUsingQueryFunction(cErrorText, aQueryParams, "galteNix.galteNix_room_zone_map", new Array(), "UpdateOrCreateSpaceZoneMaps"))
			{
				return false;
			}

			return true;

		}

		/// <summary>
		/// Exports the room level hierarchy with each level's full number and parent number. A null
		/// or empty aRoomLevels exports every level of the project, and otherwise only the listed
		/// levels.
		/// </summary>
		public virtual bool _UpdateRoomFuncStructure(Array aRoomLevels)
		{
			bool lRetVal;
			string cQuery = "";

			cQuery = "SELECT name, full_room_level_no(id) as full_no, full_room_level_no(parent) as full_parent_no from room_function_structure where project_id = ?";

			Array aQueryParams = new Array(oProject.Number);

			uint l;

			l = VulcanRTFuncs.Functions.ALen((object)aRoomLevels);
			if (l > 0U)
			{
				// Example with two levels: "AND (id=?  OR id=?)". IdAppender then appends each
				// level's Id to the parameters after the project number, in array order.
				cQuery += "AND (id=? " + VulcanRTFuncs.Functions.Replicate(" OR id=?", l - 1U) + ")";
				VulcanRTFuncs.Functions.AEval(aRoomLevels, new IdAppender(aQueryParams));
			}

			lRetVal = _UpdateModelUsingQueryFunction(cQuery, aQueryParams, "galteNix.galteNix_room_function_structure", new Array(!lSpaceInsteadOfZones), "UpdateSpaceStructures");
			return lRetVal;
		}

		/// <summary>
		/// Syncs every room level of the project, with whole-project behaviour enabled in
		/// _DoIfcSync. aArgs is not read.
		/// </summary>
		public virtual bool IfcSyncProject(params __Usual[] aArgs)
		{
			bool lOK;
			Array aLevelsSel;
			aLevelsSel = _GetRoomLevels("", new Array());

			lOK = _DoIfcSync(aLevelsSel, null, true);
			return lOK;
		}

		/// <summary>
		/// Loads room levels of the current project as RoomLevel objects, ordered by full level
		/// number. cExtraWhere is appended to the WHERE clause and its placeholders are filled from
		/// aExtraParams after the project number. A failed query returns an empty array, the same
		/// as when no levels match.
		/// </summary>
		public virtual Array _GetRoomLevels(string cExtraWhere, Array aExtraParams)
		{
			cSQLConnection oConnection = oProject.Connection;
			string cQuery = "SELECT *, full_room_level_no(id) as full_no FROM room_function_structure f WHERE project_id =? " + cExtraWhere + " ORDER BY full_room_level_no(id)";
			SQLQuery oSQLQuery = new SQLQuery(oConnection, cQuery, global::Library.Functions.ArrayMerge(new Array(oProject.Number), aExtraParams));

			Array a;
			if (!oSQLQuery.Success)
			{
				oSQLQuery.Close();
				return new Array();
			}

			Array aRoomLevels = new Array();

			while (!oSQLQuery.EOF)
			{
				RoomLevel oRoomLevel = new RoomLevel(global::Library.Functions.FromDBToInt(oSQLQuery.FieldGetByName("id")),
					global::Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("name")), oProject,
					global::Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("no")), global::Library.Functions.FromDBToInt(oSQLQuery.FieldGetByName("parent")));

				oRoomLevel.FullNo = global::Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("full_no"));
				VulcanRTFuncs.Functions.AAdd(aRoomLevels, oRoomLevel);
				oSQLQuery.Skip(1);
			}

			oSQLQuery.Close();

			a = aRoomLevels;

			return a;
		}

		/// <summary>
		/// Syncs one batch of rooms. The batch is either all non-deleted rooms of oRoomLevel,
		/// loaded here, or the given aRooms when oRoomLevel is empty. It advances oProgress in the
		/// same units _DoIfcSync counted. oProgress may be null, and every progress call is guarded
		/// for that.
		/// </summary>
		public virtual bool _IfcSyncRooms(Array aRooms, RoomLevel oRoomLevel,
			ProgressBarDialog oProgress, bool lUpdateRoomCore, bool lCreateNewSpaces,
			bool lRfp, bool lEquipment, bool lReadFromModelToDb, bool lCobie)
		{
			Array aQueryParams = null;
			string cWhereClause = "";
			string cQuery = "";
			SQLQuery oSQLQuery;
			Room oRoom;
			string cProgressText = "";
			uint i, iPos;
			bool lCreateAndDontUpdateRoomCore;
			bool lUpdateRoomCoreExisting;
			bool lEditableDB, lEditableEDM;
			Array aFlagsToDelete = new Array();

			lEditableEDM = !oProject.EDM.ReadOnly;
			lEditableDB = oProject.User.RoomRights == 1;
			

			// Callers outside _DoIfcSync, such as CreateSpacesFromRooms and LinkSpaceAndRoom, may
			// arrive with no map yet. All standard rooms are exported first in that case.
			if (VulcanRTFuncs.Functions.Empty(oExportedStandardRooms))
			{
				oExportedStandardRooms = new HashMap();

				if (!_IfcSyncStandardRooms(null))
				{
					return false;
				}
			}

			//WHERE
			cWhereClause = " deleted IS FALSE and f.project_id = ? ";
			aQueryParams = new Array(oProject.Number);
			// Level mode replaces aRooms with the rooms loaded from that level. The WHERE clause
			// and parameters built here then limit the model queries to the same level.
			if (!VulcanRTFuncs.Functions.Empty((object)oRoomLevel))
			{
				cWhereClause += " AND r.level = ? ";
				VulcanRTFuncs.Functions.AAdd(aQueryParams, oRoomLevel.ID);
				aRooms = new Array();

				cQuery = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by," +
					"r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no," +
					"r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, " +
					"r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by," +
					"r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
					"(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, " +
					"(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
					" FROM room r " +
					" WHERE r.level=? AND r.deleted=FALSE " +
					" ORDER BY room_func_no ";

				oSQLQuery = new SQLQuery
				(
					oProject.Connection, cQuery, new Array(oRoomLevel.ID), false
				);

				if (!oSQLQuery.Success)
				{
					oSQLQuery.Close();
					return false;
				}

				while (!oSQLQuery.EOF)
				{
					oRoom = new Room((int)oSQLQuery.FieldGetByName("id"), oProject, oSQLQuery, true);

					VulcanRTFuncs.Functions.AAdd(aRooms, oRoom);
					oSQLQuery.Skip(1);
				}
				oSQLQuery.Close();

				cProgressText = oRoomLevel.Number + " - " + oRoomLevel.Name + ": ";
			}
			else
			{
				// Room-list mode uses one r.id placeholder per room. Example with three rooms:
				// "AND (r.id=?  OR r.id=? OR r.id=?)" with the project number then the three ids.
				cWhereClause += "AND (r.id=? " + VulcanRTFuncs.Functions.Replicate(" OR r.id=?", VulcanRTFuncs.Functions.ALen((object)aRooms) - 1) + ")";
				VulcanRTFuncs.Functions.AEval(aRooms, new IdAppender(aQueryParams));
			}

			if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
			{
				oProgress.AdvanceAndProgress(cProgressText);
			}

			// Derived restrictions for the space update. Create only gives "create new, leave
			// existing cores". Update only gives "update existing, create none". With both options
			// on, both flags are false and the model creates and updates.
			lCreateAndDontUpdateRoomCore = (lCreateNewSpaces && !lUpdateRoomCore);
			lUpdateRoomCoreExisting = (!lCreateNewSpaces && lUpdateRoomCore);
			lReadFromModelToDb = (lReadFromModelToDb && oProject.User.RoomRights == 1);

			iPos = VulcanRTFuncs.Functions.ALen((object)aRooms);

			// A level without rooms skips its remaining steps, but the bar is advanced by the same
			// number of units those steps would have used. Example: read and RFP enabled, core
			// off, gives Position+2.
			if (iPos == 0U)
			{
				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.Position = oProgress.Position + (lReadFromModelToDb ? 1U : 0U) + ((lRfp || lEquipment) ? 1U : 0U) + ((lUpdateRoomCore || lCreateNewSpaces) ? 1U : 0U);
				}
				return true;
			}

			if (lEditableEDM && (lUpdateRoomCore || lCreateNewSpaces))
			{
				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.AdvanceAndProgress(cProgressText + Language.Language.GetLang("LANG_ROOMCORE"));
				}
				// Space cores and zone maps are written together. Zones are only refreshed when
				// cores were synced for this batch.
				if (!_IfcSynRoomCores(cWhereClause, aQueryParams, lCreateAndDontUpdateRoomCore, lUpdateRoomCoreExisting, lCobie))
				{
					return false;
				}

				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.AppendProgress(cProgressText + Language.Language.GetLang("LANG_ZONES"));
				}
				if (!_IfcSyncRoomZones(cWhereClause, aQueryParams))
				{
					return false;
				}
			}


			// The reader replaces aRooms with its result and iPos is refreshed, so the RFP,
			// equipment and save loops below only cover the rooms it returns. When only creating
			// spaces without reading back, the full list is kept.
			if (!lCreateNewSpaces || lReadFromModelToDb)
			{
				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.AppendProgress(cProgressText + Language.Language.GetLang("LANG_READING_FROM_BIM"));
				}

				IfcRoomReader oIfcRoomReader = new IfcRoomReader(new __Usual(oProject));

				aRooms = oIfcRoomReader.ExtractRoomsWithSpaces(aRooms);
				iPos = VulcanRTFuncs.Functions.ALen((object)aRooms);
			}

			if (lEditableEDM && (lRfp || lEquipment))
			{
				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.AdvanceAndProgress(cProgressText + (lRfp ? Language.Language.GetLang("LANG_RFP") : "")
					   + ((lRfp && lEquipment) ? "/" : "")
					   + (lEquipment ? Language.Language.GetLang("LANG_EQUIPMENT") : ""));
				}
				// Spec flags for "rfp" are fetched once per batch and shared by every room's
				// update.
				if (lRfp) aFlagsToDelete = _GetSpecFlagsToDelete("rfp");

				oExportedArticles = new HashMap();

				for (i = 1; i <= iPos; ++i)
				{
					VulcanVOGUIClasses.Functions.ApplicationExec(1); // for aborting
					oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
					_UpdateRFPAndEquipmentForRoom(oRoom, lRfp, lEquipment, aFlagsToDelete);
				}
			}

			// Reading back needs both database room rights and the requested option. Only rooms
			// that got an IfcSpace are saved, the space first and then the room.
			if (lEditableDB && lReadFromModelToDb)
			{
				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.AdvanceAndProgress(cProgressText + Language.Language.GetLang("LANG_UPDATING_ROOMS"));
				}

				for (i = 1; i <= iPos; ++i)
				{
					oRoom = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

					if (!VulcanRTFuncs.Functions.Empty((object)oRoom.IfcSpace))
					{
						oRoom.IfcSpace.Save();
						oRoom.Save();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Same UNION ALL construction as _IfcSyncRoomZones, but for standard rooms. Only the
		/// standard room's own zone map is used, and the zone must match the same zone type.
		/// cLimitRoomsWhere is either empty or a complete WHERE clause with inlined ids, so no
		/// extra parameters are appended.
		/// </summary>
		public virtual bool _IfcSyncStandardRoomZones(string cLimitRoomsWhere)
		{
			string cQuery = "";
			SQLQuery oStdRoomQuery;
			bool lFirst;
			string cErrorText;
			string cName;
			string cRFPType;
			string cClassificationUrl;


			oStdRoomQuery = new SQLQuery(oProject.Connection, "SELECT * from zone_type ORDER BY name");
			if (!oStdRoomQuery.Success)
			{
				oStdRoomQuery.Close();
				return false;
			}

			if (oStdRoomQuery.RowCount == 0)
			{
				oStdRoomQuery.Close();
				return true;
			}
			cErrorText = "";
			lFirst = true;
			Array aQueryParams = new Array();

			while (!oStdRoomQuery.EOF)
			{
				cName = global::Library.Functions.FromDBToString(oStdRoomQuery.FieldGetByName("name"));
				cRFPType = global::Library.Functions.FromDBToString(oStdRoomQuery.FieldGetByName("classification_type"));
				cClassificationUrl = global::Library.Functions.FromDBToString(oStdRoomQuery.FieldGetByName("classification_url"));

				cQuery = "SELECT ? AS zone_type, ? AS classification_type, ? AS classification_url, " +
								 "z.name as zone, COALESCE(z.classification_reference,z.name), r.room_func_no " +
								 "FROM standard_room r " +
								 "LEFT JOIN zone_std_room_map m ON (r.id = m.room AND m.zone_type = ?) " +
								 "LEFT JOIN zone z ON (z.name = m.zone AND z.zone_type=m.zone_type) " +
								 cLimitRoomsWhere + " ";
				if (lFirst) lFirst = false;
				else cErrorText += " UNION ALL ";

				cErrorText += cQuery;
				// Four parameters per zone type: name, classification type, URL, then the name
				// again for the map join.
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cName);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cRFPType);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cClassificationUrl);
				VulcanRTFuncs.Functions.AAdd(aQueryParams, cName);

				oStdRoomQuery.Skip(1);
			}

			oStdRoomQuery.Close();
			cErrorText += " ORDER BY 1, 3 ";

			if (!_UpdateModelUsingQueryFunction(cErrorText, aQueryParams, "galteNix.galteNix_room_zone_map", new Array(), "UpdateOrCreateSpaceTypeZoneMaps"))
			{
				return false;
			}

			return true;

		}

		/// <summary>
		/// Exports standard rooms as space types, then their zone maps. A null or empty aIDs
		/// exports all standard rooms. The same WHERE clause limits both the space types and the
		/// zone export.
		/// </summary>
		public virtual bool _IfcSyncStandardRooms(Array aIDs)
		{
			string cQuery;
			string cWhereClause = "";

			cQuery = "SELECT room_func_no, name, description FROM standard_room";
			if (!VulcanRTFuncs.Functions.Empty((object)aIDs))
			{
				// Ids are written into the SQL text rather than passed as parameters, which is why
				// both model calls use no parameter array for them.
				cWhereClause = " WHERE id IN (" + global::Library.Functions.Array2String2(aIDs) + ")";
			}


			if (!_UpdateModelUsingQueryFunction(cQuery + cWhereClause, null, "galteNix.galtenix_standard_room", null, "UpdateOrCreateSpaceTypes"))
			{
				return false;
			}

			if (!_IfcSyncStandardRoomZones(cWhereClause))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Exports room cores as IFC spaces: number, level, names, description, programmed area,
		/// drawing data and colour. In non-Cobie mode it then exports the extra room description
		/// rows. cLimitRoomsWhere and aParams come from _IfcSyncRooms. The two l-Only flags
		/// restrict the model to creating or to updating spaces.
		/// </summary>
		public virtual bool _IfcSynRoomCores(string cLimitRoomsWhere, Array aParams, bool lOnlyCreateNewSpaces, bool lOnlyUpdateExistingSpaces, bool lCobie)
		{
			string cQuery = "";
			string cQueryDescr = "";
			double nSquereFeetToSquareMeter = 1.0;
			System.Globalization.CultureInfo oStandard = new System.Globalization.CultureInfo("en-US");

			// Programmed area is multiplied by this factor when the project's area unit preference
			// is "SF", and by 1.0 otherwise.
			if (oProject.AppData.GetPreferenceValue("area-unit") == "SF") nSquereFeetToSquareMeter = Library.Values.nSquereFeetToSquareMeter;
			
			// The factor is formatted with en-US number format so the SQL literal always uses a
			// period as decimal separator, whatever the machine's culture.
			cQuery = "SELECT room_func_no AS func_no, full_room_level_no(level) AS room_level_full_no, r.name, r.description, " +
							 "r.programmed_sqm*" + Convert.ToString(nSquereFeetToSquareMeter, oStandard.NumberFormat) + " AS programmed_area, " +
							 "r.room_note, " +
							 "r.drawing_no, " +
							 "r.drawing_name, " +
							 "r.arcitect_no, " +
							 "r.user_room_no, " +
							 "('x'||substring(color,4,2))::text::bit(8)::int as r, " +
							 "('x'||substring(color,6,2))::text::bit(8)::int as g, " +
							 "('x'||substring(color,8,2))::text::bit(8)::int as b, " +
							 "('x'||substring(color,2,2))::text::bit(8)::int as a " +
							 "FROM room r JOIN room_function_structure f ON (r.level = f.Id) " +
							 "WHERE " + cLimitRoomsWhere + " ORDER BY 1 ";

			cQueryDescr = "SELECT r.room_func_no, d.name AS name, d.Value AS data_value FROM room_description d JOIN room r ON (r.Id = d.Room) JOIN room_function_structure f ON (r.level = f.Id) WHERE " + cLimitRoomsWhere + " ORDER BY 1 ";

			if (!_UpdateModelUsingQueryFunction(cQuery, aParams, "galteNix.galteNix_room", new Array(!lSpaceInsteadOfZones, lOnlyCreateNewSpaces, lOnlyUpdateExistingSpaces), "UpdateOrCreateSpaces"))
			{
				return false;
			}
			// The extra description export is skipped in Cobie mode.
			if (!lCobie) 
			{
				if (!_UpdateModelUsingQueryFunction(cQueryDescr, aParams, "galteNix.galteNix_room_extra_description", new Array(), "UpdateOrCreateSpaceExtraDescriptions"))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Exports the function program spec first for the project, then for each level in order.
		/// It advances oProgress once for the project and once per level, including skipped
		/// top-item levels, so the count matches _DoIfcSync's estimate.
		/// </summary>
		public virtual bool _UpdateFunctionProgram(Array aRoomLevels, ProgressBarDialog oProgress)
		{
			Array aFlagsToDelete = _GetSpecFlagsToDelete("function_program");
			RoomLevel oRoomLevel;
			uint i, iLength;

			if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
			{
				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + " - " + oProject.Name);
			}

			if (!_UpdateSpecData("function_program_project", aFlagsToDelete, oProject.Number, oProject.Number, false))
			{
				return false;
			}

			iLength = VulcanRTFuncs.Functions.ALen((object)aRoomLevels);
			for (i = 1U; i <= iLength; ++i)
			{
				oRoomLevel = (RoomLevel)__Usual.ToObject(aRoomLevels.__GetElement((int)i - 1));

				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_FUNCTION_PROGRAM") + " - " + oRoomLevel.Number + " " + oRoomLevel.Name);
				}

				// Top-item levels get a progress step but no spec export.
				if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oRoomLevel), "ROOMLEVELTOPITEM"))
				{
					continue;
				}

				if (!_UpdateSpecData("function_program_level", aFlagsToDelete, oRoomLevel.ID, oRoomLevel.FullNo, false))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Sends one room's RFP spec and/or equipment to the model. It returns false only when the
		/// equipment query fails.
		/// </summary>
		public virtual bool _UpdateRFPAndEquipmentForRoom(Room oRoom, bool lRfp, bool lEquipment, Array aFlagsToDelete)
		{
			SQLQuery oSQLQuery = null;
			string cQuery = "";
			string cEquipmentQuery;
			EDMIConnection oEDM;
			bool lEmptySpec;
			StandardRoom oStandardRoom;
			string cXmlParams;
			edmiNET.edmiCOM.QueryResult oResult;

			oEDM = oConnection;

			if (lRfp)
			{
				// Marked rooms and rooms with an RFP type of 0 or less have their spec sent as
				// empty.
				lEmptySpec = oRoom.IsMarked || oRoom.RFPType <= 0;

				// RFP type 2 rooms take their spec from a standard room. That standard room's spec
				// is exported once per sync, tracked by id in oExportedStandardRooms, and the
				// space is then linked to its space type instead of getting its own spec.
				if (oRoom.RFPType == 2)
				{
					oStandardRoom = new StandardRoom(oRoom.RFPStandardRoom, oProject);

					if (!oExportedStandardRooms.ContainsKey((uint)oRoom.RFPStandardRoom))
					{
						_UpdateRFPAndEquipmentForStandardRoom(oStandardRoom, true, true, aFlagsToDelete);
						oExportedStandardRooms.Put((uint)oRoom.RFPStandardRoom, __Usual._NIL);
					}

					oEDM.DebugQueryResult(oEDM.ExecuteQuerySimpleWithSession("galtenix", "LinkRfpToSpaceType",
						new Array(oRoom.RoomFunctionNumber, oStandardRoom.RoomFunctionNumber), true));
				}
				else
				{
					_UpdateSpecData("rfp", aFlagsToDelete, oRoom.ID, oRoom.RoomFunctionNumber, lEmptySpec);
				}
			}

			if (lEquipment)
			{
				cEquipmentQuery = "SELECT a.article_id, a.article_func_no, COALESCE(a.bim_id, a.article_func_no) AS bimid, article_name, room_func_no, o.name as room_name, SUM(gross) as quantity " +
					"FROM article_occurence('room', ?) o JOIN article a USING (article_id) " +
					"WHERE to_be_drawn IS TRUE GROUP BY 1,2,3,4,5,6 ORDER BY 4,5";

				// Equipment is only queried for unmarked rooms that have equipment lists.
				// Otherwise no query runs and oSQLQuery stays null when the equipment update is
				// sent.
				cQuery = (!oRoom.IsMarked && oRoom.HasAnyEquipmentLists) ? cEquipmentQuery : "";

				if (!VulcanRTFuncs.Functions.Empty(cQuery))
				{
					oSQLQuery = new SQLQuery(oProject.Connection, cQuery, new Array(oRoom.ID), false);
					if (!oSQLQuery.Success)
					{
						return false;
					}

					Article oArticle;
					int nArticleId;
					IfcArticleWriter oArticleWriter;
					HashMap oNewArticles = new HashMap();

					// Articles not yet exported in this batch are collected both into
					// oExportedArticles and into a per-room map, so each article is written to the
					// model once.
					while (!oSQLQuery.EOF)
					{
						nArticleId = (int)oSQLQuery.FieldGetByName("article_id");
						if (!oExportedArticles.ContainsKey((uint)nArticleId))
						{
							oArticle = new Article((int)oSQLQuery.FieldGetByName("article_id"), oProject, null, false);
							oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("article_func_no"));
							oArticle._BimID = global::Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("bimid"));
							oArticle.Name = global::Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("article_name"));
							oExportedArticles.Put((uint)nArticleId, oArticle);
							oNewArticles.Put((uint)nArticleId, oArticle);
						}
						oSQLQuery.Skip(1);
					}

					// New articles are exported before the equipment rows are sent.
					if (!oNewArticles.IsEmpty())
					{
						oArticleWriter = new IfcArticleWriter(oProject);
						oArticleWriter._IfcSyncArticles(oNewArticles.Values, null, true, null);
					}

					// The query is rewound because the loop above consumed every row, and the XML
					// parameters are built from the same result set.
					oSQLQuery.GoTop();
				}

				cXmlParams = oConnection.BuildXMLParamsFromSQLQuery(oSQLQuery, "galteNix.galteNix_equipment", new Array(oRoom.RoomFunctionNumber));
				oResult = oConnection.ExecuteQueryXmlParam("galteNix", "UpdateOrCreateEquipment", cXmlParams, true);
				oConnection.DebugQueryResult(oResult);

				if (!VulcanRTFuncs.Functions.Empty((object)oSQLQuery))
				{
					oSQLQuery.Close();
				}
			}

			return true;
		}

		/// <summary>
		/// Exports a standard room's RFP spec when lRfp is set. lEquipment is not read, and the
		/// method returns true whatever _UpdateSpecData returns.
		/// </summary>
		public virtual bool _UpdateRFPAndEquipmentForStandardRoom(StandardRoom oRoom, bool lRfp, bool lEquipment, Array aFlagsToDelete)
		{
			if (lRfp)
			{
				_UpdateSpecData("standard_rfp", aFlagsToDelete, oRoom.ID, oRoom.RoomFunctionNumber, false);
			}
			return true;
		}

		/// <summary>
		/// Creates or updates model spaces for the given rooms together with their RFP specs, but
		/// without equipment or read-back. It then reads the spaces back to assign them to the
		/// rooms and refreshes the viewer. Passing both create and update core means neither
		/// restriction flag is set in _IfcSyncRooms.
		/// </summary>
		public virtual bool CreateSpacesFromRooms(Array aRooms, ProgressBarDialog oProgress)
		{
			IfcRoomReader oIfcRoomReader;
			EDMConnectionManager viewerConnection;

			if (VulcanRTFuncs.Functions.Empty((object)aRooms))
			{
				global::Library.Functions.DebugOutput("ERROR: Unable to sync - empty rooms");
				return false;
			}

			if (!_UpdateProject(false) || !_IfcSyncRooms(aRooms, null, oProgress, true, true, true, false, false, false))
			{
				return false;
			}

			oIfcRoomReader = new IfcRoomReader(new __Usual(oProject));
			oIfcRoomReader.ReadAndAssignSpacesToRooms(aRooms, false);

			viewerConnection = EDMConnectionManager.CreateWithExistingConnection(oProject, oConnection);
			viewerConnection.UpdateViewerModel(true);

			return true;
		}

		/// <summary>
		/// Exports the given standard rooms as space types with RFP specs into a temporary model,
		/// then downloads it to cFilePath as XML or not per lAsXML. This method replaces the
		/// inherited oConnection with the temporary model's connection. Its result is the download
		/// result, and false after any step fails.
		/// </summary>
		public virtual bool ExportSpaceTypes(Array aStandardRooms, string cFilePath, bool lAsXML)
		{
			ProgressBarDialog oProgress = null;
			Array aFlagsToDelete;
			int i;
			EDMTempConnectionManager oTempConnection = new EDMTempConnectionManager(oProject);

			try
			{
				// Open failures are reported in a message box. The Empty check below then decides
				// whether to continue.
				oConnection = oTempConnection.OpenTemporaryModel();
			}
			catch (EdmManagerException oEx)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), oEx.Message, null);
			}
			catch (EdmException oEx)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), oEx.Message, null);
			}

			if (VulcanRTFuncs.Functions.Empty((object)oConnection))
			{
				return false;
			}

			try
			{
				oProgress = new ProgressBarDialog(null);
				oProgress.Icon = new Icon(new Resource_IDT_HOUR_GLASS(), __Usual._NIL, 16, 16);
				oProgress.Show(3);
				// Two fixed steps (project, standard rooms) plus one per standard room's RFP.
				oProgress.Range = new Range(0, VulcanRTFuncs.Functions.ALen((object)aStandardRooms) + 2U);
				oProgress.UnitSize = 1.0f;

				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_PROJECT"));
				if (!_UpdateProject(false))
				{
					oTempConnection.CloseTemporaryModel();
					oProgress.EndDialog(0);
					return false;
				}

				oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_STANDARD_ROOMS"));
				// The array is cloned before AEvalA replaces elements with their Id values, so the
				// caller's StandardRoom objects are left as they are.
				_IfcSyncStandardRooms(VulcanRTFuncs.Functions.AEvalA(VulcanRTFuncs.Functions.AClone(aStandardRooms), new IdGetter()));

				aFlagsToDelete = _GetSpecFlagsToDelete("rfp");
				for (i = 1; i <= (int)VulcanRTFuncs.Functions.ALen((object)aStandardRooms); ++i)
				{
					oProgress.AdvanceAndProgress(Language.Language.GetLang("LANG_RFP"));
					_UpdateRFPAndEquipmentForStandardRoom((StandardRoom)__Usual.ToObject(aStandardRooms.__GetElement(i - 1)), true, false, aFlagsToDelete);
				}

				return oTempConnection.DownloadTemporaryModelToFile(cFilePath, lAsXML);
			}
			catch (EdmManagerException oEx)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), oEx.Message, null);
			}
			catch (EdmException oEx)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), oEx.Message, null);
			}
			finally
			{
				if (!VulcanRTFuncs.Functions.Empty((object)oProgress))
				{
					oProgress.EndDialog(1);
				}

				try
				{
					oTempConnection.CloseTemporaryModel();
				}
				catch (EdmManagerException oEx)
				{
					global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), oEx.Message, null);
				}
				catch (EdmException oEx)
				{
					global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), oEx.Message, null);
				}
			}

			return false;
		}

		/// <summary>
		/// Links an existing space to a room by writing the room function number into the space.
		/// When lUpdateRoom is set, it saves the space and the room and reloads the room. When
		/// lUpdateSpace is set, it pushes the room core to the model. It returns false if writing
		/// the key fails.
		/// </summary>
		public virtual bool LinkSpaceAndRoom(IfcSpace oSpace, Room oRoom, bool lNewRoom, bool lUpdateRoom, bool lUpdateSpace)
		{
			bool lOK = true;

			if (!WriteFunctionNumberToIfcSpace(oSpace, oRoom))
			{
				return false;
			}

			if (lUpdateRoom)
			{
				// The save argument is the negation of lNewRoom.
				oSpace._Save(!lNewRoom);
				oRoom.Save();
				oRoom.Load(null);
			}

			if (lUpdateSpace)
			{
				// Core update only, without creating spaces, so only the already existing linked
				// space is updated. No progress dialog is used.
				lOK = _IfcSyncRooms(new Array(new __Usual(oRoom)), null, null, true, false, false, false, false, false);
			}

			return lOK;
		}

		/// <summary>
		/// Writes the room's function number, the key used to match rooms and spaces, onto the IFC
		/// space in the model. It then sets the in-memory Room and IfcSpace references on both
		/// objects. It returns false with no change for a null space or room, a missing
		/// configuration attribute, or a failed model query.
		/// </summary>
		public virtual bool WriteFunctionNumberToIfcSpace(IfcSpace oSpace, Room oRoom)
		{
			IfcConfiguration oConfiguration;
			IfcConfigurationAttribute oAttribute;

			if (VulcanRTFuncs.Functions.Empty((object)oSpace))
			{
				return false;
			}
			if (VulcanRTFuncs.Functions.Empty((object)oRoom))
			{
				return false;
			}

			oConfiguration = oConnection.Configuration;
			// Without an IfcSpace RoomFunctionNumber entry in the active IFC configuration, the
			// key cannot be mapped, so the user is told which entry and configuration are missing.
			oAttribute = oConfiguration.GetAttribute("IfcSpace", "RoomFunctionNumber");

			if (VulcanRTFuncs.Functions.Empty((object)oAttribute))
			{
				new ErrorBox(__Usual._NIL, global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"),
					new Array("IfcSpace", "RoomFunctionNumber", oConfiguration.Name))).Show();
				return false;
			}

			if (!oConnection.DebugQueryResult(oConnection.ExecuteQuerySimpleWithSession("galtenix", "WriteFunctionNumberToIfcSpace",
				new Array(oSpace.ID, oRoom.RoomFunctionNumber), true)))
			{
				new ErrorBox(__Usual._NIL, string.Format("Unable to link room to space. Unable to write room function number (the key) using configuration: '{0}'. Key attribute (room function number): {1}",
					oConfiguration.Name, oAttribute.SelectStatement)).Show();
				return false;
			}

			// The two-way references are only set after the model write has succeeded.
			oSpace.Room = oRoom;
			oRoom.IfcSpace = oSpace;
			return true;
		}

		/// <summary>
		/// One-argument codeblock for AEval that reads each element's Id and appends it to the
		/// target array, in element order. It fills the placeholder parameters built with
		/// Replicate.
		/// </summary>
		private sealed class IdAppender : Codeblock
		{
			private Array aTarget;

			internal IdAppender(Array aTarget) : base(1)
			{
				this.aTarget = aTarget;
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				return VulcanRTFuncs.Functions.AAdd(aTarget, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "Id"));
			}
		}

		/// <summary>
		/// One-argument codeblock for AEvalA that replaces each element with its Id value.
		/// </summary>
		private sealed class IdGetter : Codeblock
		{
			internal IdGetter() : base(1)
			{
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				return VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "Id");
			}
		}

		/// <summary>
		/// Two-argument comparison for ASort that returns true when x's RoomFunctionNumber is less
		/// than or equal to y's, which gives an ascending order by function number.
		/// </summary>
		private sealed class RoomFunctionNumberOrder : Codeblock
		{
			internal RoomFunctionNumberOrder() : base(2)
			{
			}

			public override __Usual Eval(params __Usual[] aArgs)
			{
				__Usual x = Codeblock._BlockArg(aArgs, 0);
				__Usual y = Codeblock._BlockArg(aArgs, 1);
				return VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "RoomFunctionNumber") <= VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(y), "RoomFunctionNumber");
			}
		}
	}
}
