using System.Collections;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using edmiNET.edmiCOM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    /// <summary>
    /// Reads the spaces (IfcSpace) of the project's model and links them with the rooms of the
    /// database. A space belongs to the room whose function number it carries in the attribute the
    /// IFC configuration names for IfcSpace / RoomFunctionNumber.
    /// </summary>
    public class IfcRoomReader : IfcReader
    {
        private Hashtable hSpaceKeys = new Hashtable();

        private const string ROOM_COLUMNS =
            "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by," +
            "r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no," +
            "r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, " +
            "r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by," +
            "r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
            "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, " +
            "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists ";

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public IfcRoomReader(params __Usual[] aArgs) : base(aArgs)
        {
        }

        /// <summary>
        /// Every space of the model, in function number order. Empty when there is no model
        /// connection, the query fails, or the configuration lacks IfcSpace / RoomFunctionNumber
        /// (the user is told).
        /// </summary>
        public virtual __Array _GetAllSpacesInModel()
        {
            return this._ReadSpaces(new Hashtable());
        }

        /// <summary>
        /// The spaces whose function number is one of the rooms', in the order of the rooms; rooms
        /// without a space give nothing.
        /// </summary>
        public virtual __Array _GetSpacesForRooms(__Array aRooms)
        {
            __Array aSpaces = new __Array();
            Hashtable hSpaces = new Hashtable();
            this._ReadSpaces(hSpaces);
            for (int i = 1; i <= Functions.ALen(aRooms); i++)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(i - 1));
                string cKey = Functions.AllTrim(oRoom.RoomFunctionNumber);
                if (hSpaces.ContainsKey(cKey))
                {
                    Functions.AAdd(aSpaces, (IfcSpace)hSpaces[cKey]);
                }
            }
            return aSpaces;
        }

        /// <summary>
        /// Links each room to the space with its function number (room.IfcSpace and space.Room).
        /// With lAddSpacesWithoutRooms the model's spaces that no room of the database carries are
        /// appended to aRooms, so a list shows both.
        /// </summary>
        public virtual void ReadAndAssignSpacesToRooms(__Array aRooms, bool lAddSpacesWithoutRooms)
        {
            Hashtable hSpaces = new Hashtable();
            __Array aSpaces = this._ReadSpaces(hSpaces);
            uint nRooms = Functions.ALen(aRooms);
            for (int i = 1; i <= nRooms; i++)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(i - 1));
                string cKey = Functions.AllTrim(oRoom.RoomFunctionNumber);
                if (hSpaces.ContainsKey(cKey))
                {
                    IfcSpace oSpace = (IfcSpace)hSpaces[cKey];
                    oRoom.IfcSpace = oSpace;
                    oSpace.Room = oRoom;
                }
            }
            if (lAddSpacesWithoutRooms)
            {
                __Array aWithoutRooms = this._SpacesNotIn(aSpaces, this._GetProjectRoomFunctionNumbers());
                for (int i = 1; i <= Functions.ALen(aWithoutRooms); i++)
                {
                    Functions.AAdd(aRooms, aWithoutRooms.__GetElement(i - 1));
                }
            }
        }

        /// <summary>
        /// Only the rooms that have a space in the model, each linked to it.
        /// </summary>
        public virtual __Array ExtractRoomsWithSpaces(__Array aRooms)
        {
            __Array aWithSpaces = new __Array();
            this.ReadAndAssignSpacesToRooms(aRooms, false);
            for (int i = 1; i <= Functions.ALen(aRooms); i++)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(i - 1));
                if (!Functions.Empty(oRoom.IfcSpace))
                {
                    Functions.AAdd(aWithSpaces, oRoom);
                }
            }
            return aWithSpaces;
        }

        /// <summary>
        /// The project's rooms (not deleted) that have no space in the model.
        /// </summary>
        public virtual __Array GetRoomsWithNoSpaces()
        {
            __Array aRooms = new __Array();
            __Array aWithoutSpaces = new __Array();
            SQLQuery oSQL = new SQLQuery(oProject.Connection, ROOM_COLUMNS +
                " FROM room r JOIN room_function_structure f ON f.id = r.level WHERE r.deleted=FALSE AND f.project_id=? ORDER BY r.room_func_no",
                new __Array(new __Usual[] { oProject.Number }), false);
            if (!oSQL.Success)
            {
                oSQL.Close();
                return aWithoutSpaces;
            }
            while (!oSQL.EOF)
            {
                Functions.AAdd(aRooms, new Room((int)oSQL.FieldGetByName("id"), oProject, oSQL, true));
                oSQL.Skip(1);
            }
            oSQL.Close();

            this.ReadAndAssignSpacesToRooms(aRooms, false);
            for (int i = 1; i <= Functions.ALen(aRooms); i++)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(i - 1));
                if (Functions.Empty(oRoom.IfcSpace))
                {
                    Functions.AAdd(aWithoutSpaces, oRoom);
                }
            }
            return aWithoutSpaces;
        }

        /// <summary>
        /// The model's spaces whose function number no room of the project (not deleted) carries.
        /// </summary>
        public virtual __Array GetSpacesWithNoRooms()
        {
            return this._SpacesNotIn(this._ReadSpaces(new Hashtable()), this._GetProjectRoomFunctionNumbers());
        }

        /// <summary>
        /// The model's spaces that share their function number with another space, all of them, in
        /// function number order.
        /// </summary>
        public virtual __Array GetSpacesWithDuplicateNames()
        {
            __Array aDuplicates = new __Array();
            Hashtable hCount = new Hashtable();
            __Array aSpaces = this._ReadSpaces(new Hashtable());
            for (int i = 1; i <= Functions.ALen(aSpaces); i++)
            {
                string cKey = this._SpaceKey((IfcSpace)__Usual.ToObject(aSpaces.__GetElement(i - 1)));
                hCount[cKey] = hCount.ContainsKey(cKey) ? (int)hCount[cKey] + 1 : 1;
            }
            for (int i = 1; i <= Functions.ALen(aSpaces); i++)
            {
                IfcSpace oSpace = (IfcSpace)__Usual.ToObject(aSpaces.__GetElement(i - 1));
                if ((int)hCount[this._SpaceKey(oSpace)] > 1)
                {
                    Functions.AAdd(aDuplicates, oSpace);
                }
            }
            return aDuplicates;
        }

        /// <summary>
        /// The function numbers the model's spaces carry, so the rooms already in the model can be
        /// left out of a choice: element 1 is the numbers as quoted SQL literals joined by commas
        /// (for "room_func_no IN (...)"), element 2 the numbers themselves (empty when the model
        /// has no spaces).
        /// </summary>
        public virtual __Array GetRoomWhereClauseData()
        {
            Hashtable hSpaces = new Hashtable();
            __Array aNumbers = new __Array();
            string cList = "";
            this._ReadSpaces(hSpaces);
            foreach (string cKey in hSpaces.Keys)
            {
                if (cList.Length > 0)
                {
                    cList += ",";
                }
                cList += "'" + cKey.Replace("'", "''") + "'";
                Functions.AAdd(aNumbers, cKey);
            }
            return new __Array(cList, aNumbers);
        }

        /// <summary>
        /// Reads the spaces of the model; hSpaces gets the first space of each function number.
        /// </summary>
        protected virtual __Array _ReadSpaces(Hashtable hSpaces)
        {
            __Array aSpaces = new __Array();
            if (Functions.Empty(oConnection))
            {
                return aSpaces;
            }
            IfcConfiguration oConfiguration = oConnection.Configuration;
            IfcConfigurationAttribute oIfcSpaceRoomFunctionNumber = oConfiguration.GetAttribute("IfcSpace", "RoomFunctionNumber");
            IfcConfigurationAttribute oIfcSpaceName = oConfiguration.GetAttributeDefault("IfcSpace", "Name", "Name");
            if (Functions.Empty(oIfcSpaceRoomFunctionNumber))
            {
                new ErrorBox(__Usual._NIL, global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"),
                    new __Array("IfcSpace", "RoomFunctionNumber", oConfiguration.Name))).Show();
                return aSpaces;
            }
            RemoteQuery oRemoteQuery = oConnection.Query;
            oRemoteQuery.OrderBy = oIfcSpaceRoomFunctionNumber.SelectAs;
            QueryResult oQ = oRemoteQuery.SelectInstances("IfcSpace",
                "GlobalId, " + oIfcSpaceRoomFunctionNumber.GetEdmiSelect("") + ", " + oIfcSpaceName.GetEdmiSelect(""), "", 0, 0, "", "", "", 0);
            if (!oConnection.Success() || oQ.NumberOfRows == 0)
            {
                return aSpaces;
            }
            for (int n = 0; n <= oQ.NumberOfRows - 1; n++)
            {
                IfcSpace oSpace = new IfcSpace((int)oQ.RowInstanceId(n), 0, oProject);
                oSpace.GUID = oQ.CellTextByName(n, "GlobalId");
                oSpace.Name = oQ.CellTextByName(n, oIfcSpaceName.SelectAs);
                string cKey = Functions.AllTrim(oQ.CellTextByName(n, oIfcSpaceRoomFunctionNumber.SelectAs));
                oSpace.SetProperty(oIfcSpaceRoomFunctionNumber.AttributeName, cKey);
                if (!hSpaces.ContainsKey(cKey))
                {
                    hSpaces.Add(cKey, oSpace);
                }
                hSpaceKeys[oSpace] = cKey;
                Functions.AAdd(aSpaces, oSpace);
            }
            return aSpaces;
        }

        /// <summary>
        /// The function number the space was read with.
        /// </summary>
        private string _SpaceKey(IfcSpace oSpace)
        {
            return (string)hSpaceKeys[oSpace];
        }

        /// <summary>
        /// The function numbers of the project's rooms that are not deleted.
        /// </summary>
        private Hashtable _GetProjectRoomFunctionNumbers()
        {
            Hashtable hNumbers = new Hashtable();
            SQLQuery oSQL = new SQLQuery(oProject.Connection,
                "SELECT r.room_func_no FROM room r JOIN room_function_structure f ON f.id = r.level WHERE r.deleted=FALSE AND f.project_id=?",
                new __Array(new __Usual[] { oProject.Number }), false);
            while (oSQL.Success && !oSQL.EOF)
            {
                string cKey = Functions.AllTrim(oSQL.FieldGetStringByName("room_func_no"));
                if (!hNumbers.ContainsKey(cKey))
                {
                    hNumbers.Add(cKey, cKey);
                }
                oSQL.Skip(1);
            }
            oSQL.Close();
            return hNumbers;
        }

        private __Array _SpacesNotIn(__Array aSpaces, Hashtable hRoomNumbers)
        {
            __Array aWithoutRooms = new __Array();
            for (int i = 1; i <= Functions.ALen(aSpaces); i++)
            {
                IfcSpace oSpace = (IfcSpace)__Usual.ToObject(aSpaces.__GetElement(i - 1));
                if (!hRoomNumbers.ContainsKey(this._SpaceKey(oSpace)))
                {
                    Functions.AAdd(aWithoutRooms, oSpace);
                }
            }
            return aWithoutRooms;
        }

        /// <summary>
        /// The start of the function numbers of the rooms under the room level oLevel (levels down to
        /// the depth the preference func_no_room_level_depth gives are numbered this way): the level's
        /// full number (its number after its parents', e.g. "1.2").
        /// </summary>
        public virtual string GetRoomLevelQueryPrefix(RoomLevel oLevel)
        {
            return oLevel == null ? "" : Functions.AllTrim(oLevel.FullNo);
        }

        /// <summary>The equipment check of the room: one result per article whose planned quantity differs from what its space holds in the model.</summary>
        public virtual __Array CheckEquipment(Room oRoom)
        {
            return this._DoCheckEquipment(oRoom, null);
        }

        /// <summary>
        /// The rooms of a room level (aRooms, read from the database) linked to their spaces, followed by
        /// the model's spaces no room of the project carries whose function number begins with the
        /// level's (the spaces that belong under the level).
        /// </summary>
        public virtual __Array ReadAndAssignSpacesToRoomsForLevel(RoomLevel oLevel, __Array aRooms)
        {
            __Array aResult = aRooms ?? new __Array();
            Hashtable hSpaces = new Hashtable();
            __Array aSpaces = this._ReadSpaces(hSpaces);
            for (int i = 1; i <= Functions.ALen(aResult); i++)
            {
                Room oRoom = __Usual.ToObject(aResult.__GetElement(i - 1)) as Room;
                if (oRoom == null)
                {
                    continue;
                }
                string cKey = Functions.AllTrim(oRoom.RoomFunctionNumber);
                if (hSpaces.ContainsKey(cKey))
                {
                    IfcSpace oSpace = (IfcSpace)hSpaces[cKey];
                    oRoom.IfcSpace = oSpace;
                    oSpace.Room = oRoom;
                }
            }
            string cPrefix = oLevel == null ? "" : Functions.AllTrim(oLevel.FullNo);
            __Array aWithoutRooms = this._SpacesNotIn(aSpaces, this._GetProjectRoomFunctionNumbers());
            for (int i = 1; i <= Functions.ALen(aWithoutRooms); i++)
            {
                IfcSpace oSpace = (IfcSpace)__Usual.ToObject(aWithoutRooms.__GetElement(i - 1));
                if (cPrefix.Length == 0 || (this._SpaceKey(oSpace) ?? "").StartsWith(cPrefix, System.StringComparison.OrdinalIgnoreCase))
                {
                    Functions.AAdd(aResult, oSpace);
                }
            }
            return aResult;
        }
    }
}
