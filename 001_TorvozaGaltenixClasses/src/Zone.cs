/*
 * Zone types and zones are kept as a tree under one root item, loaded from the zone_type and zone
 * tables and written back to them. ZoneTopItemFactory.GetAll builds the tree in two passes: every
 * zone type row becomes a child of a new root, then every zone row is attached to the type whose
 * Name equals the zone's zone_type column. Each Save chooses insert, delete or update from the
 * inherited lNew, lDeleted and lHasChanged flags. The stored name, cPKEY, is used in WHERE clauses
 * and is refreshed after a successful write, so renames work. Successful writes touch the root's
 * LastChanged timestamp.
 */
using System;
using Torvoza.Galtenix.Library;

using Vulcan;

using Vulcan.Internal;

using Torvoza.Galtenix.Language;



using Torvoza.Wpf;



namespace Torvoza.Galtenix.Classes
{
    using System.Drawing;

    using global::Library;

    using VulcanRTFuncs;

    public enum ElementType { Instance_Only, Type_Only };

    /// <summary>
    /// Shared base for Zone and ZoneType: a stored key and a display color that is produced on
    /// demand when none has been loaded or set.
    /// </summary>
    public abstract class AbstractZone : LevelItem
    {
        [ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
        public AbstractZone(params __Usual[] a) : base(a)
        {
        }

        /// <summary>
        /// Name of the row as last stored, set by Load and by a successful Save; it can differ from
        /// cName while a rename is pending, and it seeds GenerateColor.
        /// </summary>
        protected string cPKEY = "";

        protected string cColor = "";

        protected string cClassificationReference = "";

        public AbstractZone(Int32 nId, string cName, Project oProject) : base(nId, cName, oProject)
        {

        }

        /// <summary>
        /// Reading Color may first generate a color, so this never converts an empty string unless
        /// generation yields one. ColorConverter accepts names such as "Red" or hex such as
        /// "#FF0000" and throws on text it cannot parse.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual System.Drawing.Color GetSystemDrawingColor(params __Usual[] a)
        {
            ColorConverter converter = new ColorConverter();
            return ((System.Drawing.Color)(converter.ConvertFromString(Color)));
        }

        public virtual string Color
        {
            get
            {
                // An empty value, whether unloaded or loaded as an empty column, triggers
                // generation; the generated value is stored in cColor without a change
                // notification.
                if (VulcanRTFuncs.Functions.Empty(cColor))
                {
                    GenerateColor();
                }

                return cColor;
            }
            set
            {
                // Raises the notification only on a real change. It does not set lHasChanged, so
                // on its own it does not make Save run an update.
                if (cColor != value)
                {
                    cColor = value;
                    OnPropertyChanged("Color");
                }
            }
        }

        /// <summary>
        /// Seeded from the hash of the stored key, not the display name, so the seed stays the same
        /// across a rename that has not been saved yet.
        /// </summary>
        public virtual void GenerateColor()
        {
            cColor = WpfUtil.GenerateRandomStringColor(this.cPKEY.GetHashCode());
        }
    }

    /// <summary>
    /// A single zone row. Its parent in the tree is a ZoneType and its grandparent is the
    /// ZoneTopItem, which Save relies on when it touches the root.
    /// </summary>
    public class Zone : AbstractZone
    {
        /// <summary>
        /// Root captured by the delete branch of Save, so that HandleLevelItemRemoved can still
        /// reach it.
        /// </summary>
        private ZoneTopItem oZoneTopItem;

        protected string cDescription = "";

        /// <summary>
        /// Zone type name taken from the constructor or the zone_type column. TypeText falls back
        /// to it when there is no parent, and RemoveRoom uses it.
        /// </summary>
        protected string cZoneType = "";

        public Zone(Int32 nId, string cName, string cZoneType, Project oProject) : base(nId, cName, oProject)
        {
            this.cZoneType = cZoneType;
        }

        public virtual string Description
        {
            get
            {
                return cDescription;
            }
            set
            {
                // Only a real change marks the zone dirty, so assigning the same text does not
                // cause an UPDATE.
                if (!global::Library.Functions.StrEquals(value, cDescription))
                {
                    lHasChanged = true;
                    cDescription = value;
                }
            }
        }

        /// <summary>
        /// Goes through the ZoneType cast of the parent, so the zone must already be attached to a
        /// ZoneType for this to work.
        /// </summary>
        public virtual bool AddRoom(AbstractRoom oRoom)
        {
            return oRoom.SetZone(ZoneType.Name, cName);
        }

        public override LevelItemFactory Factory
        {
            get
            {
                LevelItemFactory result = null;
                return result;
            }
        }

        public override string Label
        {
            get
            {
                return PostGetLabel(cName);
            }
        }

        protected override void HandleLevelItemRemoved()
        {
            // Stays null unless a delete has been saved through Save, so removing an unsaved zone
            // touches nothing.
            if (oZoneTopItem != null)
            {
                oZoneTopItem.UpdateLastChanged();
            }
        }

        /// <summary>
        /// Fills every field from the current row of a query on the zone table. cPKEY comes from
        /// the name column, so later UPDATE and DELETE statements address this row.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            this.cCreated = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created"));
            this.cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            this.cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
            this.cZoneType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("zone_type"));
            this.cPKEY = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
            // A null or empty color column leaves cColor empty, and Color then generates one on
            // first read.
            this.cColor = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("color"));
            this.cClassificationReference = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("classification_reference"));
            return true;
        }

        public virtual bool AddRooms(__Array aRooms)
        {
            bool lSuccess = false;
            return lSuccess;
        }

        /// <summary>
        /// Each entry is an array of a numeric id, a localized caption and a flag.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aIds = new __Array(new __Usual[0]);
                VulcanRTFuncs.Functions.AAdd(aIds, new __Array(new __Usual[] {1340, Language.Language.GetLang("LANG_EDIT_ZONE"), true}));
                VulcanRTFuncs.Functions.AAdd(aIds, new __Array(new __Usual[] {1339, Language.Language.GetLang("LANG_DELETE_ZONE"), true}));
                return aIds;
            }
        }

        public override string TypeText
        {
            get
            {
                // While the zone is detached, as during GetAll before it is attached, this yields
                // the stored zone_type. Once attached, it yields the parent's current Name.
                return !(VulcanRTFuncs.Functions.Empty(this.oParent)) ? this.oParent.Name : cZoneType;
            }
        }

        public virtual ZoneType ZoneType
        {
            get
            {
                // Direct cast of the parent: null when there is no parent, and an
                // InvalidCastException when the parent is not a ZoneType.
                return (ZoneType)this.oParent;
            }
        }

        public virtual bool RemoveRoom(AbstractRoom oRoom)
        {
            // Passes the zone type with an empty zone name to SetZone.
            return oRoom.SetZone(this.cZoneType, "");
        }

        /// <summary>
        /// Branch order matters: lNew is checked before lDeleted, so an item with both flags takes
        /// the insert path. Without a parent nothing is written, because every statement needs the
        /// parent's name as zone_type.
        /// </summary>
        public override bool Save()
        {
            if (VulcanRTFuncs.Functions.Empty(this.oParent))
            {
                return false;
            }
            else if (lNew)
            {
                // The second array holds one flag per parameter, in the same order as the
                // placeholders.
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO zone (zone_type, name, description, color, classification_reference) VALUES (?, ?, ?, ?, ?)", new __Array(new __Usual[] {
                    this.oParent.Name,
                    this.cName,
                    this.cDescription,
                    this.cColor,
                    this.cClassificationReference
                }), new __Array(new __Usual[] {
                    false,
                    false,
                    true,
                    true,
                    true
                }));
                if ((!(oQuery.Success)))
                {
                    ((cSQLSelect)oQuery).Close();
                    return false;
                }
                lNew = false;
                ((cSQLSelect)oQuery).Close();
                // From now on the zone is addressed by the name just inserted.
                cPKEY = cName;
                // Zone to ZoneType to ZoneTopItem: the grandparent is the root whose timestamp is
                // refreshed.
                if (((this.Parent != null) && (this.Parent.Parent != null)))
                {
                    ((ZoneTopItem)this.Parent.Parent).UpdateLastChanged();
                }
                return true;
            }
            else if (lDeleted)
            {
                // Counts rooms of this zone, as found by rooms_in_zone(zone type, stored name),
                // that belong to projects other than the current one.
                SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT count(*) FROM room_function_structure f JOIN room r ON (f.id=r.level) JOIN rooms_in_zone(?,?) ON (r.id=rooms_in_zone) WHERE f.project_id <> ?", new __Array(new __Usual[] { this.oParent.Name, this.cPKEY, oProject.Number }), false);
                // A positive count cancels the delete. The flag is cleared so that the item goes
                // back to being an ordinary saved zone.
                if ((oQuery.Success && ((cSQLSelect)oQuery).FieldGet(1) > 0))
                {
                    global::Library.Functions.ErrorMsgBox("", Language.Language.GetLang("LANG_ZONE_HAS_ROOMS_IN_OTHER_PROJECTS"), null);
                    this.lDeleted = false;
                    return false;
                }
                // The delete key is the parent's name plus the stored name, so a rename that has
                // not been saved still hits the stored row.
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM zone WHERE zone_type=? AND name=?", new __Array(new __Usual[] { this.oParent.Name, this.cPKEY }), false);
                if ((!(oQuery.Success)))
                {
                    ((cSQLSelect)oQuery).Close();
                    return false;
                }
                ((cSQLSelect)oQuery).Close();
                // Unlike insert and update, this branch does not touch LastChanged directly. It
                // caches the root for HandleLevelItemRemoved.
                if (((this.Parent != null) && (this.Parent.Parent != null)))
                {
                    oZoneTopItem = (ZoneTopItem)this.Parent.Parent;
                }
                return true;
            }
            else if (lHasChanged)
            {
                // SET name takes the new name and WHERE name takes the old one. For example, a
                // zone stored as "A" and renamed to "B" runs name='B' WHERE name='A', and cPKEY
                // then becomes "B".
                SQLQuery oQuery = new SQLQuery(oProject.Connection, "UPDATE zone SET description=?, name=?, color=?, classification_reference=? WHERE zone_type=? AND name=?", new __Array(new __Usual[] {
                    cDescription,
                    this.cName,
                    this.cColor,
                    this.cClassificationReference,
                    this.oParent.Name,
                    this.cPKEY
                }), new __Array(new __Usual[] {
                    true,
                    false,
                    true,
                    true,
                    false,
                    false
                }));
                if ((!(oQuery.Success)))
                {
                    ((cSQLSelect)oQuery).Close();
                    return false;
                }
                ((cSQLSelect)oQuery).Close();
                lHasChanged = false;
                cPKEY = cName;
                if (((this.Parent != null) && (this.Parent.Parent != null)))
                {
                    ((ZoneTopItem)this.Parent.Parent).UpdateLastChanged();
                }
                return true;
            }
            else
            {
                // Nothing is pending, so this counts as success without touching the database.
                return true;
            }
        }

        /// <summary>
        /// Used by the match block in GetAll to find the zone's parent type.
        /// </summary>
        public virtual string ZoneTypeName
        {
            get
            {
                return this.TypeText;
            }
        }

        public virtual string ClassificationReference
        {
            get
            {
                return cClassificationReference;
            }
            set
            {
                // Raises a notification but does not set lHasChanged.
                if (!global::Library.Functions.StrEquals(cClassificationReference, value))
                {
                    cClassificationReference = value;
                    OnPropertyChanged("ClassificationReference");
                }
            }
        }
    }

    /// <summary>
    /// Builds Zone objects from rows of the zone table. Query sorts by zone_type, then name, so
    /// zones are appended to each type in name order.
    /// </summary>
    public class ZoneFactory : LevelItemFactory
    {
        public ZoneFactory(Project oProject) : base(oProject)
        {
        }

        [ClipperCallingConvention(new string[] { "oProject" })]
        public ZoneFactory(params __Usual[] a) : base(a)
        {
        }

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            // Constructed with id 0 and an empty zone type; Load then fills cZoneType and the
            // other fields from the same row.
            Zone oZone = new Zone(0, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), "", this.oProject);
            // Marked as not new before loading, so a later Save updates or deletes the row instead
            // of inserting it again.
            oZone.IsNew = false;
            oZone.Load(oQuery);
            return oZone;
        }

        public override string Query
        {
            get
            {
                return "SELECT * FROM zone ORDER BY zone_type, name";
            }
        }
    }



    /// <summary>
    /// Root of the zone tree. It has no row of its own, so Load and Save both report false; its
    /// only state is the LastChanged timestamp.
    /// </summary>
    public class ZoneTopItem : LevelItem
    {
        [ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
        public ZoneTopItem(params __Usual[] a) : base(a)
        {
        }

        private DateTime oLastChanged;

        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aIds = new __Array(new __Usual[0]);
                VulcanRTFuncs.Functions.AAdd(aIds, new __Array(new __Usual[] {1338, Language.Language.GetLang("LANG_NEW_ZONETYPE"), true}));
                return aIds;
            }
        }

        public override string StrId
        {
            get
            {
                // Must equal ZoneType.ParentStrId, which links zone types to this root.
                return "ZoneRootItem";
            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                return new ZoneTopItemFactory(new __Usual[] { new __Usual(oProject) });
            }
        }

        public override string Label
        {
            get
            {
                return Language.Language.GetLang("LANG_ZONES");
            }
        }

        public override bool Load(SQLQuery oQuery)
        {
            return false;
        }

        public virtual DateTime LastChanged
        {
            get
            {
                return oLastChanged;
            }
            set
            {
                // The notification fires only when the value differs.
                if (oLastChanged != value)
                {
                    oLastChanged = value;
                    OnPropertyChanged("LastChanged");
                }
            }
        }

        public override bool Save()
        {
            return false;
        }

        /// <summary>
        /// Called after successful zone and zone type writes, so anything bound to LastChanged sees
        /// each change.
        /// </summary>
        public virtual void UpdateLastChanged()
        {
            LastChanged = DateTime.Now;
        }
    }

    /// <summary>
    /// Creates the root, new zone types below it, and the whole tree from the database.
    /// </summary>
    public class ZoneTopItemFactory : LevelItemFactory
    {
        public ZoneTopItemFactory(Project oProject) : base(oProject)
        {
        }

        [ClipperCallingConvention(new string[] { "oProject" })]
        public ZoneTopItemFactory(params __Usual[] a) : base(a)
        {
        }

        [ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
        public override LevelItem CreateChild(params __Usual[] a)
        {
            // Arguments are read by position; a missing one becomes an empty __Usual.
            __Usual oParent = (a != null && a.Length > 0 ? a[0] : default(__Usual));
            __Usual tProject = a != null && a.Length > 1 ? a[1] : default(__Usual);
            __Usual nType = a != null && a.Length > 2 ? a[2] : default(__Usual);

            // A parent that is not a LevelItem is reported and gives null.
            if ((!(VulcanRTFuncs.Functions.IsInstanceOfUsual(oParent, "LEVELITEM"))))
            {
                global::Library.Functions.DebugOutput(new __Usual[] {
                    "ERROR - unable to add create child. parent is not LevelItem",
                    oParent
                });
                return null;
            }
            LevelItem oNewParent = (LevelItem)__Usual.ToObject(oParent);
            ZoneType oNewZT = new ZoneType(new __Usual[] { 0, "", tProject });
            // GetValidChildName is given the localized default caption and supplies the name for
            // the new type.
            oNewZT.Name = oNewParent.GetValidChildName(Language.Language.GetLang("LANG_NEW_ZONETYPE"));
            oNewParent.AppendChild(oNewZT);
            // The flags are set after naming and appending, so the new type ends up flagged only
            // as new and its next Save inserts it.
            oNewZT.HasChanged = false;
            oNewZT.IsNew = true;
            return oNewZT;
        }

        [ClipperCallingConvention(new string[] { })]
        public override LevelItem GetAll(params __Usual[] a)
        {
            // The holder is shared with the match block and reassigned for each zone row, so the
            // block always compares against the zone being placed.
            ZoneHolder oHolder = new ZoneHolder();
            ZoneType oNewZT;
            ZoneFactory oZF = new ZoneFactory(new __Usual[] { new __Usual(oProject) });
            ZoneTypeFactory oZTF = new ZoneTypeFactory(new __Usual[] { new __Usual(oProject) });
            // A fresh root is returned on every call; if a query fails it is returned with only
            // the children loaded so far.
            ZoneTopItem oNewParent = new ZoneTopItem(new __Usual[] { 0, Language.Language.GetLang("LANG_ZONES"), new __Usual(oProject) });
            SQLQuery oQuery = new SQLQuery(oProject.Connection, oZTF.Query, (__Array)null, false);
            if ((!(oQuery.Success)))
            {
                ((cSQLSelect)oQuery).Close();
                return oNewParent;
            }
            // First pass: every zone type becomes a direct child of the root, in name order.
            while ((!(oQuery.EOF)))
            {
                oNewZT = (ZoneType)oZTF.Create(oQuery, oProject);
                oNewParent.AppendChild(oNewZT);
                ((cSQLSelect)oQuery).Skip(1);
            }
            ((cSQLSelect)oQuery).Close();
            oQuery = new SQLQuery(oProject.Connection, oZF.Query, (__Array)null, false);
            if ((!(oQuery.Success)))
            {
                ((cSQLSelect)oQuery).Close();
                return oNewParent;
            }
            while ((!(oQuery.EOF)))
            {
                // The zone is still detached here, so its ZoneTypeName is the zone_type column
                // read by Load.
                oHolder.oZone = (Zone)oZF.Create(oQuery, oProject);
                // AScan returns a 1-based position, or 0 when no child matches.
                int nPos = (int)VulcanRTFuncs.Functions.AScan(new __Usual[] { oNewParent.Children, new ZoneTypeMatchBlock(oHolder) });
                // A zone whose type row is missing stops the whole load with an exception.
                if (nPos == 0)
                {
                    throw new ApplicationException(string.Format("Unable to get get parent for zone {0}, type {1}", oHolder.oZone.Name, oHolder.oZone.ZoneTypeName));
                }
                // The element index is zero-based: a match at position 2 is read from index 1.
                oNewZT = (ZoneType)__Usual.ToObject(oNewParent.Children.__GetElement(nPos - 1));
                oNewZT.AppendChild(oHolder.oZone);
                ((cSQLSelect)oQuery).Skip(1);
            }
            ((cSQLSelect)oQuery).Close();
            return oNewParent;
        }

        /// <summary>
        /// One-argument block for AScan: it receives a child of the root and compares that child's
        /// Name with the current zone's type name.
        /// </summary>
        private sealed class ZoneTypeMatchBlock : Codeblock
        {
            private ZoneHolder oHolder;

            internal ZoneTypeMatchBlock(ZoneHolder oHolder) : base(1)
            {
                this.oHolder = oHolder;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                __Usual oItem = Codeblock._BlockArg(a, 0);
                return global::Library.Functions.StrEquals((string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oItem), "Name"), oHolder.oZone.ZoneTypeName);
            }
        }

        private sealed class ZoneHolder
        {
            public Zone oZone;
        }
    }

    /// <summary>
    /// A zone type row. It sits directly under the ZoneTopItem and holds its zones as children.
    /// </summary>
    public class ZoneType : AbstractZone
    {
        [ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
        public ZoneType(params __Usual[] a) : base(a)
        {
        }

        /// <summary>
        /// These fields have no initializer and stay null until Load or a setter assigns them.
        /// </summary>
        protected string cDescription;

        protected string cClassificationType;

        protected string cClassificationUrl;

        public virtual string Description
        {
            get
            {
                return cDescription;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cDescription))
                {
                    // Only Description marks the type dirty. The classification setters notify
                    // only.
                    lHasChanged = true;
                    cDescription = value;
                }
            }
        }

        public virtual string ClassificationType
        {
            get
            {
                return cClassificationType;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(cClassificationType, value))
                {
                    cClassificationType = value;
                    OnPropertyChanged("ClassificationType");
                }
            }
        }

        /// <summary>
        /// A new query runs on every read. The result has one line per RFP element of this type,
        /// each ending in CRLF, and is empty if the query fails.
        /// </summary>
        public virtual string RfpElements
        {
            get
            {
                string cReturn;
                SQLQuery oQuery;
                cReturn = "";
                // Each line is the name, then " -> group_label" and " -> group_element_label" when
                // present. A NULL label makes its concatenation NULL, and COALESCE turns that into
                // empty text: name "X", group "G" and a NULL element give "X -> G".
                oQuery = new SQLQuery(oProject.Connection, "SELECT name||COALESCE(' -> '||group_label,'')||COALESCE(' -> '||group_element_label,'') FROM rfp_zone_view v JOIN rfp_flag USING (flag_no) JOIN rfp_group USING (flag_no, group_no) JOIN rfp_group_element USING (flag_no, group_no, group_element_no) WHERE v.type=? ORDER BY flag_position, pos_row, pos_column, group_element_position", new __Array(new __Usual[] { this.cPKEY }), false);
                if (oQuery.Success)
                {
                    while ((!(((cSQLSelect)oQuery).EOF)))
                    {
                        cReturn += global::Library.Functions.FromDBToString(oQuery.FieldGet(1)) + "\r\n";
                        ((cSQLSelect)oQuery).Skip(1);
                    }
                }
                ((cSQLSelect)oQuery).Close();
                return cReturn;
            }
        }

        public override __Array ContextMenuAIDs
        {
            get
            {
                __Array aIds = new __Array(new __Usual[0]);
                VulcanRTFuncs.Functions.AAdd(aIds, new __Array(new __Usual[] {1338, Language.Language.GetLang("LANG_ADD_ZONE"), true}));
                VulcanRTFuncs.Functions.AAdd(aIds, new __Array(new __Usual[] {1340, Language.Language.GetLang("LANG_EDIT_ZONETYPE"), true}));
                VulcanRTFuncs.Functions.AAdd(aIds, new __Array(new __Usual[] {1339, Language.Language.GetLang("LANG_DELETE_ZONETYPE"), true}));
                return aIds;
            }
        }

        public override string TypeText
        {
            get
            {
                return Language.Language.GetLang("LANG_ZONE_TYPE");
            }
        }

        public override LevelItemFactory Factory
        {
            get
            {
                return new ZoneTypeFactory(new __Usual[] { new __Usual(oProject) });
            }
        }

        public override string Label
        {
            get
            {
                return PostGetLabel(cName);
            }
        }

        /// <summary>
        /// Works with a caller's query positioned on the row, or looks up the row by cName itself.
        /// Only a query opened here is closed here.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool lDoCloseQuery = false;
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM zone_type WHERE name = ?", new __Array(new __Usual[] { cName }), false);
                if (!oQuery.Success)
                {
                    ((cSQLSelect)oQuery).Close();
                    return false;
                }
                lDoCloseQuery = true;
            }
            this.cCreated = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created"));
            this.cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            // The key is taken from cName, not from a column. ZoneTypeFactory passes the row's
            // name column as cName, so the two agree.
            cPKEY = cName;
            this.cDescription = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
            this.cClassificationType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("classification_type"));
            this.cClassificationUrl = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("classification_url"));
            if (lDoCloseQuery)
            {
                ((cSQLSelect)oQuery).Close();
            }
            // After loading, the object counts as unchanged and not deleted.
            lDeleted = false;
            lHasChanged = false;
            return true;
        }

        public override string ParentStrId
        {
            get
            {
                return "ZoneRootItem";
            }
        }

        public override bool Save()
        {
            SQLQuery oQuery;
            if (lNew)
            {
                // Only the name is inserted. The other columns are written by a later update.
                oQuery = new SQLQuery(oProject.Connection, "INSERT INTO zone_type (name) VALUES (?)", new __Array(new __Usual[] { cName }), false);
                if ((!(oQuery.Success)))
                {
                    ((cSQLSelect)oQuery).Close();
                    return false;
                }
                ((cSQLSelect)oQuery).Close();
                lNew = false;
                lHasChanged = false;
                cPKEY = cName;
                // The parent of a zone type is the root itself, one level up, unlike Zone, which
                // uses the grandparent.
                if (this.Parent != null)
                {
                    ((ZoneTopItem)this.Parent).UpdateLastChanged();
                }
                return true;
            }
            else if (lDeleted)
            {
                // The delete goes by the stored name, so a rename that has not been saved yet
                // still matches the stored row.
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM zone_type WHERE name = ?", new __Array(new __Usual[] { cPKEY }), false);
                if ((!(oQuery.Success)))
                {
                    ((cSQLSelect)oQuery).Close();
                    return false;
                }
                ((cSQLSelect)oQuery).Close();
                lHasChanged = false;
                if (this.Parent != null)
                {
                    ((ZoneTopItem)this.Parent).UpdateLastChanged();
                }
                return true;
            }
            else
            {
                if (lHasChanged)
                {
                    // Renames the same way Zone does: WHERE uses the stored name and SET uses the
                    // current one, and cPKEY follows after success.
                    oQuery = new SQLQuery(oProject.Connection, "UPDATE zone_type SET name=?, description=?, classification_type=?, classification_url=? WHERE name = ?", new __Array(new __Usual[] { this.cName, this.cDescription, this.cClassificationType, this.cClassificationUrl, this.cPKEY }), new __Array(new __Usual[] { false, true, true, true, false }));
                    if (!oQuery.Success)
                    {
                        ((cSQLSelect)oQuery).Close();
                        return false;
                    }
                    ((cSQLSelect)oQuery).Close();
                    lHasChanged = false;
                    cPKEY = cName;
                    if (this.Parent != null)
                    {
                        ((ZoneTopItem)this.Parent).UpdateLastChanged();
                    }
                }
                return true;
            }
        }

        public virtual string ClassificationUrl
        {
            get
            {
                return cClassificationUrl;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(cClassificationUrl, value))
                {
                    cClassificationUrl = value;
                    OnPropertyChanged("ClassificationUrl");
                }
            }
        }
    }

    /// <summary>
    /// Builds ZoneType objects from rows and creates new zones under a type.
    /// </summary>
    public class ZoneTypeFactory : LevelItemFactory
    {
        public ZoneTypeFactory(Project oProject) : base(oProject)
        {
        }

        [ClipperCallingConvention(new string[] { "oProject" })]
        public ZoneTypeFactory(params __Usual[] a) : base(a)
        {
        }

        [ClipperCallingConvention(new string[] { "oParent", "oProject", "nType" })]
        public override LevelItem CreateChild(params __Usual[] a)
        {
            __Usual oParent = (a != null && a.Length > 0 ? a[0] : default(__Usual));
            __Usual tProject = a != null && a.Length > 1 ? a[1] : default(__Usual);
            __Usual nType = a != null && a.Length > 2 ? a[2] : default(__Usual);

            if ((!(VulcanRTFuncs.Functions.IsInstanceOfUsual(oParent, "LEVELITEM"))))
            {
                global::Library.Functions.DebugOutput(new __Usual[] {
                    "ERROR - unable to add create child. parent is not LevelItem",
                    oParent
                });
                return null;
            }
            // The parent is cast to ZoneType directly, so any other LevelItem passed here raises
            // an InvalidCastException.
            ZoneType oNewParent = (ZoneType)__Usual.ToObject(oParent);
            // The type's name is stored as the zone's cZoneType, which TypeText falls back to
            // before the zone is attached.
            Zone oNewZone = new Zone(0, "", oNewParent.Name, oProject);
            oNewZone.Name = oNewParent.GetValidChildName(Language.Language.GetLang("LANG_NEW") + " " + Language.Language.GetLang("LANG_ZONE"));
            // The color is generated before the first Save, so the insert writes a non-empty color
            // value.
            oNewZone.GenerateColor();
            oNewParent.AppendChild(oNewZone);
            // The flags are set after naming and appending, so the zone is only flagged as new and
            // its next Save takes the insert path.
            oNewZone.HasChanged = false;
            oNewZone.IsNew = true;
            return oNewZone;
        }

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            // The id comes from the row's id column, and the factory's own project is used rather
            // than the parameter.
            ZoneType oZoneType = new ZoneType(new __Usual[] { oQuery.FieldGetByName("id"), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), new __Usual(this.oProject) });
            oZoneType.IsNew = false;
            // Passing the row makes Load read it in place instead of querying zone_type by name
            // again.
            oZoneType.Load(oQuery);
            return oZoneType;
        }

        public override string Query
        {
            get
            {
                return "SELECT * FROM zone_type ORDER BY name";
            }
        }
    }
}
