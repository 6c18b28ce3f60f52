/*
 * Models one level of a project's room function structure tree and keeps it in step with
 * PostgreSQL tables through SQLQuery calls. Load fills the fields from a query row. The property
 * setters change them and raise change notifications. Save then inserts, updates or deletes the
 * row depending on the inherited lNew, lDeleted and lHasChanged flags. Area figures come in three
 * kinds: function-planner values entered on the level, sums over its rooms read from the database,
 * and gross/net factors derived from these. Further queries supply the level's files, images,
 * diagrams and element notes, and a static cache holds the project's level-name list.
 */
using System;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Library;

using Npgsql;
using Torvoza.Galtenix.Language;
using System.Drawing;
using System.Data.Common;
using System.Linq;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class RoomLevel : AbstractRoomLevel
    {
        /// <summary>
        /// Static cache of the names returned by GetRoomFunctionStructureNames; it is shared by
        /// every instance and not keyed by project, and only RemoveCachedRoomFunctionStructureNames
        /// resets it.
        /// </summary>
        private static string[] aRoomFunctionStructureNames;
        private string cNumber = "";
        /// <summary>
        /// Cached result of the full_room_level_no database function; FullNo fills it lazily and
        /// Save refreshes it from the RETURNING clause.
        /// </summary>
        private string cFullNo = "";
        private __VOFloat nProgrammedArea;
        private __VOFloat nDesignedArea;
        private __VOFloat nBimArea;
        /// <summary>
        /// Set only through the Spaces property; NoSpaces counts it.
        /// </summary>
        private __Array aSpaces;
        private decimal nFunctionPlannerGrossArea;
        private decimal nFunctionPlannerNetArea;
        private decimal nProgrammedGrossNetFactor;
        private decimal nSumProgrammedGrossArea;
        private decimal nSumProgrammedNetArea;
        private decimal nDesignedGrossArea;
        private decimal nSumDesignedGrossArea;
        private int nDiagramCount;

        /// <summary>
        /// An empty cNo keeps the number at "", and a zero nParent leaves nParentID at whatever the
        /// base constructor set, since Empty treats 0 as empty.
        /// </summary>
        public RoomLevel(int nID, string cName, Project oProject, string cNo, int nParent) : base(nID, cName, oProject)
        {
            if (!VulcanRTFuncs.Functions.Empty(cNo))
            {
                cNumber = cNo;
            }
            if (!VulcanRTFuncs.Functions.Empty(nParent))
            {
                nParentID = nParent;
            }
        }

        /// <summary>
        /// Falls back to "??" when the level has no project, instead of failing on a null project.
        /// </summary>
        public virtual string AreaUnit
        {
            get
            {
                if (oProject == null)
                {
                    return "??";
                }
                return oProject.AreaUnit;
            }
        }
        
        /// <summary>
        /// The getter formats the stored value to width 12 with 2 decimals on every read, so
        /// callers never see more than two decimals.
        /// </summary>
        public virtual __VOFloat BimArea
        {
            get
            {
                return VulcanRTFuncs.Functions.FloatFormat(nBimArea, 12, 2);
            }
            set
            {
                nBimArea = value;
                return;
            }
        }
        public virtual decimal BimAreaAsDecimal
        {
            get
            {
                return global::Library.Functions.FromFloatToSystemDecimal(BimArea.Value);
            }
        }

        /// <summary>
        /// Reads the LevelNames array from the room manager and picks the name one level deeper
        /// than this one; for ClassDepth 0 the array needs at least 2 entries and the 2nd is
        /// returned, otherwise "" means no child type exists.
        /// </summary>
        public override string ChildType
        {
            get
            {
                string functionReturnValue = null;
                __Array names = (__Array)VulcanRTFuncs.Functions.IVarGet((object)Project.RoomManager, "LevelNames");
                if (VulcanRTFuncs.Functions.ALen(names) < ClassDepth + 2)
                {
                    return "";
                }
                // __GetElement is indexed from zero, so one is subtracted from the one-based
                // position ClassDepth + 2.
                functionReturnValue = (string)names.__GetElement((int)(ClassDepth + 2 - 1));
                return functionReturnValue;
            }
        }
        /// <summary>
        /// Returns true at once when the object is neither new, deleted nor changed. Otherwise
        /// exactly one of the insert, delete or update branches runs, and the final Success check
        /// on the last query decides the result and resets the flags.
        /// </summary>
        public override bool Save()
        {
            RoomLevel oObject = this;
            if (lNew == false && lDeleted == false && lHasChanged == false)
            {
                return true;
            }
            SQLQuery oQuery;
            if (lNew == true)
            {
                // A new level without a number is refused before any database work, and the flags
                // stay as they are.
                if (VulcanRTFuncs.Functions.Empty(cNumber))
                {
                    return false;
                }

                cSQLConnection oConn = Project.Connection;
                // The id comes from the sequence before the insert so that nID is known and can be
                // written as an explicit column value.
                string sql = "SELECT nextval(?)";
                __Usual[] arParams = { "room_function_structure_id_seq" };
                oQuery = new SQLQuery(oConn, sql, new __Array(arParams));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                nID = global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                oQuery.Close();

                // The RETURNING clause hands back the stored name and the computed full number,
                // which LoadNameAndNumber reads into cName and cFullNo.
                sql = "INSERT INTO room_function_structure (id, project_id, no, name, parent, gross_area, net_area, gross_net_factor, color, designed_gross_area) VALUES (?,?,?,?,?,?,?,?,?,?) RETURNING name, full_room_level_no(id) as full_no";
                __Usual[] param = { nID, Project.Number, cNumber, cName, nParentID, nFunctionPlannerGrossArea, nFunctionPlannerNetArea, nProgrammedGrossNetFactor, cColor, nDesignedGrossArea };
                __Usual[] types = { false, false, true, true, true, false, false, false, true, false };
                oQuery = new SQLQuery(oConn, sql, new __Array(param), new __Array(types));
                oObject.LoadNameAndNumber(oQuery);
            }
            else if (lDeleted == true)
            {
                // delete
                if (Project.User.AdmRights == 1)
                {
                    // selektálni, hogy van-e alatta rekord. ha van, akkor is töröljük, de kérdezünk rá:
                    cSQLConnection oConn = Project.Connection;
                    // Counts rooms attached to any descendant level, through the tree helper
                    // table, or to this level itself, both bound to nID.
                    string sql = "SELECT count(*) FROM room where level in (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id=?) OR level=?";
                    __Usual[] arParams = { nID, nID };
                    oQuery = new SQLQuery(oConn, sql, new __Array(arParams), false);
                    // HasChildren short-circuits, so the room count is only inspected when the
                    // level has no children in memory.
                    if (HasChildren || (oQuery.Success && (__Usual)oQuery.FieldGet(1) > 0))
                    {
                        if (global::Library.Functions.YesNoBox(Language.Language.GetLang("LANG_DELETE"), Language.Language.GetLang("LANG_DELETE_LEVEL_WITH_ROOM_OR_SUBLEVELS"), null))
                        {
                            oQuery.Close();
                            // When the user confirms, the delete_room_level database function
                            // removes the level. This path returns directly, so the state flags
                            // are not reset here.
                            sql = "SELECT delete_room_level(?)";
                            __Usual[] arParams2 = { nID };
                            oQuery = new SQLQuery(oConn, sql, new __Array(arParams2), false);
                            if (oQuery.Success)
                            {
                                oQuery.Close();
                                return true;
                            }
                            oQuery.Close();
                            return false;
                        }
                    }
                    oQuery.Close();
                }

                // Egyébként csak töröljük innen
                cSQLConnection oConn2 = Project.Connection;
                string sql2 = "DELETE FROM room_function_structure WHERE id = ?";
                __Usual[] arParams3 = { nID };
                oQuery = new SQLQuery(oConn2, sql2, new __Array(arParams3));
            }
            else
            {
                // update
                cSQLConnection oConn = Project.Connection;
                // Writes every editable column, including parent and project, and returns the
                // refreshed name and full number in the same round trip.
                string sql = "UPDATE room_function_structure SET no = ?, name = ?, gross_area=?, net_area=?, gross_net_factor=?, color=?, designed_gross_area=?, parent=?, project_id=? WHERE id = ? RETURNING name, full_room_level_no(id) as full_no";
                __Usual[] param = { cNumber, cName, nFunctionPlannerGrossArea, nFunctionPlannerNetArea, nProgrammedGrossNetFactor, cColor, nDesignedGrossArea, nParentID, Project.Number, nID };
                __Usual[] types = { false, true, false, false, false, true, false, true, false, false };
                oQuery = new SQLQuery(oConn, sql, new __Array(param), new __Array(types));
                oObject.LoadNameAndNumber(oQuery);
            }

            if (oQuery.Success)
            {
                lNew = false;
                lDeleted = false;
                lHasChanged = false;
                oQuery.Close();
                return true;
            }
            oQuery.Close();
            return false;
        }
        /// <summary>
        /// Clears the static name cache, so the next GetRoomFunctionStructureNames call queries the
        /// database again.
        /// </summary>
        public static void RemoveCachedRoomFunctionStructureNames()
        {
            aRoomFunctionStructureNames = null;
        }

        /// <summary>
        /// Builds the context menu as {command id, caption, enabled} triples, with -1 entries as
        /// separators. The "new" entry appears only when ChildType is not empty. Delete is enabled
        /// when there are no children or the user has AdmRights 1. The IfcZone entries need both an
        /// IFC object and IfcRights 1.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array functionReturnValue = null;
                        __Array arContextMenu = new __Array(new __Usual[0]);
                        if (!VulcanRTFuncs.Functions.Empty(ChildType))
                        {
                            VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1032, Language.Language.GetLang("LANG_NEW") + " " + VulcanRTFuncs.Functions.Lower(ChildType), true }));
                        }
                        VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1033, Language.Language.GetLang("LANG_EDIT") + " " + VulcanRTFuncs.Functions.Lower(TypeText), true }));
                        VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1062, Language.Language.GetLang("LANG_DELETE") + " " + VulcanRTFuncs.Functions.Lower(TypeText), VulcanRTFuncs.Functions.ALen(aChildren) == 0 || Project.User.AdmRights == 1 }));
                        VulcanRTFuncs.Functions.AAdd(arContextMenu, -1);
                        VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1393, Language.Language.GetLang("LANG_MOVE"), true }));
                        VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1394, Language.Language.GetLang("LANG_COPY"), true }));
                        if (!VulcanRTFuncs.Functions.Empty(oIfcObject) && Project.User.IfcRights == 1)
                        {
                            VulcanRTFuncs.Functions.AAdd(arContextMenu, (-1));
                            VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1317, Language.Language.GetLang("LANG_EDIT") + " IfcZone", true }));
                            VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1318, Language.Language.GetLang("LANG_DELETE") + " IfcZone", true }));
                        }
                        if (Project.User.RoomRights == 1)
                        {
                            VulcanRTFuncs.Functions.AAdd(arContextMenu, -1);
                        }
                        // The last entry, 1090, has an empty caption and is always added after the
                        // optional separator.
                        VulcanRTFuncs.Functions.AAdd(arContextMenu, new __Array(new __Usual[] { 1090, "", true }));
                        return arContextMenu;
            }
        }
        public virtual int DiagramCount
        {
            get
            {
                return nDiagramCount;
            }
            set
            {
                // Assigning the same value raises no notification.
                if (nDiagramCount != value)
                {
                    nDiagramCount = value;
                    OnPropertyChanged("DiagramCount", false);
                }
                return;
            }
        }

        public virtual string FullNo
        {
            get
            
            {
                // A failed lookup returns "" without caching, so the next read tries the database
                // again.
                if (VulcanRTFuncs.Functions.Empty(cFullNo))
                {
                    SQLQuery oQuery = new SQLQuery (Project.Connection,"SELECT full_room_level_no(?)", new __Array(new __Usual[] { nID }), false);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return "";
                    }
                    cFullNo = (string)oQuery.FieldGet(1);
                    oQuery.Close();
                }
                return cFullNo;
            }
            // Sets the cache directly, so the next getter call skips the database lookup.
            set 
            {
                cFullNo = value;
            }
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override __Array GetFiles(params __Usual[] a)
        {
            __Array functionReturnValue = null;
            SQLQuery oQuery;
            __Array arData;
            FileServiceManager oParentFSM = Project.FileServiceManager;
            arData = new __Array(new __Usual[0]);
            cSQLConnection oConn = Project.Connection;
            string sql = "SELECT * " +
                         "FROM room_function_structure_file JOIN room_function_structure_file_map USING (fileid) " +
                         "LEFT JOIN users u ON (uploaded_by=u.username) " +
                         "WHERE level_id = ? " +
                         "ORDER BY document_name";
            __Usual[] arParams = { nID };
            oQuery = new SQLQuery(oConn, sql, new __Array(arParams), false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                functionReturnValue = null;
                return functionReturnValue;
            }
            while (!oQuery.EOF)
            {
                // Each file object reads its fields from the current row and shares the project's
                // FileServiceManager, so all files of the level use the same manager.
                RoomLevelFile oRoomLevelFile = new RoomLevelFile(oQuery.FieldGetIntByName("fileid"), this, Project);
                oRoomLevelFile.Load(oQuery);
                oRoomLevelFile.FileServiceManager = oParentFSM;
                VulcanRTFuncs.Functions.AAdd(arData, oRoomLevelFile);
                oQuery.Skip(1);
            }
            oQuery.Close();
            functionReturnValue = arData;
            return functionReturnValue;
        }
        /// <summary>
        /// Uses the cFullNo field and not FullNo, so building a label never triggers the lazy
        /// lookup. With cFullNo "1.2" and cName "Office" the text passed to PostGetLabel is "1.2 -
        /// Office"; with an empty cache it starts with " - ".
        /// </summary>
        public override string Label
        {
            get
            {
                string functionReturnValue = null;
                string label = "";
                label = (cFullNo) + " - " +cName;
                functionReturnValue = this.PostGetLabel(label);
                return functionReturnValue;
            }
        }
        public virtual decimal ProgrammedGrossNetFactor
        {
            get
            {
                return nProgrammedGrossNetFactor;
            }
            set
            {
                // Notifies only on a real change.
                if (!(nProgrammedGrossNetFactor == value))
                {
                    nProgrammedGrossNetFactor = value;
                    OnPropertyChanged("ProgrammedGrossNetFactor");
                }
                return;
            }
        }

        /// <summary>
        /// With an empty oQuery it runs the factory's single-item query for nID and closes it
        /// afterwards. A query passed in is read at its current row and left open for the caller,
        /// who owns it and steps through its rows.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool functionReturnValue = false;
            bool lQueryNeededClosure = false;
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                RoomLevelItemFactory oFactory = new RoomLevelItemFactory(Project);
                oQuery = new SQLQuery(Project.Connection, oFactory.QuerySingle, new __Array(new __Usual[] { nID }), false);
                lQueryNeededClosure = true;
                if (!oQuery.Success || oQuery.EOF)
                {
                    oQuery.Close();
                    functionReturnValue = false;
                    return functionReturnValue;
                }
            }
            cName = oQuery.FieldGetStringByName("name");
            cNumber = VulcanRTFuncs.Functions.AllTrim(oQuery.FieldGetStringByName("no"));
            nParentID = oQuery.FieldGetIntByName("parent");
            // nNoMembers holds the room count, which decides whether the Programmed*Area
            // properties use room sums or the planner values.
            nNoMembers = oQuery.FieldGetIntByName("no_rooms");
            cFullNo = oQuery.FieldGetStringByName("full_no");
            cColor = oQuery.FieldGetStringByName("color");
            nProgrammedGrossNetFactor = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("gross_net_factor"));
            nFunctionPlannerGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("programmed_gross_area"));
            nFunctionPlannerNetArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("programmed_net_area"));
            nSumProgrammedGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("sum_gross_area"));
            nSumProgrammedNetArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("sum_net_area"));
            nDesignedGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("designed_gross_area"));
            nSumDesignedGrossArea = global::Library.Functions.FromDBToDecimal(oQuery.FieldGetByName("sum_designed_gross_area"));
            // The designed and programmed floats come from room-sum columns; DesignedNetArea and
            // ProgrammedAreaAsDecimal expose them as decimals.
            nDesignedArea = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_aqtual"));
            nProgrammedArea = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_programmed"));
            nDiagramCount = oQuery.FieldGetIntByName("diagram_count");
            if (lQueryNeededClosure)
                oQuery.Close();
            // Loading marks the object unchanged but leaves lNew as it is.
            lHasChanged = false;
            functionReturnValue = true;
            return functionReturnValue;
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override FileRecord NewFile(params __Usual[] a)
        {
            FileRecord functionReturnValue = null;
            RoomLevelFile oRoomLevelFile = new RoomLevelFile(0, this, Project);
            FileServiceManager oParentFSM = Project.FileServiceManager; 
            oRoomLevelFile.FileServiceManager = oParentFSM;
            functionReturnValue = oRoomLevelFile;
            return functionReturnValue;
        }
        public override DBItemPicture NewImageObject
        {
            get
            {
                DBItemPicture functionReturnValue = null;
                // The picture starts with id 0 and empty texts; ItemToGetIdFor links it back to
                // this level.
                FunctionProgramLevelPicture NewImage = new FunctionProgramLevelPicture(Project, 0, "", "", "", 0, "", "", "");
                NewImage.ItemToGetIdFor = this;
                functionReturnValue = NewImage;
                return functionReturnValue;
            }
        }
        public virtual int NoSpaces
        {
            get
            {
                return (int)VulcanRTFuncs.Functions.ALen(aSpaces);
            }
        }
        public virtual string Number
        {
            get
            {
                return cNumber;
            }
            set
            {
                // Label and FullNo are also notified, but cFullNo is not recomputed here; the
                // stored full number only changes when Save reads it back or FullNo is set.
                if (cNumber != value)
                {
                    cNumber = value;
                    OnPropertyChanged("Number");
                    OnPropertyChanged("Label", false);
                    OnPropertyChanged("FullNo", false);
                }
                return;
            }
        }
        /// <summary>
        /// Converts the room-sum float loaded from sum_aqtual to a decimal.
        /// </summary>
        public virtual decimal DesignedNetArea
        {
            get
            {
                return global::Library.Functions.FromFloatToSystemDecimal((__Usual)DesignedArea);
            }
        }
        public override string ParentStrId
        {
            get
            {
                string functionReturnValue = null;
                // A positive parent id gives the parent level's StrId, for example nParentID 7
                // gives "RoomLevel7". A zero or negative id points to the project root item,
                // "RoomRootItem" followed by the project number.
                functionReturnValue = nParentID >= 1 ? "RoomLevel" + VulcanRTFuncs.Functions.AsString(nParentID) : "RoomRootItem" + Project.Number;
                return functionReturnValue;
            }
        }
        public virtual decimal RoomCount
        {
            get
            {
                return nNoMembers;
            }
        }
        public virtual __Array Spaces
        {
            get
            {
                return aSpaces;
            }
            set
            {
                aSpaces = value;
            }
        }
        /// <summary>
        /// Designed gross divided by designed net, rounded to 2 places, for example 150 / 120 =
        /// 1.25. A zero net area gives 0 instead of a division error.
        /// </summary>
        public virtual decimal DesignedGrossNetFactor
        {
            get
            {
                if (DesignedNetArea == (decimal)0)
                {
                    return (decimal)0;
                }
                return decimal.Round(DesignedGrossArea / DesignedNetArea, 2);
            }
        }
        public virtual decimal FunctionPlannerNetArea
        {
            get
            {
                return nFunctionPlannerNetArea;
            }
            set
            {
                // Notifies only on a real change; no other area property is notified, even though
                // ProgrammedNetArea and ProgrammedGrossArea may depend on this value.
                if (!(nFunctionPlannerNetArea == value))
                {
                    nFunctionPlannerNetArea = value;
                    OnPropertyChanged("FunctionPlannerNetArea");
                }
            }
        }
        public override string StrId
        {
            get
            {
                // The same format that ParentStrId builds for a child's parent, so tree nodes can
                // be matched by string.
                return "RoomLevel" + VulcanRTFuncs.Functions.AsString(nID);
            }
        }
        /// <summary>
        /// Queries the names once per cache lifetime, ordered by no. A failed query returns null
        /// and leaves the cache empty, so the next call retries. The array is sized from RowCount
        /// before it is filled row by row.
        /// </summary>
        public static string[] GetRoomFunctionStructureNames(Project oProject)
        {
            if (VulcanRTFuncs.Functions.Empty(aRoomFunctionStructureNames))
            {
                cSQLConnection oConn = oProject.Connection;
                string sql = "SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no";
                __Usual[] arParams = { oProject.Number };
                SQLQuery oQuery = new SQLQuery(oConn, sql, new __Array(arParams));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return null;
                }
                aRoomFunctionStructureNames = new string[oQuery.RowCount];
                int nIndex = 0;
                while (!oQuery.EOF)
                {
                    aRoomFunctionStructureNames[nIndex] = oQuery.FieldGetStringByName("name");
                    nIndex++;
                    oQuery.Skip(1);
                }
                oQuery.Close();
            }
            return aRoomFunctionStructureNames;
        }

        public virtual __VOFloat DesignedArea
        {
            get
            {
                return nDesignedArea;
            }
            set
            {
                nDesignedArea = value;
                return;
            }
        }
        public virtual decimal DesignedGrossArea
        {
            get
            {
                return nDesignedGrossArea;
            }
            set
            {
                if (nDesignedGrossArea != value)
                {
                    nDesignedGrossArea = value;
                    OnPropertyChanged("DesignedGrossArea");
                }
                return;
            }
        }
        public sealed override __Array GetAllFunctionProgramElementNotes()
        {
            __Array functionReturnValue = null;
            __Array arData = null;
            cSQLConnection conn = Project.Connection;
            // Notes are ordered by flag, group and group element number, and each note is built
            // with those keys and then loads the rest of its fields from the same row.
            string sql = "SELECT * FROM function_program_function_structure_element_note WHERE level_id = ? ORDER BY flag_no, group_no, group_element_no";
             __Usual[] arParams = { ID };
            SQLQuery oQuery = new SQLQuery(conn, sql, new __Array(arParams), false);
            if (!oQuery.Success)
            {
                functionReturnValue = null;
                return functionReturnValue;
            }
            arData = new __Array(new __Usual[0]);
            while (!oQuery.EOF)
            {
                FunctionProgramRoomLevelElementNote oElementNote = new FunctionProgramRoomLevelElementNote((int)oQuery.FieldGetByName("id"), Project, (string)oQuery.FieldGetByName("flag_no"), (string)oQuery.FieldGetByName("group_no"), (string)oQuery.FieldGetByName("group_element_no"), this);
                oElementNote.Load(oQuery);
                VulcanRTFuncs.Functions.AAdd(arData, oElementNote);
                oQuery.Skip(1);
            }
            oQuery.Close();
            functionReturnValue = arData;
            return functionReturnValue;
        }
        /// <summary>
        /// Notifies only on a real change, the same pattern as the other planner setters.
        /// </summary>
        public virtual decimal FunctionPlannerGrossArea
        {
            get
            {
                return nFunctionPlannerGrossArea;
            }
            set
            {
                if (!(nFunctionPlannerGrossArea == value))
                {
                    nFunctionPlannerGrossArea = value;
                    OnPropertyChanged("FunctionPlannerGrossArea");
                }
                return;
            }
        }
        public virtual decimal SumDesignedGrossArea
        {
            get
            {
                return nSumDesignedGrossArea;
            }
        }
        /// <summary>
        /// Returns the same value as DesignedNetArea; no separate sum field is kept.
        /// </summary>
        public virtual decimal SumDesignedNetArea
        {
            get
            {
                return DesignedNetArea;
            }
        }
        /// <summary>
        /// Divides the planner gross area by ProgrammedNetArea, which is the room sum when rooms
        /// exist. With no rooms, gross 130 and net 100 give 1.30; with rooms whose net sum is 120,
        /// 130 / 120 gives 1.08. A zero denominator gives 0.
        /// </summary>
        public virtual decimal FunctionPlannerGrossNetFactor
        {
            get
            {
                decimal programmedNetArea = ProgrammedNetArea;
                if (programmedNetArea == (decimal)0)
                {
                    return (decimal)0;
                }
                return decimal.Round(nFunctionPlannerGrossArea / programmedNetArea, 2);
            }

        }
        public virtual __VOFloat ProgrammedArea
        {
            get
            {
                return nProgrammedArea;
            }
            set
            {
                nProgrammedArea = value;
            }
        }
        /// <summary>
        /// Reads name and full_no from the RETURNING row of an insert or update and closes the
        /// query on both paths. A failed or empty result returns false and leaves cName and cFullNo
        /// unchanged.
        /// </summary>
        private bool LoadNameAndNumber(SQLQuery oQuery)
        {
            bool functionReturnValue = false;
            if (!oQuery.Success || oQuery.EOF)
            {
                oQuery.Close();
                functionReturnValue = false;
                return functionReturnValue;
            }
            cName = oQuery.FieldGetStringByName("name");
            cFullNo = oQuery.FieldGetStringByName("full_no");
            oQuery.Close();
            OnPropertyChanged("Number", false);
            OnPropertyChanged("Label", false);
            OnPropertyChanged("FullNo", false);
            functionReturnValue = true;
            return functionReturnValue;
        }
        /// <summary>
        /// Collects pictures from the level image table through the inherited GetImagesQuery,
        /// filtered by level_id and the group-element options. When no group element cache is
        /// given, it adds this level's diagrams after them. If either query fails, null is returned
        /// and any collected pictures are discarded.
        /// </summary>
        protected sealed override __Array GetImages(bool lAssignedToGroupElement, GroupElementCache oLimitToGroupElementCache)
        {
            __Array functionReturnValue = null;
            SQLQuery oQuery;
            __Array arData = new __Array(new __Usual[0]);
            FunctionProgramLevelPicture NewImage;
            FunctionProgramDiagramPicture NewDiagram;
            string sql = "";
            __Array arParams;
            string query = "";

            arParams = new __Array(new __Usual[] { nID });
            sql = GetImagesQuery("function_program_function_structure_image", "level_id = ? ", arParams, lAssignedToGroupElement, oLimitToGroupElementCache);
            oQuery = new SQLQuery(Project.Connection, sql, arParams, false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                functionReturnValue = null;
                return functionReturnValue;
            }
            while (!oQuery.EOF)
            {
                NewImage = new FunctionProgramLevelPicture(Project, oQuery.FieldGetIntByName("id"), global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time")), oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position"), oQuery.FieldGetStringByName("flag_no"), oQuery.FieldGetStringByName("group_no"), oQuery.FieldGetStringByName("group_element_no"));
                VulcanRTFuncs.Functions.AAdd(arData, NewImage);
                oQuery.Skip(1);
            }
            oQuery.Close();
            if (oLimitToGroupElementCache == null)
            {
                query = "SELECT id, name, description FROM diagram WHERE level_id=?";
                arParams = new __Array(new __Usual[] { nID });
                oQuery = new SQLQuery(Project.Connection, query, arParams, false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    functionReturnValue = null;
                    return functionReturnValue;
                }
                while (!oQuery.EOF)
                {
                    // The diagram caption is "name - description", for example "Flow - Main". When
                    // the description is empty the caption is "" and the name is not used.
                    sql = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
                    if (VulcanRTFuncs.Functions.Empty(sql))
                    {
                        sql = "";
                    }
                    else
                    {
                        sql = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")) + " - " + sql;
                    }
                    // Diagrams carry no timestamp, so the default DateTime is formatted, and their
                    // position is 0.
                    NewDiagram = new FunctionProgramDiagramPicture(this.Project, (int)oQuery.FieldGetByName("id"), global::Library.Functions.FormatDateTimeString(default(DateTime)), "", sql, 0);
                    VulcanRTFuncs.Functions.AAdd(arData, NewDiagram);
                    oQuery.Skip(1);
                }
                oQuery.Close();
            }
            functionReturnValue = arData;
            return functionReturnValue;
        }
        public virtual decimal ProgrammedAreaAsDecimal
        {
            get
            {
                return global::Library.Functions.FromFloatToSystemDecimal((__Usual)ProgrammedArea);
            }
        }
        /// <summary>
        /// With rooms this is the summed gross area of the rooms. Without rooms it falls back to
        /// ProgrammedNetArea, which is then the planner net area, not the planner gross area.
        /// </summary>
        public virtual decimal ProgrammedGrossArea
        {
            get
            {
                return RoomCount > 0 ? nSumProgrammedGrossArea : ProgrammedNetArea;
            }
        }
        /// <summary>
        /// With rooms this is the summed net area; otherwise it is the net area entered in the
        /// function planner.
        /// </summary>
        public virtual decimal ProgrammedNetArea
        {
            get
            {
                return RoomCount > 0 ? nSumProgrammedNetArea : nFunctionPlannerNetArea;
            }
        }
        public virtual decimal SumProgrammedGrossArea
        {
            get
            {
                return nSumProgrammedGrossArea;
            }
            set
            {
                if (nSumProgrammedGrossArea != value)
                {
                    nSumProgrammedGrossArea = value;
                    OnPropertyChanged("SumProgrammedGrossArea", false);
                }
                return;
            }
        }
        /// <summary>
        /// Fills the static cache through GetRoomFunctionStructureNames and copies it into a new
        /// collection on every call. If the lookup fails or returns nothing, an empty collection is
        /// returned.
        /// </summary>
        public static ObservableCollection<string> GetRoomFunctionStructureNamesCollection(Project oProject)
        {
            if (VulcanRTFuncs.Functions.Empty(GetRoomFunctionStructureNames(oProject)))
            {
                return new ObservableCollection<string>();
            }
            ObservableCollection<string> names = new ObservableCollection<string>();
            foreach (string name in aRoomFunctionStructureNames)
            {
                names.Add(name);
            }
            return names;
        }
        public virtual decimal SumProgrammedNetArea
        {
            get
            {
                return nSumProgrammedNetArea;
            }
            set
            {
                if (nSumProgrammedNetArea != value)
                {
                    nSumProgrammedNetArea = value;
                    OnPropertyChanged("SumProgrammedNetArea", false);
                }
                return;
            }
        }
        /// <summary>
        /// ColorConverter parses the Color string, so named colors and hex forms are accepted; a
        /// string it cannot parse makes the conversion throw.
        /// </summary>
        public virtual Color GetSystemDrawingColor()
        {
            Color functionReturnValue;
            System.Drawing.ColorConverter oColorConverter = new System.Drawing.ColorConverter();
            functionReturnValue = (System.Drawing.Color)oColorConverter.ConvertFromString(this.Color);
            return functionReturnValue;
        }
        /// <summary>
        /// An empty group element cache gives a debug message and null. Otherwise the new note has
        /// id 0 and takes its flag, group and element numbers from the cache's group hierarchy.
        /// </summary>
        public sealed override FunctionProgramElementNote NewFunctionProgramElementNote(GroupElementCache oNoteForGEC)
        {
            FunctionProgramElementNote functionReturnValue = null;
            if (VulcanRTFuncs.Functions.Empty(oNoteForGEC))
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "ERROR - Unable to create note for empty group element cache!" });
                functionReturnValue = null;
            }
            else
            {
                functionReturnValue = new FunctionProgramRoomLevelElementNote(0, Project, oNoteForGEC.Group.Flag.FlagNo, oNoteForGEC.Group.GroupNo, oNoteForGEC.GroupElementNo, this);
            }
            return functionReturnValue;
        }
    }

}
