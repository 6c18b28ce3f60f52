/*
 * Holds the state and behaviour shared by room records of a project: an editable note, function
 * number and programmed area, cached audit stamps, equipment cost totals, zone lookups and room
 * descriptions. The changed-stamp getters and all four equipment stamp methods fetch lazily: while
 * their cached string is empty they call an abstract GetLastChanged* method, so a read may reach
 * the database. Each copy method refuses to copy a room onto itself, then runs one database
 * function over the project connection. Descriptions are read once into aRoomDescriptor by
 * LoadDescriptions, and SetRoomDescription compares against that cache to choose DELETE, INSERT or
 * UPDATE. The Note, RoomFunctionNumber and ProgrammedSqm setters mark lHasChanged only when the
 * value really differs.
 */
namespace Torvoza.Galtenix.Classes
{
    using System.Diagnostics;
    using VulcanRTFuncs;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Vulcan.VO;
    using global::System.Runtime.InteropServices;
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class AbstractRoom : DBItem
    {
        protected string cRoomFunctionNumber = "";
        /// <summary>
        /// Audit stamp caches: an empty string means not yet fetched, which is what makes the lazy
        /// getters below call their GetLastChanged* method.
        /// </summary>
        protected string cRFPChanged = "";
        protected string cRFPChangedBy = "";
        protected string cEquipmentChanged = "";
        protected string cEquipmentChangedBy = "";
        protected string cRFPCreated = "";
        protected string cRFPCreatedBy = "";
        protected string cEquipmentCreated = "";
        protected string cEquipmentCreatedBy = "";
        protected string cRoomSurfaceTreatmentChanged = "";
        protected string cRoomSurfaceTreatmentChangedBy = "";
        protected string cRoomSurfaceTreatmentCreated = "";
        protected string cRoomSurfaceTreatmentCreatedBy = "";
        /// <summary>
        /// Programmed net area; ProgrammedSqm and ProgrammedSqmAsDouble both read and write this
        /// one field.
        /// </summary>
        protected __VOFloat nProgrammedSqm;
        protected __VOFloat nProgrammedGrossSqm;
        protected int nRFPType;
        protected int nRoomSurfaceTreatmentType;
        protected string cNote = "";
        /// <summary>
        /// Zone rows read by GetZone, which takes element 0 of each row as the zone type and
        /// element 1 as the zone name.
        /// </summary>
        public __Array aZones;
        protected string cZoneTable = "";
        protected bool lCostLoaded = false;
        public bool lZonesLoaded = false;
        /// <summary>
        /// Cost totals are set only by LoadEquipmentCost and keep their previous values when its
        /// query fails.
        /// </summary>
        protected __VOFloat nNetEquipmentCost;
        protected __VOFloat nGrossEquipmentCost;
        /// <summary>
        /// Guards LoadDescriptions so aRoomDescriptor is read at most once, until DescriptionsRead
        /// is set false again.
        /// </summary>
        protected bool lDescriptionsRead = false;
        /// <summary>
        /// Rows of {field name, value}, one per field defined in the field table, ordered by name.
        /// </summary>
        protected __Array aRoomDescriptor;
        /// <summary>
        /// Base table name substituted into the description SQL; field definitions come from the
        /// same name with the suffix _field.
        /// </summary>
        protected string cRoomDescriptionTable = "";
        public AbstractRoom(int nId, Project oProject) : 
                base(nId, oProject)
        {
        }
        /// <summary>
        /// GetZone calls this before every scan and then reads aZones, so it must leave aZones as
        /// rows of type then name.
        /// </summary>
        public abstract void LoadZoneInfo();
        /// <summary>
        /// A value equal to the current note by StrEquals leaves lHasChanged untouched, so a no-op
        /// edit does not mark the record for saving.
        /// </summary>
        public virtual string Note
        {
            get
            {
                return cNote;
            }
            set
            {
                if ((global::Library.Functions.StrEquals(cNote, value) ? 0 : 1) != 0)
                {
                    lHasChanged = true;
                    cNote = value;
                }
            }
        }
        /// <summary>
        /// Copies the equipment of list type oListType from room nFromRoom into this room through
        /// copy_equipment, whose first two arguments are source and target room. A copy onto the
        /// same room shows an error box and returns false without touching the database. The result
        /// is the query's Success flag; the cached equipment stamps are not refreshed.
        /// </summary>
        public virtual bool CopyEquipmentFrom(int nFromRoom, EquipmentListType oListType)
        {
            if (nID == nFromRoom)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), (Window)(oProject.ShellWindow));
                return false;
            }
            SQLQuery x = new SQLQuery(oProject.Connection, "SELECT copy_equipment(?,?,?)", new __Array(new __Usual[] { nFromRoom, nID, oListType.Id }), false);
            bool EqualsResult = x.Success;
            x.Close();
            return EqualsResult;
        }
        public virtual int RoomSurfaceTreatmentType
        {
            get
            {
                return nRoomSurfaceTreatmentType;
            }
        }
        public virtual string RoomSurfaceTreatmentCreated
        {
            get
            {
                return cRoomSurfaceTreatmentCreated;
            }
        }
        public virtual string RoomSurfaceTreatmentCreatedBy
        {
            get
            {
                return cRoomSurfaceTreatmentCreatedBy;
            }
        }
        /// <summary>
        /// While the cache is empty, GetLastChangedRoomSurfaceTreatment is called and the field is
        /// returned as it stands afterwards, so a stamp that stays empty causes that call on every
        /// read.
        /// </summary>
        public virtual string RoomSurfaceTreatmentChanged
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(cRoomSurfaceTreatmentChanged))
                {
                    GetLastChangedRoomSurfaceTreatment();
                }
                return cRoomSurfaceTreatmentChanged;
            }
        }
        /// <summary>
        /// Called by the four equipment stamp methods whenever their cache field is empty, with the
        /// same oListType they received.
        /// </summary>
        public abstract void GetLastChangedEquipment(EquipmentListType oListType);
        /// <summary>
        /// The cached stamp is not tied to oListType: once any list type has filled
        /// cEquipmentCreated, calls with another list type return that same value without calling
        /// GetLastChangedEquipment.
        /// </summary>
        public virtual string EquipmentCreated(EquipmentListType oListType)
        {
            if (VulcanRTFuncs.Functions.Empty(cEquipmentCreated))
            {
                GetLastChangedEquipment(oListType);
            }
            return cEquipmentCreated;
        }
        /// <summary>
        /// Copies room nID's RFP into this room (copy_rfp takes source, then target) and, only on
        /// success, calls GetLastChangedRFP before closing the query so the changed stamps reflect
        /// the copy. The parameter hides the nID field, hence this.nID for the own id.
        /// </summary>
        public virtual bool CopyRFPFrom(int nID)
        {
            if (this.nID == nID)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), (Window)(oProject.ShellWindow));
                return false;
            }
            SQLQuery x = new SQLQuery(oProject.Connection, "SELECT copy_rfp(?,?)", new __Array(new __Usual[] { nID, this.nID }), false);
            bool EqualsResult = x.Success;
            if (EqualsResult)
            {
                GetLastChangedRFP();
            }
            x.Close();
            return EqualsResult;
        }
        public virtual string EquipmentChangedBy(EquipmentListType oListType)
        {
            if (VulcanRTFuncs.Functions.Empty(cEquipmentChangedBy))
            {
                GetLastChangedEquipment(oListType);
            }
            return cEquipmentChangedBy;
        }
        public virtual string EquipmentCreatedBy(EquipmentListType oListType)
        {
            if (VulcanRTFuncs.Functions.Empty(cEquipmentCreatedBy))
            {
                GetLastChangedEquipment(oListType);
            }
            return cEquipmentCreatedBy;
        }
        /// <summary>
        /// Copies this room's surface treatment to room nID; CopyRoomSurfaceTreatmentFrom calls the
        /// same function with the two ids swapped. Neither refreshes the surface treatment stamps.
        /// </summary>
        public virtual bool CopyRoomSurfaceTreatment(int nID)
        {
            if (this.nID == nID)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), (Window)(oProject.ShellWindow));
                return false;
            }
            SQLQuery x = new SQLQuery(oProject.Connection, "SELECT copy_room_surface_treatment(?,?)", new __Array(new __Usual[] { this.nID, nID }), false);
            bool EqualsResult = x.Success;
            x.Close();
            return EqualsResult;
        }
        public virtual bool CopyRoomSurfaceTreatmentFrom(int nID)
        {
            if (this.nID == nID)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), (Window)(oProject.ShellWindow));
                return false;
            }
            SQLQuery x = new SQLQuery(oProject.Connection, "SELECT copy_room_surface_treatment(?,?)", new __Array(new __Usual[] { nID, this.nID }), false);
            bool EqualsResult = x.Success;
            x.Close();
            return EqualsResult;
        }
        public virtual string EquipmentChanged(EquipmentListType oListType)
        {
            if (VulcanRTFuncs.Functions.Empty(cEquipmentChanged))
            {
                GetLastChangedEquipment(oListType);
            }
            return cEquipmentChanged;
        }
        /// <summary>
        /// Mirror of CopyEquipmentFrom with this room as the source: room 12 calling
        /// CopyEquipment(30, list) runs copy_equipment(12, 30, list.Id).
        /// </summary>
        public virtual bool CopyEquipment(int nToRoom, EquipmentListType oListType)
        {
            if (nID == nToRoom)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), (Window)(oProject.ShellWindow));
                return false;
            }
            SQLQuery x = new SQLQuery(oProject.Connection, "SELECT copy_equipment(?,?,?)", new __Array(new __Usual[] { nID, nToRoom, oListType.Id }), false);
            bool EqualsResult = x.Success;
            x.Close();
            return EqualsResult;
        }
        /// <summary>
        /// Copies this room's RFP to room nID; the copy changes the other room, so this room's
        /// stamps are left as they are.
        /// </summary>
        public virtual bool CopyRFP(int nID)
        {
            if (this.nID == nID)
            {
                global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_CANT_COPY_TO_ITSELF"), (Window)(oProject.ShellWindow));
                return false;
            }
            SQLQuery x = new SQLQuery(oProject.Connection, "SELECT copy_rfp(?,?)", new __Array(new __Usual[] { this.nID, nID }), false);
            bool EqualsResult = x.Success;
            x.Close();
            return EqualsResult;
        }
        /// <summary>
        /// The setter only overwrites the cache and does not set lHasChanged; assigning an empty
        /// string makes the next read call GetLastChangedRFP again.
        /// </summary>
        public virtual string RFPChanged
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(cRFPChanged))
                {
                    GetLastChangedRFP();
                }
                return cRFPChanged;
            }
            set
            {
                cRFPChanged = value;
            }
        }
        /// <summary>
        /// Unlike the changed stamps, the created stamps are returned as cached and never trigger a
        /// fetch.
        /// </summary>
        public virtual string RFPCreated
        {
            get
            {
                return cRFPCreated;
            }
        }
        public virtual string RoomSurfaceTreatmentChangedBy
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(cRoomSurfaceTreatmentChangedBy))
                {
                    GetLastChangedRoomSurfaceTreatment();
                }
                return cRoomSurfaceTreatmentChangedBy;
            }
        }
        public virtual string RFPChangedBy
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(cRFPChangedBy))
                {
                    GetLastChangedRFP();
                }
                return cRFPChangedBy;
            }
            set
            {
                cRFPChangedBy = value;
            }
        }
        public virtual string RFPCreatedBy
        {
            get
            {
                return cRFPCreatedBy;
            }
        }
        /// <summary>
        /// Sums quantity times article price over the rows purchase_occurrence returns for this
        /// room, list type and project number, giving gross and net totals. For example, gross
        /// quantities 2 and 3 at prices 10 and 5 give a gross total of 2*10 + 3*5 = 35. If the
        /// query fails, both totals keep their earlier values.
        /// </summary>
        public virtual void LoadEquipmentCost(EquipmentListType oListType)
        {
            SQLQuery oQuery;
            string cSQL = "SELECT sum(gross_quantity*price) AS gross_price, sum(net_quantity*price) AS net_price FROM purchase_occurrence('room',?,?,?) JOIN article a USING (article_id)";
            oQuery = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { nID, oListType.Id, oProject.Number }), false);
            if (oQuery.Success)
            {
                nNetEquipmentCost = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("net_price"));
                nGrossEquipmentCost = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("gross_price"));
            }
            oQuery.Close();
        }
        /// <summary>
        /// Formatted with the picture 999,999,999, which has no decimal positions; this getter
        /// loads nothing, so LoadEquipmentCost must run first.
        /// </summary>
        public virtual string NetEquipmentCost
        {
            get
            {
                return VulcanRTFuncs.Functions.Transform(nNetEquipmentCost, "999,999,999");
            }
        }
        public virtual string GrossEquipmentCost
        {
            get
            {
                return VulcanRTFuncs.Functions.Transform(nGrossEquipmentCost, "999,999,999");
            }
        }
        /// <summary>
        /// Called by RFPChanged and RFPChangedBy while their caches are empty, and after a
        /// successful CopyRFPFrom.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public abstract void GetLastChangedRFP(params __Usual[] p0);
        /// <summary>
        /// Only a value different from the stored one sets lHasChanged; this setter raises no
        /// property change notification itself.
        /// </summary>
        public virtual __VOFloat ProgrammedSqm
        {
            get
            {
                return nProgrammedSqm;
            }
            set
            {
                if (value != nProgrammedSqm)
                {
                    lHasChanged = true;
                    nProgrammedSqm = value;
                }
            }
        }
        /// <summary>
        /// The setter goes through ProgrammedSqm so its change check applies, then raises
        /// OnPropertyChanged for this property name even when the value was unchanged.
        /// </summary>
        public virtual double ProgrammedSqmAsDouble
        {
            get
            {
                return ProgrammedSqm.Value;
            }
            set
            {
                ProgrammedSqm = (__VOFloat)value;
                OnPropertyChanged("ProgrammedSqmAsDouble");
            }
        }
        public abstract ArticleOccurrence CreateOccurrence(DBItem oItem, DBItem oOccursIn, EquipmentListType oListType);
        public abstract __Array GetArticleOccurrences(bool lWithSubs, FieldQueryParts oQueryParts, EquipmentListType oListType);
        [ClipperCallingConvention(new string[] { })]
        public abstract void GetLastChangedRoomSurfaceTreatment(params __Usual[] p0);
        [ClipperCallingConvention(new string[] { })]
        public abstract override void GetLastChanged(params __Usual[] p0);
        public abstract string EquipmentTypeTextFor(EquipmentListType oListType);
        public abstract int EquipmentTypeFor(EquipmentListType oListType);
        /// <summary>
        /// Same change check as Note: equal strings leave the record unchanged.
        /// </summary>
        public string RoomFunctionNumber
        {
            get
            {
                return cRoomFunctionNumber;
            }
            set
            {
                if ((global::Library.Functions.StrEquals(cRoomFunctionNumber, value) ? 0 : 1) != 0)
                {
                    lHasChanged = true;
                    cRoomFunctionNumber = value;
                }
            }
        }
        /// <summary>
        /// Calls LoadZoneInfo on every lookup, then scans aZones for the first row whose type
        /// matches cType and returns its name. A match gives a positive row number and no match
        /// gives 0; the element read is nLine - 1, column 1. Example: rows {A, x} and {B, y} with
        /// cType B give nLine 2, read element [1, 1] and return y; an unknown type returns an empty
        /// string.
        /// </summary>
        public virtual string GetZone(string cType)
        {
            AbstractRoom.ZoneTypeClosure oClosure;
            oClosure = new AbstractRoom.ZoneTypeClosure();
            oClosure.cType = cType;
            LoadZoneInfo();
            int nLine = (int)VulcanRTFuncs.Functions.AScanExact(aZones, (__Usual)(Codeblock)new AbstractRoom.ZoneTypeBlock(oClosure));
            if (nLine > 0)
            {
                return (string)aZones.__GetElement(new int[] { nLine - 1, 1 });
            }
            return "";
        }
        public virtual bool SetZone(string cType, string cName)
        {
            bool lSuccess = false;
            return lSuccess;
        }
        /// <summary>
        /// Write-only switch; setting it false makes the next LoadDescriptions call query the
        /// database again.
        /// </summary>
        public virtual bool DescriptionsRead
        {
            set
            {
                lDescriptionsRead = value;
            }
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class ZoneTypeClosure
        {
            /// <summary>
            /// Type captured for ZoneTypeBlock, set before the scan starts.
            /// </summary>
            public string cType;
            public ZoneTypeClosure()
            {
            }
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class ZoneTypeBlock : Codeblock
        {
            private AbstractRoom.ZoneTypeClosure oClosure;
            /// <summary>
            /// Compares element 0 of the scanned row with the captured type through
            /// __InexactEquals.
            /// </summary>
            private __Usual Matches(__Usual x)
            {
                return (__Usual)__Usual.__InexactEquals(((__Array)x).__GetElement(0), oClosure.cType);
            }
            /// <summary>
            /// Called by AScanExact for each row; argument 0 is the row itself.
            /// </summary>
            public override __Usual Eval(params __Usual[] a)
            {
                AbstractRoom.ZoneTypeBlock oBlock = this;
                __Usual x;
                x = oBlock.Matches(Codeblock._BlockArg(a, 0));
                return x;
            }
            [DebuggerNonUserCode()]
            internal ZoneTypeBlock(AbstractRoom.ZoneTypeClosure a) : 
                    base(1)
            {
                oClosure = a;
            }
        }
        /// <summary>
        /// Same lookup as GetZone, run over aRoomDescriptor after LoadDescriptions, which does
        /// nothing once lDescriptionsRead is true. A type with no row writes a debug message and
        /// returns an empty string.
        /// </summary>
        public virtual string GetRoomDescription(string cType)
        {
            AbstractRoom.DescriptionTypeClosure oClosure;
            oClosure = new AbstractRoom.DescriptionTypeClosure();
            oClosure.cType = cType;
            LoadDescriptions();
            int nLine = (int)VulcanRTFuncs.Functions.AScanExact(aRoomDescriptor, (__Usual)(Codeblock)new AbstractRoom.DescriptionTypeBlock(oClosure));
            if (nLine > 0)
            {
                return (string)aRoomDescriptor.__GetElement(new int[] { nLine - 1, 1 });
            }
            global::Library.Functions.DebugOutput("ERROR: WRONG ROOM DESCRIPTION TYPE ", oClosure.cType);
            return "";
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class DescriptionTypeClosure
        {
            public string cType;
            public DescriptionTypeClosure()
            {
            }
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class DescriptionTypeBlock : Codeblock
        {
            private AbstractRoom.DescriptionTypeClosure oClosure;
            /// <summary>
            /// Uses the same __InexactEquals comparison as the zone lookup.
            /// </summary>
            private __Usual Matches(__Usual x)
            {
                return (__Usual)__Usual.__InexactEquals(((__Array)x).__GetElement(0), oClosure.cType);
            }
            public override __Usual Eval(params __Usual[] a)
            {
                AbstractRoom.DescriptionTypeBlock oBlock = this;
                __Usual x;
                x = oBlock.Matches(Codeblock._BlockArg(a, 0));
                return x;
            }
            [DebuggerNonUserCode()]
            internal DescriptionTypeBlock(AbstractRoom.DescriptionTypeClosure a) : 
                    base(1)
            {
                oClosure = a;
            }
        }
        [ClipperCallingConvention(new string[] { })]
        public virtual void LoadDescriptions(params __Usual[] a)
        {
            string cSQL;
            SQLQuery x;
            // The table name is formatted into the SQL text, and only the room id is a bound
            // parameter. The left outer join keeps every field row, so fields the room has no
            // value for still appear, giving one aRoomDescriptor row per defined field.
            cSQL = string.Format("SELECT * FROM {0}_field NATURAL LEFT OUTER JOIN (SELECT * FROM {0} WHERE room=?) foo ORDER BY name", (object) cRoomDescriptionTable);
            if ((lDescriptionsRead ? 0 : 1) != 0)
            {
                // Set before the query runs, so a failed read is not retried until
                // DescriptionsRead is set false, and aRoomDescriptor keeps whatever it held
                // before.
                lDescriptionsRead = true;
                x = new SQLQuery(oProject.Connection, cSQL, new __Array(new __Usual[] { VulcanRTFuncs.Functions.AsString(nID) }));
                if ((x.Success ? 0 : 1) != 0)
                {
                    x.Close();
                }
                else
                {
                    // Rebuilt from scratch on each successful read, so rows from an earlier read
                    // do not pile up.
                    aRoomDescriptor = new __Array(new __Usual[0]);
                    while ((x.EOF ? 0 : 1) != 0)
                    {
                        VulcanRTFuncs.Functions.AAdd(aRoomDescriptor, (__Usual)new __Array(new __Usual[] { global::Library.Functions.FromDBToString(x.FieldGetByName("name")), global::Library.Functions.FromDBToString(x.FieldGetByName("value")) }));
                        x.Skip(1);
                    }
                    x.Close();
                }
            }
        }
        /// <summary>
        /// Chooses the statement from the cached value, not from the database: clearing a stored
        /// value deletes the row, filling an empty one inserts it, and a different value updates
        /// it. Example: cached empty with cVal oak runs INSERT, cached oak with cVal empty runs
        /// DELETE, and cached oak with cVal oak runs nothing and returns true.
        /// </summary>
        public virtual bool SetRoomDescription(string cType, string cVal)
        {
            AbstractRoom.DescriptionSetTypeClosure oClosure;
            oClosure = new AbstractRoom.DescriptionSetTypeClosure();
            oClosure.cType = cType;
            LoadDescriptions();
            uint nLine = VulcanRTFuncs.Functions.AScanExact(aRoomDescriptor, (__Usual)(Codeblock)new AbstractRoom.DescriptionSetTypeBlock(oClosure));
            // No matching row means an unknown type, which is logged and reported as false without
            // any write.
            if (nLine < 1)
            {
                global::Library.Functions.DebugOutput("ERROR: WRONG ROOM DESCRIPTION TYPE ", oClosure.cType, cVal);
                return false;
            }
            else
            {
                bool lSuccess = true;
                SQLQuery x = default(SQLQuery);
                int nRow = (int)nLine - 1;
                if (VulcanRTFuncs.Functions.Empty(cVal) && !VulcanRTFuncs.Functions.Empty(aRoomDescriptor.__GetElement(new int[] { nRow, 1 })))
                {
                    x = new SQLQuery(oProject.Connection, string.Format("DELETE FROM {0} WHERE name=? AND room=?", (object) cRoomDescriptionTable), new __Array(new __Usual[] { oClosure.cType, nID }));
                }
                else
                {
                    if (!VulcanRTFuncs.Functions.Empty(cVal) && VulcanRTFuncs.Functions.Empty(aRoomDescriptor.__GetElement(new int[] { nRow, 1 })))
                    {
                        x = new SQLQuery(oProject.Connection, string.Format("INSERT INTO {0} (value, name, room) VALUES (?,?,?)", (object) cRoomDescriptionTable), new __Array(new __Usual[] { cVal, oClosure.cType, nID }));
                    }
                    else
                    {
                        if (!VulcanRTFuncs.Functions.Empty(cVal) && !VulcanRTFuncs.Functions.Empty(aRoomDescriptor.__GetElement(new int[] { nRow, 1 })) && !global::Library.Functions.StrEquals(cVal, (string)aRoomDescriptor.__GetElement(new int[] { nRow, 1 })))
                        {
                            x = new SQLQuery(oProject.Connection, string.Format("UPDATE {0} SET value=? WHERE name=? AND room=?", (object) cRoomDescriptionTable), new __Array(new __Usual[] { cVal, oClosure.cType, nID }));
                        }
                    }
                }
                // x is still default when none of the three cases applied, with both values empty
                // or equal; then no statement ran and lSuccess stays true.
                if ((VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(x)) ? 0 : 1) != 0)
                {
                    if (x.Success)
                    {
                        // Keeps the cache in step with the database so the next call picks the
                        // right statement; on failure the cache keeps its old value.
                        aRoomDescriptor.__SetElement((__Usual)cVal, new int[] { nRow, 1 });
                    }
                    else
                    {
                        lSuccess = false;
                    }
                    x.Close();
                }
                return lSuccess;
            }
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class DescriptionSetTypeClosure
        {
            public string cType;
            public DescriptionSetTypeClosure()
            {
            }
        }
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        private sealed class DescriptionSetTypeBlock : Codeblock
        {
            private AbstractRoom.DescriptionSetTypeClosure oClosure;
            /// <summary>
            /// Uses the == operator rather than the __InexactEquals used by the two lookup blocks,
            /// so writes match field names by a different comparison than GetRoomDescription.
            /// </summary>
            private __Usual Matches(__Usual x)
            {
                return (__Usual)(((__Array)x).__GetElement(0) == (__Usual)oClosure.cType);
            }
            /// <summary>
            /// Called by AScanExact for each row of aRoomDescriptor; argument 0 is the row.
            /// </summary>
            public override __Usual Eval(params __Usual[] a)
            {
                AbstractRoom.DescriptionSetTypeBlock oBlock = this;
                __Usual x;
                x = oBlock.Matches(Codeblock._BlockArg(a, 0));
                return x;
            }
            [DebuggerNonUserCode()]
            internal DescriptionSetTypeBlock(AbstractRoom.DescriptionSetTypeClosure a) : 
                    base(1)
            {
                oClosure = a;
            }
        }
        public virtual int RFPType
        {
            get
            {
                return nRFPType;
            }
        }
    }
}
