/*
 * Represents one room of a project. It loads the room's row with the shared Query text, keeps
 * edits in fields, and writes them back with Save when lHasChanged is set. Related data (named SQM
 * parts, measurements, zones, levels above the room, equipment list states, files, images and
 * article occurrences) is read on demand with separate queries, and several of these are cached
 * behind load flags or dictionaries. Operations that change RFP, surface-treatment or equipment
 * data call a database function and then reload the room with Load(null), which also empties the
 * equipment caches. When the room's RFP type is 2 or 3, the files, images and zones of its
 * standard room are merged in as read-only entries. Area changes flow upward: SetSqm sums the
 * named parts into ProgrammedSqm, whose setter shifts the owning RoomLevel's net total by the
 * difference.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Library;
using Vulcan;
using static Library.Functions;
using static VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Setters such as DrawingNumber, ArcitectNumber, UserRoomNumber, ActualSqm and the two
    /// treatment values set lHasChanged. Save then writes the full set of editable room columns in
    /// one UPDATE, so it doesn't matter which field changed.
    /// </summary>
    public class Room : AbstractRoom
    {
        protected string cDrawingName;
        protected string cDrawingNumber;
        protected string cArcitectNumber;
        protected string cRFPTypeText;
        protected string cUserRoomNumber;
        protected string cDescription;
        protected string cRoomSurfaceTreatmentTypeText;
        protected string cProjectNo;
        protected string cProjectName;

        protected int nLevel;
        protected int nRFPStandardRoom;
        protected int nRoomSurfaceTreatmentStandardRoom;
        /// <summary>
        /// Holds the actual area exactly as read or set; the ActualSqm property rounds it to two
        /// decimals in both directions.
        /// </summary>
        protected __VOFloat nActualSqm;
        protected __VOFloat nTreatmentHeight;
        protected __VOFloat nTreatmentCircumference;
        /// <summary>
        /// Rows of [level name, "no - value"] filled by GetLevelsAboveRoom on first use and then
        /// reused; LevelsAboveRoomText reads the same rows.
        /// </summary>
        protected __Array aLevelsAboveRoom;
        /// <summary>
        /// Rows of [name, sqm] read from room_sqm by LoadSqms; GetSqm, SetSqm and Measurements
        /// address them by 1-based row and column through Element.
        /// </summary>
        protected __Array aSqm;
        protected __Array aRoomNames;
        /// <summary>
        /// Comes from the hasanyequipmentlists column in _DoLoad and is overwritten by
        /// GetRoomEquipmentData with whether room_equipment_type returned any row.
        /// </summary>
        protected bool lHasAnyEquipmentList;

        /// <summary>
        /// Set by LoadSqms before its query runs, so a failed query isn't retried unless LoadSqms
        /// is called with lForce.
        /// </summary>
        protected bool lSqmLoaded;
        /// <summary>
        /// Guards aCachedMeasurements: GetMeasurement builds the list once while this is false, and
        /// the MeasurementsRead setter can reset it to force a rebuild.
        /// </summary>
        protected bool lMeasurementsRead;
        /// <summary>
        /// Mirrors the room's "deleted" column; Mark and Unmark change it only after their database
        /// statement succeeds.
        /// </summary>
        protected bool lMarked;
        /// <summary>
        /// Read through a subquery on the room_function_structure row the room's level points to. A
        /// value of 0 makes ProgrammedGrossSqm fall back to the net area.
        /// </summary>
        protected __VOFloat nGrossNetFactor;

        /// <summary>
        /// Measurement objects built by the Measurements property, searched by ID in
        /// GetMeasurement.
        /// </summary>
        protected __Array aCachedMeasurements;

        protected IfcSpace oIfcSpace;

        /// <summary>
        /// The level that owns the room. When set, the ProgrammedSqm setter keeps the level's
        /// SumProgrammedNetArea in step; Create assigns it right after the insert.
        /// </summary>
        protected RoomLevel oRoomLevel;

        /// <summary>
        /// The three dictionaries are filled together by GetRoomEquipmentData, keyed by equipment
        /// list type, and replaced with empty ones by ClearEquipmentCache; an empty
        /// _cacheStandardRoom is what triggers a refill.
        /// </summary>
        private IDictionary<EquipmentListType, int> _cacheStandardRoom;
        private IDictionary<EquipmentListType, int> _cacheType;
        private IDictionary<EquipmentListType, string> _cacheTypeText;

        private static __Array MakeArray(params __Usual[] aValues)
        {
            return new __Array(aValues);
        }

        /// <summary>
        /// Converts the 1-based row and column used in this class to the 0-based indices of
        /// __GetElement, e.g. Element(aSqm, 2, 1) reads indices [1, 0], the name in the second SQM
        /// row.
        /// </summary>
        private static __Usual Element(__Array aArray, int nRow, int nColumn)
        {
            return aArray.__GetElement(new int[] { nRow - 1, nColumn - 1 });
        }

        /// <summary>
        /// Same 1-based to 0-based conversion as Element, for writes; SetSqm and SetZone use it to
        /// update a cached cell after a successful database update.
        /// </summary>
        private static void SetElement(__Array aArray, int nRow, int nColumn, __Usual uValue)
        {
            aArray.__SetElement(uValue, new int[] { nRow - 1, nColumn - 1 });
        }

        /// <summary>
        /// Copies the current row of the query into the fields by column name. It expects the
        /// columns produced by Query, including the computed ones, and never moves the cursor. A
        /// null query only logs and returns false. The caller decides whether to close the query.
        /// </summary>
        public virtual bool _DoLoad(global::SQLQuery oQuery)
        {
            if (oQuery == null)
            {
                DebugOutput("ERROR - empty query");
                return false;
            }

            cName                       = FromDBToString(oQuery.FieldGetByName("name"));
            cCreatedBy                  = FromDBToString(oQuery.FieldGetByName("created_by"));
            cCreated                    = FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
            cRoomFunctionNumber         = FromDBToString(oQuery.FieldGetByName("room_func_no"));
            nLevel                      = FromDBToInt(oQuery.FieldGetByName("level"));
            nRFPType                    = FromDBToInt(oQuery.FieldGetByName("rfp_type"));
            nRFPStandardRoom            = FromDBToInt(oQuery.FieldGetByName("rfp_standard_room"));
            cDrawingNumber              = FromDBToString(oQuery.FieldGetByName("drawing_no"));
            cDrawingName                = FromDBToString(oQuery.FieldGetByName("drawing_name"));
            cArcitectNumber             = FromDBToString(oQuery.FieldGetByName("arcitect_no"));
            cUserRoomNumber             = FromDBToString(oQuery.FieldGetByName("user_room_no"));
            nProgrammedSqm              = FromDBToFloat(oQuery.FieldGetByName("programmed_sqm"));
            nGrossNetFactor             = FromDBToFloat(oQuery.FieldGetByName("gross_net_factor"));
            nActualSqm                  = FromDBToFloat(oQuery.FieldGetByName("actual_sqm"));
            nTreatmentCircumference     = FromDBToFloat(oQuery.FieldGetByName("treatment_circumference"));
            nTreatmentHeight            = FromDBToFloat(oQuery.FieldGetByName("treatment_height"));
            // The "deleted" column feeds lMarked (the room is marked as deleted in the database),
            // while lDeleted below is always reset to false for a freshly loaded object.
            lMarked                     = FromDBToLogic(oQuery.FieldGetByName("deleted"));
            cRFPCreated                 = FormatDateTimeString(oQuery.FieldGetDateTimeByName("rfp_created"));
            cRFPCreatedBy               = FromDBToString(oQuery.FieldGetByName("rfp_created_by"));
            cEquipmentCreated           = FormatDateTimeString(oQuery.FieldGetDateTimeByName("equipment_created"));
            cEquipmentCreatedBy         = FromDBToString(oQuery.FieldGetByName("equipment_created_by"));
            cDescription                = FromDBToString(oQuery.FieldGetByName("description"));
            cNote                       = FromDBToString(oQuery.FieldGetByName("room_note"));
            lHasAnyEquipmentList        = FromDBToLogic(oQuery.FieldGetByName("hasanyequipmentlists"));
            nRoomSurfaceTreatmentType   = FromDBToInt(oQuery.FieldGetByName("room_surface_treatment_type"));
            cRoomSurfaceTreatmentCreated = FormatDateTimeString(oQuery.FieldGetDateTimeByName("room_surface_treatment_created"));
            cRoomSurfaceTreatmentCreatedBy = FromDBToString(oQuery.FieldGetByName("room_surface_treatment_created_by"));
            nRoomSurfaceTreatmentStandardRoom = FromDBToInt(oQuery.FieldGetByName("room_surface_treatment_standard_room"));
            cRoomSurfaceTreatmentTypeText = FromDBToString(oQuery.FieldGetByName("room_surface_treatment_type_text"));
            // The select list calls room_rfp_type(r.id) without an alias, so the result column
            // takes the function's name, which is the name read here.
            cRFPTypeText                = FromDBToString(oQuery.FieldGetByName("room_rfp_type"));
            lDeleted                    = false;
            return true;
        }

        public static string Query
        {
            get
            {
                // Callers append their own WHERE or JOIN text to this string, so it has to end
                // with the FROM clause and the alias r. The computed columns (type texts,
                // gross/net factor and the equipment flag) are the extra names _DoLoad reads.
                return "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
                    "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, " +
                    "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
                    " FROM room r";
            }
        }

        public virtual __VOFloat ProgrammedGrossSqm
        {
            get
            {
                // A factor of 0 means none is set and the net figure is returned unchanged;
                // otherwise net times factor, e.g. 20 sqm with factor 1.25 gives 25.
                if (nGrossNetFactor == new __VOFloat(0d, 0, 0))
                {
                    return nProgrammedSqm;
                }
                else
                {
                    return nProgrammedSqm * nGrossNetFactor;
                }
            }
        }

        public override __VOFloat ProgrammedSqm
        {
            get
            {
                return nProgrammedSqm;
            }
            set
            {
                // Equal values do nothing, so no change event fires and the level total is
                // untouched.
                if (value != nProgrammedSqm)
                {
                    if (oRoomLevel != null)
                    {
                        // Only the difference is pushed to the level, so the level total stays the
                        // sum of its rooms: changing 12 to 15 adds 3 to SumProgrammedNetArea.
                        __VOFloat nDiff = value - nProgrammedSqm;
                        oRoomLevel.SumProgrammedNetArea = oRoomLevel.SumProgrammedNetArea + (decimal)nDiff.Value;
                    }
                    nProgrammedSqm = value;
                    OnPropertyChanged("ProgrammedSqm");
                }
            }
        }

        /// <summary>
        /// Create a Room object. When lLoad is set, the room is loaded from the given query,
        /// or from the database if no query is given.
        /// </summary>
        /// <param name="oProject">The Project object (for establishing DB connections, etc.)</param>
        /// <param name="oQuery">A query positioned on the row of the room.</param>
        public Room(int nId, Project oProject, global::SQLQuery oQuery, bool lLoad) : base(nId, oProject)
        {
            // Initialize strings
            cDrawingName    = "";
            cDrawingNumber  = "";
            cArcitectNumber = "";
            cRFPTypeText    = "";
            cUserRoomNumber = "";
            cDescription    = "";
            cRoomSurfaceTreatmentTypeText = "";
            cProjectNo      = "";
            cProjectName    = "";

            lSqmLoaded      = false;
            lMeasurementsRead = false;
            lMarked         = false;

            _cacheStandardRoom = new Dictionary<EquipmentListType, int>();
            _cacheType = new Dictionary<EquipmentListType, int>();
            _cacheTypeText = new Dictionary<EquipmentListType, string>();

            // SetZone builds its INSERT, UPDATE and DELETE statements from cZoneTable, so this
            // value decides which table room zones are written to.
            cZoneTable = "zone_room_map";
            cRoomDescriptionTable = "room_description";
            // With lLoad false the fields keep the defaults set above until the caller loads them.
            // With lLoad true and a null query, Load reads the row by nId.
            if (lLoad)
            {
                Load(oQuery);
            }
        }

        /// <summary>
        /// Create a Room object and load it from the database.
        /// </summary>
        public Room(int nId, Project oProject) : base(nId, oProject)
        {
            // Initialize strings
            cDrawingName    = "";
            cDrawingNumber  = "";
            cArcitectNumber = "";
            cRFPTypeText    = "";
            cUserRoomNumber = "";
            cDescription    = "";
            cRoomSurfaceTreatmentTypeText = "";
            cProjectNo      = "";
            cProjectName    = "";

            lSqmLoaded      = false;
            lMeasurementsRead = false;
            lMarked         = false;

            _cacheStandardRoom = new Dictionary<EquipmentListType, int>();
            _cacheType = new Dictionary<EquipmentListType, int>();
            _cacheTypeText = new Dictionary<EquipmentListType, string>();

            cZoneTable = "zone_room_map";
            cRoomDescriptionTable = "room_description";
            // The result of Load is not checked, so a room whose row can't be read keeps the
            // default values set above.
            Load((global::SQLQuery)null);
        }

        /// <summary>
        /// If the Room is marked as deleted, lMarked is set.
        /// </summary>
        public virtual bool IsMarked
        {
            get { return lMarked; }
        }

        public virtual int Level
        {
            get { return nLevel; }
        }

        public virtual string LevelsAboveRoomText
        {
            get
            {
                string result;

                result = "";
                // Called only to fill aLevelsAboveRoom; its return value is not needed here.
                GetLevelsAboveRoom("");

                int length = (int)ALen(aLevelsAboveRoom);

                // The rows are joined from last to first with " / ", e.g. rows [Building, "1 -
                // North"] and [Floor, "2 - Ground"] give "Floor: 2 - Ground / Building: 1 -
                // North".
                for (int i = length; i >= 1; i--)
                {
                    if (!Empty(result))
                    {
                        result += " / ";
                    }
                    result = result + (string)Element(aLevelsAboveRoom, i, 1) + ": " + (string)Element(aLevelsAboveRoom, i, 2);
                }
                return result;
            }
        }

        /// <summary>
        /// This method loads this Room object from the given query, or from the
        /// database when no query is given.
        /// </summary>
        /// <param name="oQueryIn">A query positioned on the row of the room, or null.</param>
        /// <returns>TRUE if the room was loaded, otherwise FALSE.</returns>
        public override bool Load(global::SQLQuery oQueryIn)
        {
            global::SQLQuery oQueryUse;
            bool lUse = true;
            bool lResult;

            // Without a query, the room is read by its own id, and exactly one row is required;
            // zero or several rows close the query and return false before _DoLoad runs.
            if (oQueryIn == null)
            {
                oQueryUse = new global::SQLQuery(oProject.Connection, Query + " WHERE r.id=?", MakeArray(nID));
                if (!oQueryUse.Success || oQueryUse.RowCount != 1)
                {
                    oQueryUse.Close();
                    return false;
                }
            }
            else
            {
                oQueryUse = oQueryIn;
                lUse = false;
            }
            lResult = _DoLoad(oQueryUse);
            // lUse is true only for a query opened here, so a caller's query is left open and
            // still positioned for the caller.
            if (lUse)
            {
                oQueryUse.Close();
            }
            // Runs after every load that reaches _DoLoad, so equipment data is re-read lazily
            // after any of the Create/Delete methods that reload the room.
            ClearEquipmentCache();
            return lResult;
        }

        public virtual bool LoadFromFuncNo(string cFuncNo)
        {
            // Finds the room by its room function number within this project by joining its level
            // to room_function_structure. Anything other than exactly one match returns false
            // without touching the fields.
            global::SQLQuery oQuery = new global::SQLQuery(oProject.Connection,
                Query + " JOIN room_function_structure f ON (r.level=f.id) WHERE room_func_no=? AND f.project_id=?",
                MakeArray(cFuncNo, oProject.Number));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            if (oQuery.RowCount != 1)
            {
                oQuery.Close();
                return false;
            }
            bool lResult = _DoLoad(oQuery);
            // The id is taken from the matched row after _DoLoad, so this object takes on the
            // identity of the found room. lHasChanged is cleared because the fields now equal the
            // stored values.
            nID = (int)oQuery.FieldGetByName("id");
            lHasChanged = false;
            oQuery.Close();
            return lResult;
        }

        /// <summary>
        /// This method gets the measurements (SQMs, heights, etc.) for this Room.
        /// </summary>
        /// <returns>An array containing Roommeasurement objects.</returns>
        public virtual __Array Measurements
        {
            get
            {
                __Array aResults = MakeArray();
                global::SQLQuery oQuery;

                // Fills aSqm on first use; its row count decides whether the first entry is a
                // total or the single programmed area.
                LoadSqms(false); // Also loads programmed sqm names

                Roommeasurement oFirstRow;
                int nSqmCount = (int)ALen(aSqm);

                // With named SQM parts, the first entry shows the total and is not editable,
                // because SetSqm recomputes ProgrammedSqm from the parts; without parts the
                // programmed area itself is the editable first entry.
                if (nSqmCount != 0)
                {
                    oFirstRow = new RoommeasurementProgrammedSqm(Lang.GetLang("LANG_TOTAL_PROG_SQM_LONG") + ":", this);
                    oFirstRow.Editable = false;
                }
                else
                {
                    oFirstRow = new RoommeasurementProgrammedSqm(Lang.GetLang("LANG_PROG_SQM_LONG") + ":", this);
                }
                AAdd(aResults, oFirstRow);

                for (int nRow = 1; nRow <= nSqmCount; nRow++)
                {
                    AAdd(aResults, new RoommeasurementSqm(Element(aSqm, nRow, 1), this));
                }

                AAdd(aResults, new RoommeasurementActualSqm(this));

                AAdd(aResults, new RoommeasurementHeight(this));
                AAdd(aResults, new RoommeasurementCircumference(this));

                // The extra measurement types are queried only when the project defines any. The
                // LEFT JOIN lists every type, with a null value where this room has none, ordered
                // by position and then name.
                if (ALen(oProject.RoomPreferencesManager.RoomMeasurementTypes) != 0)
                {
                    oQuery = new global::SQLQuery(oProject.Connection, "SELECT id, value, name FROM room_measurement_type t " +
                        "LEFT JOIN room_measurement m ON (t.id=m.type AND room_id=?) " +
                        "ORDER BY position,name", MakeArray(nID), false);
                    if (oQuery.Success)
                    {
                        while (!oQuery.EOF)
                        {
                            AAdd(aResults, new Roommeasurement(FromDBToInt(oQuery.FieldGetByName("id")), FromDBToString(oQuery.FieldGetByName("name")), FromDBToFloat(oQuery.FieldGetByName("value")), this));
                            oQuery.Skip(1);
                        }
                    }
                    oQuery.Close();
                }

                return aResults;
            }
        }

        /// <summary>
        /// Create a new Room on the given level.
        /// </summary>
        /// <param name="oRoomLevel">The level in which the new Room is created.</param>
        /// <returns>A new Room object, if successful, otherwise null.</returns>
        public static Room Create(RoomLevel oRoomLevel)
        {
            global::SQLQuery oQuery;
            int nRoomId;
            Room oRoom;

            // The id is drawn from room_id_seq first, then inserted with the level. If either
            // statement fails, null is returned and no Room object exists.
            oQuery = new global::SQLQuery(oRoomLevel.Project.Connection, "SELECT nextval(?)", MakeArray("room_id_seq"));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return null;
            }

            nRoomId = (int)oQuery.FieldGet(1);

            oQuery.Close();

            oQuery = new global::SQLQuery(oRoomLevel.Project.Connection, "INSERT INTO room (id, level) VALUES (?, ?)", MakeArray(nRoomId, oRoomLevel.ID));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return null;
            }

            oQuery.Close();

            // This constructor loads the new row by id, so the returned object reflects what the
            // insert produced before RoomLevel is attached.
            oRoom = new Room(nRoomId, oRoomLevel.Project);
            oRoom.RoomLevel = oRoomLevel;
            return oRoom;
        }

        public override ArticleOccurrence CreateOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType)
        {
            RoomArticleOccurrence oNewOccurrence;
            string cOwner;

            // A new occurrence starts flagged as new and editable, with the project's default
            // priority.
            oNewOccurrence                      = new RoomArticleOccurrence(oItem, oOccursIn, oListType, oProject);

            oNewOccurrence.IsNew                = true;
            oNewOccurrence.Editable             = true;
            oNewOccurrence.Priority             = oProject.GetDefaultPriority();

            // The owner is set only when the default-owner preference is non-empty; otherwise it
            // keeps whatever RoomArticleOccurrence starts with.
            cOwner = oProject.AppData.GetPreferenceValue("default-owner");
            if (!Empty(cOwner))
            {
                oNewOccurrence.Owner            = cOwner;
            }

            return oNewOccurrence;
        }

        private void ClearEquipmentCache(params __Usual[] args)
        {
            // New empty dictionaries make _cacheStandardRoom.Count zero, which is the signal for
            // GetRoomEquipmentData to query again on next use.
            _cacheTypeText = new Dictionary<EquipmentListType, string>();
            _cacheStandardRoom = new Dictionary<EquipmentListType, int>();
            _cacheType = new Dictionary<EquipmentListType, int>();
        }

        public virtual bool CreateUniqueEquipment(EquipmentListType oListType)
        {
            global::SQLQuery oQuery;
            // The room id is passed as a string. On success the whole room is reloaded, which also
            // clears the equipment caches; on failure only the caches are cleared.
            oQuery = new global::SQLQuery(oProject.Connection, "SELECT create_unique_equipment(?, ?)", MakeArray(AsString(nID), oListType.Id));
            if (oQuery.Success)
            {
                Load((global::SQLQuery)null);
                oQuery.Close();
                return true;
            }
            else
            {
                oQuery.Close();
                ClearEquipmentCache();
                return false;
            }
        }

        public override int EquipmentTypeFor(EquipmentListType oListType)
        {
            // Returns -1 for a null list type or one not present in the cache. A configured type
            // without a room_equipment_type row returns 0, as GetRoomEquipmentData pre-fills it.
            if (oListType == null)
            {
                return -1;
            }
            GetRoomEquipmentData();
            if (!_cacheType.ContainsKey(oListType))
            {
                return -1;
            }
            return _cacheType[oListType];
        }

        public virtual void CreateUniqueRFP(params __Usual[] args)
        {
            global::SQLQuery oQuery;
            // Like the other Create* methods below, this calls a database function with the room
            // id as text, ignores whether it succeeded, and reloads the room so the type, standard
            // room and text fields reflect the result.
            oQuery = new global::SQLQuery(oProject.Connection, "SELECT create_unique_rfp(?)", MakeArray(AsString(nID)));
            oQuery.Close();
            Load((global::SQLQuery)null);
        }

        public virtual void CreateDerivedRFP(__Usual nStdRoomId)
        {
            global::SQLQuery oQRY;
            // The standard room id is passed through as given, next to the room id as text.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_dependent_rfp(?, ?)", MakeArray(AsString(nID), nStdRoomId));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual void CreateStandardRFP(int nStdRoomId)
        {
            global::SQLQuery oQRY;
            // Same pattern as CreateDerivedRFP, calling create_inherited_rfp with an int standard
            // room id.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_inherited_rfp(?, ?)", MakeArray(AsString(nID), nStdRoomId));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual void CreateUniqueRoomSurfaceTreatment(params __Usual[] args)
        {
            global::SQLQuery oQRY;
            // Same create-then-reload pattern, for the room surface treatment.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_unique_room_surface_treatment(?)", MakeArray(AsString(nID)));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual void CreateDerivedRoomSurfaceTreatment(__Usual nStdRoomId)
        {
            global::SQLQuery oQRY;
            // Same pattern as CreateDerivedRFP, calling create_dependent_room_surface_treatment.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_dependent_room_surface_treatment(?, ?)", MakeArray(AsString(nID), nStdRoomId));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual void CreateStandardRoomSurfaceTreatment(int nStdRoomId)
        {
            global::SQLQuery oQRY;
            // Same pattern, calling create_inherited_room_surface_treatment.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_inherited_room_surface_treatment(?, ?)", MakeArray(AsString(nID), nStdRoomId));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual string AreaUnit
        {
            get
            {
                if (oProject == null)
                {
                    // Without a project there's no unit to read, so a placeholder is shown
                    // instead.
                    return "??";
                }
                else
                {
                    return oProject.AreaUnit;
                }
            }
        }

        public virtual __VOFloat ActualSqm
        {
            get
            {
                // Reads are rounded to two decimals, so 12.345 stored shows as 12.35 or 12.34
                // depending on Round's rule, never more digits.
                return (__VOFloat)Round(nActualSqm, 2);
            }
            set
            {
                // Rounding before the comparison means 12.341 on a room holding 12.34 counts as no
                // change and leaves lHasChanged untouched.
                value = (__VOFloat)Round(value, 2);
                if (value != nActualSqm)
                {
                    lHasChanged = true;
                    nActualSqm  = value;
                }
            }
        }

        public virtual void Mark(string cTS)
        {
            global::SQLQuery oQuery;
            // delete_room takes the room id as text and the caller's timestamp string. lMarked is
            // only set if that call succeeded.
            oQuery = new global::SQLQuery(oProject.Connection, "SELECT delete_room(?,?)", MakeArray(AsString(nID), cTS));
            if (oQuery.Success)
            {
                lMarked = true;
            }
            oQuery.Close();
        }

        public virtual RoomLevel RoomLevel
        {
            get
            {
                return oRoomLevel;
            }
            set
            {
                oRoomLevel = value;
            }
        }

        public virtual bool DeleteImages(params __Usual[] args)
        {
            global::SQLQuery oQuery;
            // Removes this room's own image rows only; standard room images shown by Images are
            // not touched.
            oQuery = new global::SQLQuery(oProject.Connection, "DELETE FROM room_image WHERE room_id = ?", MakeArray(ID), false);
            bool lSuccess = oQuery.Success;
            oQuery.Close();
            return lSuccess;
        }

        public override __Array GetFiles(params __Usual[] args)
        {
            global::SQLQuery oq1;
            __Array aReturn, aFiles;
            FileRecord oFile;
            FileServiceManager oFileService;
            string cq;
            oFileService = oProject.FileServiceManager;
            aReturn = MakeArray();
            aFiles = MakeArray(nID);
            cq = "SELECT * FROM room_file JOIN room_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE room_id = ? ";
            // For RFP types 2 and 3 the standard room's files are added with UNION ALL. The second
            // id appended to aFiles matches the second placeholder, so the parameter order follows
            // the order of the SELECTs.
            if (base.RFPType == 2 || base.RFPType == 3)
            {
                cq = cq + " UNION ALL ";
                cq = cq + "SELECT * FROM standard_room_file JOIN standard_room_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE room_id = ? ";
                AAdd(aFiles, RFPStandardRoom);
            }

            cq = cq + " ORDER BY document_name ";
            oq1 = new global::SQLQuery(oProject.Connection, cq, aFiles, false);
            if (!oq1.Success)
            {
                oq1.Close();
                return null;
            }
            while (!oq1.EOF)
            {
                // Rows belonging to this room become RoomFile objects; every other row came from
                // the standard room.
                if (oq1.FieldGetByName("room_id") == (__Usual)nID)
                {
                    oFile = new RoomFile(oq1.FieldGetByName("fileid"), this, oProject);
                }
                else
                {
                    // Standard room files are read-only here and get overlay icon 2 to set them
                    // apart in the list.
                    oFile = new StandardRoomFile((int)oq1.FieldGetByName("fileid"), this, oProject);
                    oFile.ReadOnly = true;
                    oFile.OverlayIconIndex = 2;
                }
                oFile.Load(oq1);
                oFile.FileServiceManager = oFileService;
                AAdd(aReturn, oFile);
                oq1.Skip(1);
            }
            oq1.Close();
            return aReturn;
        }

        public override FileRecord NewFile(params __Usual[] args)
        {
            FileServiceManager oFileService = oProject.FileServiceManager;
            // Id 0 marks a file record not yet stored; it shares the project's file service like
            // the loaded ones.
            RoomFile oFile = new RoomFile(0, this, oProject);
            oFile.FileServiceManager = oFileService;
            return oFile;
        }

        public override __Array GetArticleOccurrences(bool lIncludeSubArticles, FieldQueryParts oQueryParts, EquipmentListType oListType)
        {
            RoomArticleOccurrence oOccurrence;
            global::SQLQuery oQry;
            OfferedArticle oOffered;
            __Array aReturn;
            string cStatus;
            string cOfferedArticleNo;
            string cOfferedArticleName;
            string cPurchaseFunction;
            int nArticleId;
            Article oArticle;
            HashMap oTmpHashMap;
            string cq;
            __Array aQ;

            // Get the base-parts of the query for finding this
            // Room object's occurrences.
            cq = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, " +
                "tendergroup_name(a.tender_id) as tender_level_name, " +
                "(select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, " +
                "(SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count ," +
                " ps.id as ps_id, ps.*, oa.article_no as offered_article_no, oa.article_name as offered_article_name, oa.alternative_no, oa.oa_status, " +
                "\tsub_parent.article_func_no as sub_parent_article_func_no, " +
                "\tto_char(a.price, '9G999G999G999') as price_char,  " +
                "  part_of_a.article_func_no as part_of_no, swapped_article.article_func_no as swapped_article_func_no, ret.type as equipment_type_code ";

            // The tender lock column and its join are added only when TenderRights is below 4, so
            // the select list and the joins always change together.
            if (oProject.User.TenderRights < 4)
            {
                cq = cq + ", tender.locked as tender_lock";
            }

            // Extra select columns from oQueryParts go in before FROM; their values are read back
            // later by the names in SelectAs.
            if (oQueryParts != null)
            {
                cq = cq + oQueryParts.Select;
            }
            // With a list type, purchase_occurrence gets four arguments including that type's id;
            // without one it gets three and rows of all list types come back.
            if (oListType != null)
            {
                cPurchaseFunction = "purchase_occurrence(?, ?, ?, ?)";
                aQ = MakeArray("room", nID, oListType.Id, oProject.Number);
            }
            else
            {
                cPurchaseFunction = "purchase_occurrence(?, ?, ?)";
                aQ = MakeArray("room", nID, oProject.Number);
            }
            cq = cq + " FROM " + cPurchaseFunction + " ps " +
                "LEFT JOIN article a USING (article_id) " +
                "LEFT JOIN room_equipment_type ret ON (ps.room_id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) " +
                "LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                "LEFT JOIN article_tender_structure t ON a.tender_id=t.level_id " +
                "LEFT JOIN offered_article_limited oa ON (ps.offered_article_id = oa.offered_article_id) " +
                "LEFT JOIN article sub_parent ON (ps.sub_article_parent_id = sub_parent.article_id) " +
                "LEFT JOIN offered_article_limited part_of_oa ON (oa.part_of=part_of_oa.offered_article_id) " +
                "LEFT JOIN article part_of_a ON (part_of_oa.article_id= part_of_a.article_id) " +
                "LEFT JOIN article swapped_article ON (ps.original_article_id = swapped_article.article_id) ";
            if (oProject.User.TenderRights < 4)
            {
                cq = cq + "LEFT JOIN tender ON ps.tender_id=tender.tender_id ";
            }

            // Join parameters are appended after the purchase_occurrence arguments, matching the
            // order of the placeholders in the finished SQL.
            if (oQueryParts != null)
            {
                cq = cq + oQueryParts.Join;
                aQ = ArrayMerge(aQ, oQueryParts.JoinParams);
            }

            // This ORDER BY only fixes the order in which rows are read; the returned array is
            // re-sorted by OrderString after the loop.
            cq = cq + " ORDER BY COALESCE(part_of_a.article_func_no || COALESCE(a.article_func_no, oa.article_no, '/'), " +
                "a.article_func_no || '.' || oa.alternative_no, " +
                "sub_parent.article_func_no||ps.quantity_id|| a.article_func_no, " +
                "a.article_func_no||ps.quantity_id)" +
                ", ps.planned_priority";

            oQry = new global::SQLQuery(oProject.Connection, cq, aQ, false);

            if (!oQry.Success)
            {
                oQry.Close();
                return MakeArray();
            }

            aReturn = MakeArray();
            oTmpHashMap = new HashMap();

            while (!oQry.EOF)
            {
                oArticle = null;
                // Don't include purchase occurrence rows
                // originating from the article_sub_article list of
                // the own article if requested.
                if (__StringEquals(AsString(oQry.FieldGetByName("table_name")), "article_sub_article") && !lIncludeSubArticles)
                {
                    oQry.Skip(1);
                    continue;
                }
                // Rows with a null article_id keep oArticle null. Rows with one share a single
                // Article object per id through oTmpHashMap, so an article occurring several times
                // is built from the first of its rows only.
                if (__Usual.__InexactNotEquals(oQry.FieldGetByName("article_id"), __Usual._NIL))
                {
                    nArticleId = FromDBToInt(oQry.FieldGetByName("article_id"));
                    if (oTmpHashMap.ContainsKey((uint)nArticleId))
                    {
                        oArticle = (Article)__Usual.ToObject(oTmpHashMap.Get((uint)nArticleId));
                    }
                    else
                    {
                        oArticle = new Article(nArticleId, oProject, oQry, true);
                        oTmpHashMap.Put((uint)nArticleId, oArticle);
                    }
                }
                // Without a requested list type, each occurrence gets the type named by its own
                // row's equipment_list_type_id.
                if (oListType != null)
                {
                    oOccurrence = new RoomArticleOccurrence(oArticle, this, oListType, oProject);
                }
                else
                {
                    oOccurrence = new RoomArticleOccurrence(oArticle, this, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQry.FieldGetIntByName("equipment_list_type_id")), oProject);
                }
                oOccurrence.Load(oQry);
                // Rows linked to an offered article get a status text and an OfferedArticle. With
                // number 12 and name Chair the status gets the agreement text followed by ": 12 -
                // Chair"; with only one of them there's no dash.
                if (__Usual.__InexactNotEquals(oQry.FieldGetByName("offered_article_id"), __Usual._NIL))
                {
                    cOfferedArticleNo = FromDBToString(oQry.FieldGetByName("offered_article_no"));
                    cOfferedArticleName = FromDBToString(oQry.FieldGetByName("offered_article_name"));

                    cStatus = Lang.GetLang("LANG_ARTICLE_IN_AGREEMENT");
                    if (!Empty(cOfferedArticleNo) || !Empty(cOfferedArticleName))
                    {
                        cStatus = cStatus + ": " +
                            cOfferedArticleNo +
                            (!Empty(cOfferedArticleNo) && !Empty(cOfferedArticleName) ? " - " : "") +
                            cOfferedArticleName;
                    }

                    oOccurrence.Status = AppendTextWithComma(oOccurrence.Status, cStatus);

                    oOffered                    = new OfferedArticle(FromDBToInt(oQry.FieldGetByName("offered_article_id")), oProject, null, oArticle);
                    oOffered.ModelNo            = FromDBToString(oQry.FieldGetByName("offered_article_no"));
                    oOffered.Name               = FromDBToString(oQry.FieldGetByName("offered_article_name"));
                    oOffered.AlternativeToNo    = FromDBToString(oQry.FieldGetByName("alternative_no"));
                    oOffered.PartOfArticleNumber = FromDBToString(oQry.FieldGetByName("part_of_no"));
                    oOffered.Status             = FromDBToString(oQry.FieldGetByName("oa_status"));
                    oOffered.Agreement          = new Agreement(oQry.FieldGetByName("agreement_id"), 0, oQry.FieldGetByName("tender_id"), "", "", oProject);
                    oOccurrence.OfferedArticle  = oOffered;
                }

                // Each dynamic field pairs the field cache at a given index with the column at the
                // same index in SelectAs, so both arrays must line up.
                if (oQueryParts != null)
                {
                    for (int nCount = 1; nCount <= (int)ALen(oQueryParts.SelectAs); nCount++)
                    {
                        oOccurrence.AddDynData((FieldCache)__Usual.ToObject(oQueryParts.FieldCaches.__GetElement(nCount - 1)), oQry.FieldGetByName((string)oQueryParts.SelectAs.__GetElement(nCount - 1)));
                    }
                }

                // Rows without a quantity are skipped when their status index is 2.
                if (oQry.FieldGetByName("quantity_id") == __Usual._NIL)
                {
                    if (oOccurrence.StatusIndex == 2)
                    {
                        oQry.Skip(1);
                        continue;
                    }
                }
                // Rows with status index 4 and a quantity of 0 are skipped too.
                if (oOccurrence.StatusIndex == 4 && oOccurrence.Quantity == 0)
                {
                    oQry.Skip(1);
                    continue;
                }
                AAdd(aReturn, oOccurrence);
                oQry.Skip(1);
            }

            // Calculate sub-order for all occurrences.
            int nOccurrenceCount = (int)ALen(aReturn);
            // Sub-order strings are computed only after all rows are collected, because
            // GetSubOrderString looks at the whole result array.
            for (int nCount = 1; nCount <= nOccurrenceCount; nCount++)
            {
                RoomArticleOccurrence oRAOcc;
                oRAOcc = (RoomArticleOccurrence)__Usual.ToObject(aReturn.__GetElement(nCount - 1));
                oRAOcc.OrderString = oRAOcc.GetSubOrderString(string.Empty, aReturn);
            }

            // OrderStringSortBlock returns true when the left OrderString is smaller, so the
            // result is in ascending OrderString order.
            aReturn = ASort(aReturn, __Usual._NIL, __Usual._NIL, new OrderStringSortBlock());
            oQry.Close();
            return aReturn;
        }

        public __Array GetOccurrences(FieldQueryParts oQueryParts, EquipmentListType oListType)
        {
            return GetArticleOccurrences(false, oQueryParts, oListType);
        }

        public __Array GetOccurrencesWithSubArticles(FieldQueryParts oQueryParts, EquipmentListType oListType)
        {
            return GetArticleOccurrences(true, oQueryParts, oListType);
        }

        public virtual IList<RoomArticleOccurrence> GetOccurrencesWithSubArticles2(EquipmentListType oListType)
        {
            __Array aArray;
            IList<RoomArticleOccurrence> oRet;
            aArray = GetArticleOccurrences(true, null, oListType);
            // Same data as GetOccurrencesWithSubArticles without extra query parts, converted from
            // the __Array into a typed list.
            oRet = Utils.ObjectArrayToList<RoomArticleOccurrence>((object[])ToDotNetArray(aArray));
            return oRet;
        }

        /// <summary>
        /// Returns the RFP type in text format, as loaded together with the room.
        /// </summary>
        /// <returns>A text string version of the RFP type.</returns>
        public virtual string RFPTypeText
        {
            get
            {
                return cRFPTypeText;
            }
        }

        /// <summary>
        /// This method sets the value of a measurement of this Room and saves it
        /// if it has changed.
        /// </summary>
        /// <param name="nTypeId">The measurement type to set.</param>
        /// <param name="nVal">The new value.</param>
        public virtual void SetMeasurementValue(int nTypeId, __VOFloat nVal)
        {
            Roommeasurement oMeasurement;
            // An unknown measurement type is ignored. A known one is saved only when assigning the
            // value flagged it as changed.
            oMeasurement = GetMeasurement(nTypeId);
            if (oMeasurement == null)
            {
                return;
            }
            oMeasurement.Value = nVal;
            if (oMeasurement.HasChanged)
            {
                oMeasurement.Save();
            }
        }

        public sealed override void LoadZoneInfo()
        {
            // lZonesLoaded is set before the query runs, so zones are read once per object even if
            // the query fails and aZones stays as it was.
            if (!lZonesLoaded)
            {
                lZonesLoaded = true;
                global::SQLQuery oQuery;
                // Own zones come back as editable. Zones of the standard room are added as not
                // editable, but only when the room's rfp_type is 2 or 3.
                oQuery = new global::SQLQuery(oProject.Connection, " " +
                    "SELECT zone, zone_type,TRUE as editable " +
                    "FROM zone_room_map WHERE room=? " +
                    "UNION ALL " +
                    "SELECT zone,zone_type,FALSE as editable " +
                    "FROM zone_std_room_map m, room r " +
                    "WHERE r.id=? " +
                    "AND m.room=r.rfp_standard_room AND (r.rfp_type='2' OR r.rfp_type='3')",
                    MakeArray(nID, nID));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return;
                }
                aZones = MakeArray();
                while (!oQuery.EOF)
                {
                    // Each zone row is [zone type, zone name, editable]; GetZoneEditableStatus and
                    // SetZone index it by those positions.
                    AAdd(aZones, MakeArray(FromDBToString(oQuery.FieldGetByName("zone_type")), FromDBToString(oQuery.FieldGetByName("zone")), FromDBToLogic(oQuery.FieldGetByName("editable"))));
                    oQuery.Skip(1);
                }
                oQuery.Close();
            }
        }

        /// <summary>
        /// This method loads the SQM values of this Room, once or again when forced.
        /// </summary>
        public virtual void LoadSqms(bool lForce)
        {
            // Runs once per object unless forced; a failed query returns with the flag already set
            // and aSqm unchanged.
            if (!lSqmLoaded || lForce)
            {
                lSqmLoaded = true;
                global::SQLQuery oQuery;
                oQuery = new global::SQLQuery(oProject.Connection, "SELECT name, sqm FROM room_sqm WHERE room=?", MakeArray(nID));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return;
                }
                // aSqm is replaced rather than appended to, so a forced reload drops parts no
                // longer in room_sqm.
                aSqm = MakeArray();
                while (!oQuery.EOF)
                {
                    AAdd(aSqm, MakeArray(FromDBToString(oQuery.FieldGetByName("name")), FromDBToFloat(oQuery.FieldGetByName("sqm"))));
                    oQuery.Skip(1);
                }
                oQuery.Close();
            }
        }

        /// <summary>
        /// The actual SQM of this Room as a double.
        /// </summary>
        public virtual double ActualSqmAsDouble
        {
            get
            {
                return ActualSqm.Value;
            }
            set
            {
                // The comparison goes through the rounded ActualSqm, so a value equal after
                // rounding raises no change event.
                if (ActualSqm != (__VOFloat)value)
                {
                    ActualSqm = (__VOFloat)value;
                    OnPropertyChanged("ActualSqmAsDouble");
                }
            }
        }

        public virtual bool MeasurementsRead
        {
            set
            {
                // Setting false makes the next GetMeasurement rebuild aCachedMeasurements from the
                // database.
                lMeasurementsRead = value;
            }
        }

        private int ScanSqm(string cType)
        {
            int nCount = (int)ALen(aSqm);
            for (int nRow = 1; nRow <= nCount; nRow++)
            {
                // Names are compared after trimming both sides, so " Office " finds "Office". The
                // 1-based row of the first match is returned, 0 if none.
                if (AllTrim((string)Element(aSqm, nRow, 1)) == AllTrim(cType))
                {
                    return nRow;
                }
            }
            return 0;
        }

        /// <summary>
        /// This method gets an SQM value from the array of SQMs. The SQM values are
        /// loaded once in a single query to the database.
        /// </summary>
        /// <param name="cType">The SQM type to get.</param>
        /// <returns>The SQM value. If the SQM type doesn't exist, 0 will be returned.</returns>
        public virtual __VOFloat GetSqm(string cType)
        {
            int nRow;
            LoadSqms(false);
            // A missing part name logs an error and yields 0 rather than failing, so callers can't
            // tell a missing part from a zero area.
            if ((nRow = ScanSqm(cType)) > 0)
            {
                return (__VOFloat)Element(aSqm, nRow, 2);
            }
            else
            {
                DebugOutput("ERROR: WRONG SQM TYPE ", cType);
                return new __VOFloat(0d, 0, 0);
            }
        }

        /// <summary>
        /// This method returns the 'arcitekt nr.' (arcitect number) of this Room object.
        /// </summary>
        /// <returns>A string containing the arcitect number.</returns>
        public virtual string ArcitectNumber
        {
            get
            {
                return cArcitectNumber;
            }
            set
            {
                if (!StrEquals(value, cArcitectNumber))
                {
                    lHasChanged = true;
                    cArcitectNumber = value;
                }
            }
        }

        public override string ChangedBy
        {
            get
            {
                // An empty value triggers a lookup in log_room, which also fills cChanged.
                if (Empty(cChangedBy))
                {
                    GetLastChanged();
                }
                return cChangedBy;
            }
        }

        public override void GetLastChanged(params __Usual[] args)
        {
            global::SQLQuery oQRY;
            // Picks the log row with the latest time for this room; if several share that time,
            // the first one returned wins.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT username, time FROM log_room WHERE time=(SELECT MAX(time) FROM log_room WHERE room=?) AND room=?", MakeArray(nID, nID));
            if (!oQRY.Success)
            {
                oQRY.Close();
                return;
            }
            if (!oQRY.EOF)
            {
                cChanged = FormatDateTimeString(oQRY.FieldGetDateTimeByName("time"));
                cChangedBy = FromDBToString(oQRY.FieldGetByName("username"));
            }
            else
            {
                // A room with no log rows counts as last changed by its creator at its creation
                // time.
                cChanged = cCreated;
                cChangedBy = cCreatedBy;
            }
            oQRY.Close();
        }

        public virtual Roommeasurement GetMeasurement(int nTypeId)
        {
            Roommeasurement oMeasurement;
            // The measurements are built once through the Measurements property and cached; later
            // edits made directly in the database aren't seen until MeasurementsRead is set false.
            if (!lMeasurementsRead)
            {
                lMeasurementsRead = true;
                aCachedMeasurements = Measurements;
            }
            int nCount = (int)ALen(aCachedMeasurements);
            for (int nMsIncr = 1; nMsIncr <= nCount; nMsIncr++)
            {
                oMeasurement = (Roommeasurement)__Usual.ToObject(aCachedMeasurements.__GetElement(nMsIncr - 1));
                // Entries are matched on their ID against the requested type id, and the first
                // match is returned; null means no such type.
                if (oMeasurement.ID == nTypeId)
                {
                    return oMeasurement;
                }
            }
            return null;
        }

        /// <summary>
        /// This method copies an existing Standard Room RFP to this Room object.
        /// </summary>
        /// <param name="nStdRoomId">The ID for the Standard Room RFP.</param>
        public virtual void CreateCopiedRFP(__Usual nStdRoomId)
        {
            global::SQLQuery oQRY;
            // Same create-then-reload pattern as the other Create* methods, calling
            // create_copied_rfp.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_copied_rfp(?, ?)", MakeArray(AsString(nID), nStdRoomId));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual string DrawingNumber
        {
            get
            {
                return cDrawingNumber;
            }
            set
            {
                if (!StrEquals(value, cDrawingNumber))
                {
                    lHasChanged = true;
                    cDrawingNumber = value;
                }
            }
        }

        /// <summary>
        /// This method adds room surfaces treatment from a Standard Room to this Room Object
        /// </summary>
        /// <param name="nStdRoomId">The ID for the Standard Room.</param>
        public virtual void CreateCopiedRoomSurfaceTreatment(__Usual nStdRoomId)
        {
            global::SQLQuery oQRY;
            // Same create-then-reload pattern, calling create_copied_room_surface_treatment.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_copied_room_surface_treatment(?, ?)", MakeArray(AsString(nID), nStdRoomId));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        /// <summary>
        /// This method creates the equipment list of the given type for this Room
        /// from the equipment list of a standard Room.
        /// </summary>
        public virtual void CreateDerivedEquipment(__Usual nStdRoomId, EquipmentListType oListType)
        {
            global::SQLQuery oQRY;
            // The list type's id is the third argument; the reload afterwards clears the equipment
            // caches so HasEquipmentList sees the new list.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_dependent_equipment(?, ?, ?)", MakeArray(AsString(nID), nStdRoomId, oListType.Id));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        public virtual void CreateStandardEquipment(int nStdRoomId, EquipmentListType oListType)
        {
            global::SQLQuery oQRY;
            // Same as CreateDerivedEquipment but calling create_inherited_equipment with an int
            // standard room id.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT create_inherited_equipment(?, ?, ?)", MakeArray(AsString(nID), nStdRoomId, oListType.Id));
            oQRY.Close();
            Load((global::SQLQuery)null);
        }

        /// <summary>
        /// This method deletes the rooms equipment list of the given type.
        /// </summary>
        public virtual bool DeleteEquipment(EquipmentListType oListType)
        {
            global::SQLQuery oQRY;
            // Users whose EquipmentRights value is above 2 get an error box and nothing is
            // deleted.
            if (oProject.User.EquipmentRights > 2)
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, Lang.GetLang("LANG_NO_EQUIPMENT_RIGHTS_ADMIN")).Show();
                return false;
            }
            // The room is reloaded whatever the outcome, so cached equipment data is refreshed;
            // the returned flag is the delete call's success.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT delete_equipment(?, ?)", MakeArray(ID, oListType.Id), false);
            bool lSuccess = oQRY.Success;
            oQRY.Close();
            Load((global::SQLQuery)null);
            return lSuccess;
        }

        public virtual bool DeleteRFP(params __Usual[] args)
        {
            global::SQLQuery oQRY;
            // Same rights check as DeleteEquipment, using RoomRights.
            if (oProject.User.RoomRights > 2)
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, Lang.GetLang("LANG_NO_RFP_RIGHTS_ADMIN")).Show();
                return false;
            }
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT delete_rfp(?)", MakeArray(ID), false);
            bool lSuccess = oQRY.Success;
            oQRY.Close();
            Load((global::SQLQuery)null);
            return lSuccess;
        }

        public virtual bool DeleteRoomSurfaceTreatment(params __Usual[] args)
        {
            global::SQLQuery oQRY;
            // Same rights check, using RoomSurfaceTreatmentRights.
            if (oProject.User.RoomSurfaceTreatmentRights > 2)
            {
                new Vulcan.VO.ErrorBox(__Usual._NIL, Lang.GetLang("LANG_NO_RST_RIGHTS_ADMIN")).Show();
                return false;
            }
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT delete_room_surface_treatment(?)", MakeArray(ID), false);
            bool lSuccess = oQRY.Success;
            oQRY.Close();
            Load((global::SQLQuery)null);
            return lSuccess;
        }

        public virtual string Label
        {
            get
            {
                string cLabel;
                // e.g. function number "1.02" and FullName "Office, north" give "1.02 - Office,
                // north".
                cLabel = RoomFunctionNumber + " - " + FullName;
                return cLabel;
            }
        }

        public virtual bool HasAnyEquipmentLists
        {
            get
            {
                return lHasAnyEquipmentList;
            }
        }

        /// <summary>
        /// This method returns the 'beskrivelse' (description) of this Room object.
        /// </summary>
        /// <returns>A string containing the description.</returns>
        public virtual string Description
        {
            get
            {
                return cDescription;
            }
            set
            {
                if (!StrEquals(value, cDescription))
                {
                    cDescription = value;
                    // FullName is built from the description, so bound views are told that both
                    // changed.
                    OnPropertyChanged("Description");
                    OnPropertyChanged("FullName");
                }
            }
        }

        public virtual int EquipmentStandardRoomFor(EquipmentListType oListType)
        {
            GetRoomEquipmentData();
            int nID;
            // Reads the standard room id cached for this list type by GetRoomEquipmentData;
            // configured types without a room row give 0.
            nID = _cacheStandardRoom[oListType];
            return nID;
        }

        public virtual string DrawingName
        {
            get
            {
                return cDrawingName;
            }
            set
            {
                if (!StrEquals(value, cDrawingName))
                {
                    lHasChanged = true;
                    cDrawingName = value;
                }
            }
        }

        private void GetRoomEquipmentData(params __Usual[] args)
        {
            // Runs the query only while the cache is empty; ClearEquipmentCache empties it again
            // after loads.
            if (_cacheStandardRoom.Count == 0)
            {
                // Every configured list type is first given 0 and an empty text, so types without
                // a row still have entries and EquipmentTypeFor returns 0 for them.
                foreach (EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
                {
                    _cacheStandardRoom[oListType] = 0;
                    _cacheType[oListType] = 0;
                    _cacheTypeText[oListType] = string.Empty;
                }
                global::SQLQuery oQRY;
                oQRY = new global::SQLQuery(oProject.Connection, "SELECT *, room_equipment_type(room_id, equipment_list_type_id) as type_text FROM room_equipment_type WHERE room_id = ?", MakeArray(ID), false);
                if (oQRY.Success)
                {
                    // Refreshes the flag loaded by _DoLoad from the same table.
                    lHasAnyEquipmentList = oQRY.RowCount > 0;
                    while (!oQRY.EOF)
                    {
                        EquipmentListType oListType;
                        oListType = oProject.RoomPreferencesManager.EquipmentListTypeByID(oQRY.FieldGetIntByName("equipment_list_type_id"));
                        // Rows whose list type id isn't among the project's configured types are
                        // skipped.
                        if (oListType != null)
                        {
                            _cacheStandardRoom[oListType] = oQRY.FieldGetIntByName("standard_room_id");
                            _cacheType[oListType] = oQRY.FieldGetIntByName("type");
                            _cacheTypeText[oListType] = oQRY.FieldGetStringByName("type_text");
                        }
                        oQRY.Skip(1);
                    }
                }
                oQRY.Close();
            }
        }

        public override string EquipmentTypeTextFor(EquipmentListType oListType)
        {
            if (oListType == null)
            {
                return "";
            }
            GetRoomEquipmentData();
            // _cacheType and _cacheTypeText are filled with the same keys, so the check on one
            // covers the other.
            if (!_cacheType.ContainsKey(oListType))
            {
                return "";
            }
            return _cacheTypeText[oListType];
        }

        /// <summary>
        /// Returns the full name of the room (name+description). This method DOES NOT do any
        /// pulls, but should only be used for displaying the Room to the user.
        /// </summary>
        /// <returns>A string containing the name and, if any, the description.</returns>
        public virtual string FullName
        {
            get
            {
                // The description is appended only when non-empty: name "Office" with description
                // "north" gives "Office, north", without one just "Office".
                return cName + (Empty(cDescription) ? "" : ", " + cDescription);
            }
        }

        public virtual int RoomSurfaceTreatmentStandardRoom
        {
            get { return nRoomSurfaceTreatmentStandardRoom; }
        }

        public override string Name
        {
            get
            {
                return cName;
            }
            set
            {
                if (!StrEquals(cName, value))
                {
                    cName = value;
                    OnPropertyChanged("Name");
                    OnPropertyChanged("FullName");
                }
            }
        }

        public override void GetLastChangedEquipment(EquipmentListType oListType)
        {
            global::SQLQuery oQRY;
            // The created values come from room_equipment_type; modified values come from the
            // newest article_room_quantity_version row and fall back to the created values through
            // COALESCE when there is none. oListType must not be null.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT created, COALESCE(modified, created) as modified, created_by, COALESCE(modified_by, created_by) as modified_by " +
                "FROM (SELECT created, created_by, " +
                "(select version_start FROM article_room_quantity_version where room_id=? AND equipment_list_type_id=? ORDER BY version_start DESC LIMIT 1) as modified, " +
                "(select username FROM article_room_quantity_version where room_id=? AND equipment_list_type_id=? ORDER BY version_start DESC LIMIT 1) as modified_by " +
                "FROM room_equipment_type where room_id=? and equipment_list_type_id=?)" +
                " as foo", MakeArray(nID, oListType.Id, nID, oListType.Id, nID, oListType.Id));
            if (!oQRY.Success)
            {
                oQRY.Close();
                return;
            }
            // With no room_equipment_type row for this list type, the equipment created and
            // changed fields keep their previous values.
            if (oQRY.RowCount != 0)
            {
                cEquipmentCreated = FormatDateTimeString(oQRY.FieldGetDateTimeByName("created"));
                cEquipmentCreatedBy = FromDBToString(oQRY.FieldGetByName("created_by"));
                cEquipmentChanged = FormatDateTimeString(oQRY.FieldGetDateTimeByName("modified"));
                cEquipmentChangedBy = FromDBToString(oQRY.FieldGetByName("modified_by"));
            }
            oQRY.Close();
        }

        public override void GetLastChangedRFP(params __Usual[] args)
        {
            global::SQLQuery oQRY;
            // Same latest-entry lookup as GetLastChanged, over the rows returned by
            // get_rfp_room_log for this room.
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT username, time FROM get_rfp_room_log(?) WHERE time=(SELECT MAX(time) FROM get_rfp_room_log(?))", MakeArray(AsString(ID), AsString(ID)));
            if (!oQRY.Success)
            {
                oQRY.Close();
                return;
            }
            if (!oQRY.EOF)
            {
                cRFPChanged = FormatDateTimeString(oQRY.FieldGetDateTimeByName("time"));
                cRFPChangedBy = FromDBToString(oQRY.FieldGetByName("username"));
            }
            else
            {
                // With no log rows, the RFP counts as changed by whoever created it and when.
                cRFPChanged = cRFPCreated;
                cRFPChangedBy = cRFPCreatedBy;
            }
            oQRY.Close();
        }

        /// <summary>
        /// This method tells whether the zone of the given type can be edited on this Room.
        /// </summary>
        /// <returns>FALSE if the zone comes from the standard room, otherwise TRUE.</returns>
        public virtual bool GetZoneEditableStatus(string cType)
        {
            LoadZoneInfo();
            int nCount = (int)ALen(aZones);
            for (int nRow = 1; nRow <= nCount; nRow++)
            {
                // Looks up the first zone row of the given type; the third column holds the
                // editable flag.
                if (Element(aZones, nRow, 1) == (__Usual)cType)
                {
                    return (bool)Element(aZones, nRow, 3); // true if zone is editable (if it's not in a standard room above)
                }
            }
            // A zone type the room has no row for is reported as editable.
            return true;
        }

        public override void GetLastChangedRoomSurfaceTreatment(params __Usual[] args)
        {
            global::SQLQuery oQRY;
            oQRY = new global::SQLQuery(oProject.Connection, "SELECT username, time FROM get_room_surface_treatment_room_log(?) WHERE time=(SELECT MAX(time) FROM get_room_surface_treatment_room_log(?))", MakeArray(AsString(ID), AsString(ID)));
            if (!oQRY.Success)
            {
                oQRY.Close();
                return;
            }
            // Uses RowCount rather than EOF, but the fallback to the created values is the same as
            // in GetLastChangedRFP.
            if (oQRY.RowCount > 0)
            {
                cRoomSurfaceTreatmentChanged = FormatDateTimeString(oQRY.FieldGetDateTimeByName("time"));
                cRoomSurfaceTreatmentChangedBy = FromDBToString(oQRY.FieldGetByName("username"));
            }
            else
            {
                cRoomSurfaceTreatmentChanged = cRoomSurfaceTreatmentCreated;
                cRoomSurfaceTreatmentChangedBy = cRoomSurfaceTreatmentCreatedBy;
            }
            oQRY.Close();
        }

        /// <summary>
        /// This method gets the levels above the room, going from top to bottom.
        /// </summary>
        /// <param name="args">The name of the level to look up (cType).</param>
        /// <returns>A string containing the level above the room with that name.</returns>
        public virtual string GetLevelsAboveRoom(params __Usual[] args)
        {
            __Usual cType = __Usual._NIL;
            if (args != null && args.Length > 0)
            {
                cType = args[0];
            }

            global::SQLQuery oQRY;
            // The query runs only while the cache is empty, so a room with no levels above it
            // queries again on every call.
            if (Empty(aLevelsAboveRoom))
            {
                oQRY = new global::SQLQuery(oProject.Connection, "SELECT " +
                    "a.name as name, " +
                    "b.no as no, " +
                    "b.name as value " +
                    "FROM room_function_structure_name a, room_function_structure b " +
                    "WHERE " +
                    "a.project_id = b.project_id" +
                    " AND room_level_depth(b.id) = a.no AND levels_above_room(?, b.id)", MakeArray(nID), false);

                if (!oQRY.Success)
                {
                    oQRY.Close();
                    return "";
                }
                aLevelsAboveRoom = MakeArray();
                while (!oQRY.EOF)
                {
                    // The second column combines the level number and value, e.g. no "2" and value
                    // "Ground" give "2 - Ground".
                    AAdd(aLevelsAboveRoom, MakeArray(FromDBToString(oQRY.FieldGetByName("name")), FromDBToString(oQRY.FieldGetByName("no")) + " - " + FromDBToString(oQRY.FieldGetByName("value"))));
                    oQRY.Skip(1);
                }
                oQRY.Close();
            }
            int nCount = (int)ALen(aLevelsAboveRoom);
            for (int nRow = 1; nRow <= nCount; nRow++)
            {
                // Returns the value of the first level whose name matches cType under inexact
                // comparison; no match gives "".
                if (__Usual.__InexactEquals(Element(aLevelsAboveRoom, nRow, 1), cType))
                {
                    return (string)Element(aLevelsAboveRoom, nRow, 2);
                }
            }
            return "";
        }

        /// <summary>
        /// This method returns measurement value.
        /// </summary>
        /// <returns>A float containing the measurement value.</returns>
        public virtual __VOFloat GetMeasurementValue(int nTypeId)
        {
            Roommeasurement oMeasurement = GetMeasurement(nTypeId);

            if (oMeasurement == null)
            {
                // An unknown measurement type reads as 0, the same as a stored value of 0.
                return new __VOFloat(0d, 0, 0);
            }
            return oMeasurement.Value;
        }

        public virtual List<EquipmentListType> GetEquipmentLists(params __Usual[] args)
        {
            List<EquipmentListType> aReturn = new List<EquipmentListType>();

            // Goes through all configured list types in order and keeps those HasEquipmentList
            // accepts.
            foreach (EquipmentListType oEqType in oProject.RoomPreferencesManager.EquipmentListTypes)
            {
                if (HasEquipmentList(oEqType))
                {
                    aReturn.Add(oEqType);
                }
            }

            return aReturn;
        }

        public virtual bool HasEquipmentList(EquipmentListType equipmentList)
        {
            // Only type codes above 0 count, so both -1 (unknown) and 0 (not set yet) mean no
            // list.
            bool result = EquipmentTypeFor(equipmentList) > 0;
            return result;
        }

        public virtual IfcSpace IfcSpace
        {
            get
            {
                return oIfcSpace;
            }
            set
            {
                oIfcSpace = value;
            }
        }

        /// <summary>
        /// This method gets the images associated with this Room.
        /// </summary>
        public override __Array Images
        {
            get
            {
                global::SQLQuery oQry;

                __Array aReturn = MakeArray();
                __Array aImageRooms = MakeArray();
                DBItemPicture oPicture;

                string cq;
                string cCreated;
                cCreated = "";

                // Own images are marked std_image FALSE; the second SELECT tags standard room
                // images TRUE.
                cq = "SELECT id, room_id, time, username, last_name ||', '||first_name AS full_name, note, position, FALSE as std_image FROM room_image LEFT JOIN users USING (username) WHERE room_id=?";
                AAdd(aImageRooms, nID);

                // Standard room images are added only for RFP types 2 and 3, with the standard
                // room id as the second parameter.
                if (base.RFPType == 2 || base.RFPType == 3)
                {
                    cq = cq + " " +
                        "UNION ALL " +
                        "SELECT id, room_id, time, username, last_name ||', '||first_name AS full_name, note, position, TRUE as std_image FROM standard_room_image LEFT JOIN users USING (username) WHERE room_id=?";
                    AAdd(aImageRooms, RFPStandardRoom);
                }
                // Sorting std_image DESC puts the standard room's images first, then each group by
                // position and time.
                cq = cq + " ORDER BY std_image DESC, position, time";

                oQry = new global::SQLQuery(oProject.Connection, cq, aImageRooms, false);
                if (!oQry.Success)
                {
                    oQry.Close();
                    return null;
                }

                while (!oQry.EOF)
                {
                    // Own images stay editable; any other room_id means the row came from the
                    // standard room.
                    if (oQry.FieldGetByName("room_id") == (__Usual)nID)
                    {
                        cCreated = FormatDateTimeString(oQry.FieldGetDateTimeByName("time"));
                        oPicture = new RoomPicture(oProject, oQry.FieldGetIntByName("id"), cCreated, oQry.FieldGetStringByName("full_name"), oQry.FieldGetStringByName("note"), oQry.FieldGetIntByName("position"));
                        oPicture.Editable = true;
                    }
                    else
                    {
                        cCreated = FormatDateTimeString(oQry.FieldGetDateTimeByName("time"));
                        // The creator's name gets a marker saying the image comes from the
                        // standard room, and such images can't be edited here.
                        oPicture = new StandardRoomPicture(oProject, oQry.FieldGetIntByName("id"), cCreated, oQry.FieldGetStringByName("full_name") + " (" + Lang.GetLang("LANG_FROM_STD_ROM") + ")", oQry.FieldGetStringByName("note"), oQry.FieldGetIntByName("position"));
                        oPicture.Editable = false;
                    }
                    AAdd(aReturn, oPicture);
                    oQry.Skip(1);
                }
                oQry.Close();
                return aReturn;
            }
        }

        /// <summary>
        /// Returns a new, empty image object for this Room.
        /// </summary>
        public override DBItemPicture NewImageObject
        {
            get
            {
                return new RoomPicture(oProject, 0, "", "", "", 0);
            }
        }

        /// <summary>
        /// Returns a new image object placed first, moving the existing images of this Room one position down.
        /// </summary>
        public virtual DBItemPicture NewImageObjectInFront
        {
            get
            {
                DBItemPicture oRet;

                oRet = NewImageObject;
                // Position 1 puts the new image first under the ordering Images uses.
                oRet.Position = 1;

                // The existing images are shifted down immediately, before the new image object is
                // saved, and the result of the update isn't checked.
                global::SQLQuery oQry = new global::SQLQuery(oProject.Connection, "UPDATE room_image SET position = position + 1 WHERE room_id=?", MakeArray(ID), false);
                oQry.Close();

                return oRet;
            }
        }

        public override __Array Occurrences
        {
            get
            {
                // Includes sub-articles and every equipment list type, with no extra query parts.
                return GetArticleOccurrences(true, null, null);
            }
        }

        public virtual string ProjectName
        {
            get
            {
                return cProjectName;
            }
            set
            {
                cProjectName = value;
            }
        }

        public virtual string ProjectNo
        {
            get
            {
                return cProjectNo;
            }
            set
            {
                cProjectNo = value;
            }
        }

        public virtual __Array PurhcaseSummaryOccurrence(params __Usual[] args)
        {
            __Array aArticles;
            PurchaseSummaryOccurrence oPurchaseSummaryOccurrence;
            global::SQLQuery oQry;
            aArticles = MakeArray();
            string cq;
            // Reads purchase occurrences in 'room-with-moved' mode and resolves the planned,
            // previously planned, agreement, ordered and addition order rooms to their function
            // numbers.
            cq = "SELECT occurrence_id, " +
                "pa.article_func_no, " +
                "pa.name AS planned_article_name, " +
                "ta.name AS purchase_article_name, " +
                "oa.article_no AS supplier_article_no, " +
                "oa.article_name AS supplier_article_name, " +
                "oa.supplier_id AS supplier_id, " +
                "s1.name as supplier_name, " +
                "po.*, " +
                "pr.room_func_no as pr_room_func_no, " +
                "wr.room_func_no as wr_room_func_no, " +
                "ar.room_func_no as ar_room_func_no, " +
                "odr.room_func_no AS ordered_room_func_no, " +
                "aor.room_func_no as aor_room_func_no " +
                "FROM purchase_occurrence('room-with-moved',?,?) po " +
                "LEFT JOIN article pa ON (po.article_id=pa.article_id) " +
                "LEFT JOIN tender_article ta ON (ta.tender_id=po.tender_id AND ta.article_id=po.article_id) " +
                "LEFT JOIN offered_article_limited oa ON (po.offered_article_id=oa.offered_article_id) " +
                "LEFT JOIN supplier s1 ON (s1.supplier_id=oa.supplier_id) " +
                "LEFT JOIN room pr ON (pr.id=po.planned_room) " +
                "LEFT JOIN room wr ON (wr.id=po.was_planned_room) " +
                "LEFT JOIN room ar ON (ar.id=po.agreement_room) " +
                "LEFT JOIN room odr ON (odr.id=po.ordered_room) " +
                "LEFT JOIN room aor ON (aor.id=po.addition_order_room) " +
                "ORDER BY pa.article_func_no";
            oQry = new global::SQLQuery(oProject.Connection, cq, MakeArray(nID, oProject.Number), false);
            if (oQry.Success)
            {
                while (!oQry.EOF)
                {
                    // Each row becomes an occurrence without an Article object; its list type
                    // comes from the row.
                    oPurchaseSummaryOccurrence = new PurchaseSummaryOccurrence(null, this, oProject.RoomPreferencesManager.EquipmentListTypeByID(oQry.FieldGetIntByName("equipment_list_type_id")), oProject);
                    oPurchaseSummaryOccurrence.Load(oQry);
                    AAdd(aArticles, oPurchaseSummaryOccurrence);
                    oQry.Skip(1);
                }
            }
            oQry.Close();
            return aArticles;
        }

        public virtual void Unmark(params __Usual[] args)
        {
            global::SQLQuery oQuery;
            // Clears the deleted column directly and clears lMarked only if the update succeeded.
            oQuery = new global::SQLQuery(oProject.Connection, "UPDATE room SET deleted=FALSE WHERE id=?", MakeArray(AsString(nID)));
            if (oQuery.Success)
            {
                lMarked = false;
            }
            oQuery.Close();
        }

        public virtual int RFPStandardRoom
        {
            get { return nRFPStandardRoom; }
        }

        public new virtual int RFPType
        {
            get
            {
                return nRFPType;
            }
            set
            {
                global::SQLQuery oQuery;
                // Only the switches 2 to 3 and 3 to 2 are applied; any other value returns at once
                // and leaves the room unchanged.
                bool lToDerived = nRFPType == 2 && value == 3;
                bool lToStandard = nRFPType == 3 && value == 2;
                if (!lToDerived && !lToStandard)
                {
                    return;
                }
                if (lToStandard)
                {
                    // Moving from 3 to 2 first deletes the room's own RFP data rows, then updates
                    // the type.
                    oQuery = new global::SQLQuery(oProject.Connection, "DELETE FROM rfp_data_room WHERE room=?", MakeArray(nID), false);
                    oQuery.Close();
                }
                oQuery = new global::SQLQuery(oProject.Connection, "UPDATE room SET rfp_type=? WHERE id=?", MakeArray(AsString(value), nID), false);
                oQuery.Close();
                nRFPType = value;
                // The cached text is cleared, and RFPTypeText returns it as stored, so it reads
                // empty until the room is loaded again.
                cRFPTypeText = "";
            }
        }

        public new virtual int RoomSurfaceTreatmentType
        {
            get
            {
                return nRoomSurfaceTreatmentType;
            }
            set
            {
                global::SQLQuery oQuery;
                // Same rule as RFPType: only 2 to 3 and 3 to 2 are applied, anything else is
                // ignored.
                bool lToDerived = nRoomSurfaceTreatmentType == 2 && value == 3;
                bool lToStandard = nRoomSurfaceTreatmentType == 3 && value == 2;
                if (!lToDerived && !lToStandard)
                {
                    return;
                }
                if (lToStandard)
                {
                    // Moving from 3 to 2 deletes the room's own surface treatment data before
                    // updating the type.
                    oQuery = new global::SQLQuery(oProject.Connection, "DELETE FROM room_surface_treatment_data_room WHERE room=?", MakeArray(nID), false);
                    oQuery.Close();
                }
                oQuery = new global::SQLQuery(oProject.Connection, "UPDATE room SET room_surface_treatment_type=? WHERE id=?", MakeArray(AsString(value), nID), false);
                oQuery.Close();
                nRoomSurfaceTreatmentType = value;
                cRoomSurfaceTreatmentTypeText = "";
            }
        }

        public virtual string RoomSurfaceTreatmentTypeTextShort
        {
            get
            {
                // Types 1 and 4 both show as unique; values outside 0 to 4 give an empty string.
                if (nRoomSurfaceTreatmentType == 0)
                {
                    return Lang.GetLang("LANG_STATUS_NOT_CREATED"); // Not created
                }
                else if (nRoomSurfaceTreatmentType == 1 || nRoomSurfaceTreatmentType == 4)
                {
                    return Lang.GetLang("LANG_STATUS_UNIQUE"); // Unique
                }
                else if (nRoomSurfaceTreatmentType == 2)
                {
                    return Lang.GetLang("LANG_STATUS_FROM_STANDARD"); // from standard
                }
                else if (nRoomSurfaceTreatmentType == 3)
                {
                    return Lang.GetLang("LANG_DERIVED"); // Derived
                }
                return "";
            }
        }

        public virtual string RFPTypeTextShort
        {
            get
            {
                // Same mapping as RoomSurfaceTreatmentTypeTextShort, applied to the RFP type.
                if (nRFPType == 0)
                {
                    return Lang.GetLang("LANG_STATUS_NOT_CREATED"); // Not created
                }
                else if (nRFPType == 1 || nRFPType == 4)
                {
                    return Lang.GetLang("LANG_STATUS_UNIQUE"); // Unique
                }
                else if (nRFPType == 2)
                {
                    return Lang.GetLang("LANG_STATUS_FROM_STANDARD"); // from standard
                }
                else if (nRFPType == 3)
                {
                    return Lang.GetLang("LANG_DERIVED"); // Derived
                }
                return "";
            }
        }

        public virtual string RoomSurfaceTreatmentTypeText
        {
            get
            {
                // An empty cached text, as left by the RoomSurfaceTreatmentType setter, is fetched
                // again from the database on read.
                if (Empty(cRoomSurfaceTreatmentTypeText))
                {
                    global::SQLQuery oQuery;
                    oQuery = new global::SQLQuery(oProject.Connection, "select room_surface_treatment_type(?)", MakeArray(AsString(nID)));
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return "";
                    }
                    cRoomSurfaceTreatmentTypeText = (string)oQuery.FieldGet(1);
                    oQuery.Close();
                }
                return cRoomSurfaceTreatmentTypeText;
            }
        }

        public override bool Save()
        {
            // If no data have changed, don't save.
            if (!lHasChanged)
            {
                return true;
            }
            global::SQLQuery oQRY;
            // The second array has one flag per parameter, true exactly at the string values and
            // false for the areas, treatment values and the id.
            oQRY = new global::SQLQuery(oProject.Connection, "UPDATE ROOM SET " +
                "name=?, drawing_no=?, drawing_name=?, arcitect_no=?, user_room_no=?, " +
                "programmed_sqm=?, actual_sqm=?, description=?, room_note=?, treatment_circumference=?, treatment_height=? " +
                "WHERE id=?",
                MakeArray(cName, cDrawingNumber, cDrawingName, cArcitectNumber, cUserRoomNumber, nProgrammedSqm, nActualSqm, cDescription, cNote, nTreatmentCircumference, nTreatmentHeight, nID),
                MakeArray(true, true, true, true, true, false, false, true, true, false, false, false));
            // The last-changed information is read again after the update so ChangedBy reflects
            // this save.
            GetLastChanged();
            bool lSuccess = oQRY.Success;
            oQRY.Close();
            // The change flag is cleared whether or not the update succeeded; the return value
            // carries the outcome.
            lHasChanged = false;
            return lSuccess;
        }

        public virtual bool SetSqm(string cType, __VOFloat nVal)
        {
            int nRow;
            __VOFloat sqm = new __VOFloat(0d, 0, 0);
            // aSqm must already be loaded, as GetSqm or Measurements do; an unknown name logs an
            // error and returns false.
            if ((nRow = ScanSqm(cType)) < 1)
            {
                DebugOutput("ERROR: WRONG SQM TYPE ", cType);
                return false;
            }
            // The cached cell is updated before the database; if the update fails, false is
            // returned with the cache already holding the new value.
            if (Element(aSqm, nRow, 2) != (__Usual)nVal)
            {
                SetElement(aSqm, nRow, 2, nVal);
                global::SQLQuery oQRY;
                oQRY = new global::SQLQuery(oProject.Connection, "UPDATE room_sqm SET sqm=? WHERE room=? AND name=?",
                    MakeArray(nVal, nID, cType), false);
                if (!oQRY.Success)
                {
                    oQRY.Close();
                    return false;
                }
                oQRY.Close();
            }
            // The programmed area is the sum of all parts: with parts 10 and 5, setting the second
            // to 7 gives 17.
            int nCount = (int)ALen(aSqm);
            for (int nSqmRow = 1; nSqmRow <= nCount; nSqmRow++)
            {
                sqm = (__VOFloat)((__Usual)sqm + Element(aSqm, nSqmRow, 2));
            }
            // Assigning through the property pushes the difference to the room level, e.g. from 15
            // to 17 adds 2 to its net total.
            ProgrammedSqm = sqm;
            return true;
        }

        /// <summary>
        /// This method sets, changes or removes the zone of the given type on this Room.
        /// </summary>
        /// <param name="cType">The zone type.</param>
        /// <param name="cName">The name of the zone; empty to remove the zone.</param>
        /// <returns>TRUE or FALSE, depending on whether the update was sucessfull.</returns>
        public override bool SetZone(string cType, string cName)
        {
            bool lResult = false;
            int nRow = 0;
            global::SQLQuery oQRY;
            // Zones are loaded first; nRow is the 1-based row of the first zone with this type, or
            // 0 if the room has none.
            LoadZoneInfo();

            int nCount = (int)ALen(aZones);
            for (int nZoneRow = 1; nZoneRow <= nCount; nZoneRow++)
            {
                if (__Usual.__InexactEquals(Element(aZones, nZoneRow, 1), cType))
                {
                    nRow = nZoneRow;
                    break;
                }
            }

            // Removal: an existing zone with a name and an empty new name. A zone inherited from
            // the standard room is refused with an error box.
            if (nRow != 0 && Empty(cName) && !Empty(Element(aZones, nRow, 2)))
            {
                if (!(bool)Element(aZones, nRow, 3))
                {
                    new Vulcan.VO.ErrorBox(__Usual._NIL, Lang.GetLang("LANG_ERROR_211")).Show();
                    return false;
                }
                oQRY = new global::SQLQuery(oProject.Connection, "DELETE FROM " + cZoneTable + " WHERE room=? AND zone_type=?", MakeArray(nID, cType));
                if (oQRY.Success)
                {
                    // ADel moves later rows up and leaves an empty last slot, which ASize then
                    // cuts off so aZones stays dense.
                    ADel(aZones, (uint)nRow);
                    ASize(aZones, ALen(aZones) - 1u);
                    lResult = true;
                }
                oQRY.Close();
            }
            else if (nRow < 1 && !Empty(cName))
            {
                // Adding a zone type the room doesn't have: RFP data rows tied to that zone type
                // are counted first.
                oQRY = new global::SQLQuery(oProject.Connection, "SELECT count(*)  FROM rfp_zone_view v " +
                    "JOIN rfp_data_room d USING (flag_no, group_no, group_element_no) " +
                    "WHERE d.room=? AND v.type=?", MakeArray(nID, cType));
                if (!oQRY.Success)
                {
                    oQRY.Close();
                    return false;
                }
                // If such rows exist the user must confirm; declining returns false and nothing
                // changes. Confirming deletes those RFP data rows before the insert.
                if (oQRY.FieldGet(1) > (__Usual)0)
                {
                    if (!YesNoBox(Lang.GetLang("LANG_WARNING"), StringMerge(Lang.GetLang("LANG_SOLVE_ERROR_212"), cRoomFunctionNumber), (Vulcan.VO.Window)oProject.ShellWindow))
                    {
                        oQRY.Close();
                        return false;
                    }
                    oQRY.Close();
                    oQRY = new global::SQLQuery(oProject.Connection, "DELETE FROM rfp_data_room " +
                        "USING rfp_zone_view " +
                        "WHERE " +
                        "rfp_data_room.flag_no=rfp_zone_view.flag_no AND rfp_data_room.group_no=rfp_zone_view.group_no AND rfp_data_room.group_element_no=rfp_zone_view.group_element_no " +
                        "AND rfp_data_room.room=? AND rfp_zone_view.type=?", MakeArray(nID, cType));
                    if (!oQRY.Success)
                    {
                        oQRY.Close();
                        return false;
                    }
                }
                oQRY.Close();
                // The new zone goes into cZoneTable and is cached as editable, matching rows
                // loaded from the room's own table.
                oQRY = new global::SQLQuery(oProject.Connection, "INSERT INTO " + cZoneTable + " (room, zone_type, zone) VALUES (?,?,?) ", MakeArray(nID, cType, cName));
                if (oQRY.Success)
                {
                    AAdd(aZones, MakeArray(cType, cName, true));
                    lResult = true;
                }
                oQRY.Close();
            }
            else if (nRow != 0 && !Empty(cName) && !StrEquals(cName, (string)Element(aZones, nRow, 2)))
            {
                // Renaming an existing zone follows the same rule as removal: a zone from the
                // standard room can't be changed here.
                if (!(bool)Element(aZones, nRow, 3))
                {
                    new Vulcan.VO.ErrorBox(__Usual._NIL, Lang.GetLang("LANG_ERROR_211")).Show();
                    return false;
                }

                oQRY = new global::SQLQuery(oProject.Connection, "UPDATE " + cZoneTable + " SET zone=? WHERE room=? AND zone_type=?", MakeArray(cName, nID, cType));
                if (oQRY.Success)
                {
                    SetElement(aZones, nRow, 2, cName);
                    lResult = true;
                }
                oQRY.Close();
            }

            // Other cases, such as the same name again or an empty name where no zone exists,
            // change nothing and return false.
            return lResult;
        }

        /// <summary>
        /// The array of SQMs is not exposed; reading it returns null and assigning it has no effect.
        /// </summary>
        public virtual __Array Sqm
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public override string TabWindowUpdatedByOtherUser(params __Usual[] args)
        {
            global::SQLQuery oQuery;
            string cCheckTime;
            string cLogRfpTime;
            string cUserName;

            // Reads the newest RFP data log entry for this room and its user.
            oQuery = new global::SQLQuery(this.Project.Connection, "SELECT username, time FROM log_rfp_data_room WHERE room = ? " +
                "AND time=(SELECT MAX(time) FROM log_rfp_data_room WHERE room = ? )",
                MakeArray(AsString(ID), AsString(ID)));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return "";
            }

            cCheckTime = "";
            cUserName = "";
            if (!oQuery.EOF)
            {
                cCheckTime = FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                cUserName = FromDBToString(oQuery.FieldGetByName("username"));
            }
            cLogRfpTime = RFPChanged;
            oQuery.Close();

            // The two formatted time strings are compared as text; when the log entry sorts later
            // than RFPChanged, that user's name is returned, otherwise "". With no log rows the
            // empty check time never sorts later.
            if (string.Compare(cCheckTime, cLogRfpTime) > 0)
            {
                return cUserName;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// This method returns the treatment circumference.
        /// </summary>
        /// <returns>A float containing the borders of the walls or windowsills that will be
        /// treated in the room.</returns>
        public virtual __VOFloat TreatmentCircumference
        {
            get
            {
                return nTreatmentCircumference;
            }
            set
            {
                // Like the other persisted setters, an unchanged value leaves lHasChanged as it
                // was.
                if (value != nTreatmentCircumference)
                {
                    lHasChanged = true;
                    nTreatmentCircumference = value;
                }
            }
        }

        /// <summary>
        /// This method returns treatment height.
        /// </summary>
        /// <returns>A float containing the treatment height of walls or windowsills.</returns>
        public virtual __VOFloat TreatmentHeight
        {
            get
            {
                return nTreatmentHeight;
            }
            set
            {
                if (value != nTreatmentHeight)
                {
                    lHasChanged = true;
                    nTreatmentHeight = value;
                }
            }
        }

        /// <summary>
        /// This method returns the 'bygholderens rum nr.' (user room number) of this Room object.
        /// </summary>
        /// <returns>A string containing the user room number.</returns>
        public virtual string UserRoomNumber
        {
            get
            {
                return cUserRoomNumber;
            }
            set
            {
                if (!StrEquals(value, cUserRoomNumber))
                {
                    lHasChanged = true;
                    cUserRoomNumber = value;
                }
            }
        }

        /// <summary>
        /// Two-argument sort block for ASort in GetArticleOccurrences; it reads OrderString through
        /// IVarGet on both objects.
        /// </summary>
        private sealed class OrderStringSortBlock : Codeblock
        {
            internal OrderStringSortBlock() : base(2)
            {
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual x = Codeblock._BlockArg(args, 0);
                __Usual y = Codeblock._BlockArg(args, 1);
                // Returns true when x's OrderString sorts before y's, which ASort takes as x going
                // first, giving ascending order.
                return IVarGet(__Usual.ToObject(x), "OrderString") < IVarGet(__Usual.ToObject(y), "OrderString");
            }
        }
    
        /// <summary>The room_equipment_type.type codes a room's equipment list has (EquipmentTypeFor).</summary>
        public static class RoomEquipmentUniqueness
        {
            /// <summary>
            /// 0 is also what GetRoomEquipmentData puts in for configured list types without a room
            /// row, so HasEquipmentList treats it as no list.
            /// </summary>
            public const int NotSetYet = 0;
            public const int Unique = 1;
            /// <summary>The list follows its standard room (type 2).</summary>
            public const int DerivedEquipmentFromStandardRoom = 2;
            /// <summary>The standard room's list with the room's own changes (type 3).</summary>
            public const int StandardEquipmentFromDerivedRoom = 3;
        }
    }
}
