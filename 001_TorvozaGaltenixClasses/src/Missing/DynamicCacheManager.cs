using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Builds the cached GUI (WindowCache) of one kind of dynamic window from its definition
    /// tables: flags, groups, group elements and fields, each read with the query the subclass
    /// sets, and names those tables (the relations) for editing the definitions.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class DynamicCacheManager
    {
        protected string cName = "";
        protected string cQueryFlag = "";
        protected string cQueryGroup = "";
        protected string cQueryGroupElement = "";
        protected string cQueryField = "";
        protected string cFlagRel = "";
        protected string cGroupRel = "";
        protected string cGroupElementRel = "";
        protected string cFieldRel = "";
        /// <summary>Whether the window is drawn with a tab per flag.</summary>
        protected bool lDrawTab;
        /// <summary>Whether the flags' placement column is read.</summary>
        protected bool lUsePlacement;
        /// <summary>Whether flags without a placement are left out.</summary>
        protected bool lPlacementNotNull;
        /// <summary>Whether the group elements' element_type column (I instance, T type) is read.</summary>
        protected bool lContainsElementType;
        /// <summary>The data tables whose rows refer to these definitions.</summary>
        protected __Array aDataDependantTables = new __Array();

        /// <summary>Logical fields by the id (flag, group, element, field) they had before a copy or move.</summary>
        protected Dictionary<string, FieldCache> oEnableDisableIdPairs = new Dictionary<string, FieldCache>();
        /// <summary>Fields with DisabledBy entries, by the flag they had before a copy or move.</summary>
        protected List<KeyValuePair<string, FieldCache>> aEnableDisableElements = new List<KeyValuePair<string, FieldCache>>();

        public DynamicCacheManager()
        {
        }

        public virtual string Name
        {
            get
            {
                return cName;
            }
        }

        public virtual string FlagRelation
        {
            get
            {
                return cFlagRel;
            }
        }

        public virtual string GroupRelation
        {
            get
            {
                return cGroupRel;
            }
        }

        public virtual string GroupElementRelation
        {
            get
            {
                return cGroupElementRel;
            }
        }

        public virtual string FieldRelation
        {
            get
            {
                return cFieldRel;
            }
        }

        /// <summary>The application's cached GUI of this kind.</summary>
        public virtual WindowCache GetCache(AppData oAppData)
        {
            return null;
        }

        /// <summary>Drops the application's cached GUI of this kind, so it is built again when next used.</summary>
        public virtual void InvalidateCache(AppData oAppData)
        {
        }

        /// <summary>The question asked before changed definitions are saved.</summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual string GetConfirmSavingCacheString(params __Usual[] a)
        {
            return "";
        }

        /// <summary>
        /// Remembers the logical field oField, which had the id (flag, group, element, field)
        /// before it was copied or moved, so fields disabled by the old id can be pointed at it.
        /// </summary>
        public virtual void AddEnableDisableIdPair(string cFlagNo, string cGroupNo, string cGroupElementNo, string cFieldNo, FieldCache oField)
        {
            oEnableDisableIdPairs[cFlagNo + "/" + cGroupNo + "/" + cGroupElementNo + "/" + cFieldNo] = oField;
        }

        /// <summary>Remembers a copied or moved field with DisabledBy entries under the flag it came from.</summary>
        public virtual void AddEnableDisableElement(string cFlagNo, FieldCache oField)
        {
            aEnableDisableElements.Add(new KeyValuePair<string, FieldCache>(cFlagNo, oField));
        }

        /// <summary>
        /// Reads the definitions with the four queries into a new WindowCache: flags, then their
        /// groups, elements and fields, matched by number; rows whose parent is missing are left
        /// out. Each level is sorted by position. A failed query leaves that level empty.
        /// </summary>
        public virtual WindowCache Build(cSQLConnection oConnection)
        {
            WindowCache oCache = new WindowCache(cName, lDrawTab);
            SQLQuery oQuery;

            oQuery = new SQLQuery(oConnection, cQueryFlag, new __Array(), false);
            while (oQuery.Success && !oQuery.EOF)
            {
                string cPlacement = lUsePlacement ? global::Library.Functions.FromDBToString(oQuery.FieldGetByName("placement")) : "";
                if (!(lPlacementNotNull && VulcanRTFuncs.Functions.Empty(cPlacement)))
                {
                    FlagCache oFlag = new FlagCache(oCache, _Str(oQuery, "name"), _Str(oQuery, "flag_no"),
                        global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("enable")),
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("flag_position")), "flag");
                    oFlag.Placement = cPlacement;
                    oFlag.HasChanged = false;
                    VulcanRTFuncs.Functions.AAdd(oCache.aFlags, oFlag);
                }
                oQuery.Skip(1);
            }
            oQuery.Close();

            oQuery = new SQLQuery(oConnection, cQueryGroup, new __Array(), false);
            while (oQuery.Success && !oQuery.EOF)
            {
                FlagCache oFlag = oCache.GetFlag(_Str(oQuery, "flag_no"));
                if (oFlag != null)
                {
                    GroupCache oGroup = new GroupCache(oFlag, _Str(oQuery, "group_no"), _Str(oQuery, "group_label"), false,
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("pos_row")), "group");
                    VulcanRTFuncs.Functions.AAdd(oFlag.aGroups, oGroup);
                }
                oQuery.Skip(1);
            }
            oQuery.Close();

            oQuery = new SQLQuery(oConnection, cQueryGroupElement, new __Array(), false);
            while (oQuery.Success && !oQuery.EOF)
            {
                GroupCache oGroup = oCache.GetGroup(_Str(oQuery, "flag_no"), _Str(oQuery, "group_no"));
                if (oGroup != null)
                {
                    GroupElementCache oElement = new GroupElementCache(new __Usual[0]);
                    oElement.Group = oGroup;
                    oElement.GroupElementNo = _Str(oQuery, "group_element_no");
                    oElement.aFields = new __Array();
                    oElement.Label = _Str(oQuery, "group_element_label");
                    oElement.Position = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("group_element_position"));
                    if (lContainsElementType)
                    {
                        oElement.ElementType = _Str(oQuery, "element_type") == "I" ? ElementType.Instance_Only : ElementType.Type_Only;
                    }
                    oElement.HasChanged = false;
                    VulcanRTFuncs.Functions.AAdd(oGroup.aElements, oElement);
                }
                oQuery.Skip(1);
            }
            oQuery.Close();

            oQuery = new SQLQuery(oConnection, cQueryField, new __Array(), false);
            while (oQuery.Success && !oQuery.EOF)
            {
                GroupElementCache oElement = oCache.GetGroupElement(_Str(oQuery, "flag_no"), _Str(oQuery, "group_no"), _Str(oQuery, "group_element_no"));
                if (oElement != null)
                {
                    FieldCache oField = new FieldCache(oElement, _Str(oQuery, "field_no"), _Str(oQuery, "description"), _Str(oQuery, "type"),
                        global::Library.Functions.FromDBToDouble(oQuery.FieldGetByName("default_num")),
                        global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("default_logic")),
                        _Str(oQuery, "default_char"),
                        new __Array(_Strings(oQuery, "data_enum")),
                        _Strings(oQuery, "disabled_by"),
                        global::Library.Functions.FromDBToDouble(oQuery.FieldGetByName("gui_num")),
                        global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("gui_logic")),
                        _Str(oQuery, "gui_char"),
                        global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("is_gui")),
                        global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("read_only")),
                        _Str(oQuery, "field_label"),
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("field_position")),
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("field_label_show")),
                        "field",
                        _Str(oQuery, "calculate_func"),
                        _Str(oQuery, "calculate_field"),
                        _Str(oQuery, "ifc_propertyset_name"),
                        _Str(oQuery, "ifc_property_name"),
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("width")),
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("height")),
                        (uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("owner_alignment")),
                        _Str(oQuery, "guid"),
                        global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("data_type")));
                    VulcanRTFuncs.Functions.AAdd(oElement.aFields, oField);
                }
                oQuery.Skip(1);
            }
            oQuery.Close();

            oCache.SortChildren();
            return oCache;
        }

        private static string _Str(SQLQuery oQuery, string cColumn)
        {
            return VulcanRTFuncs.Functions.AllTrim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName(cColumn)));
        }

        /// <summary>A text array column as strings; none when the column is NULL.</summary>
        private static string[] _Strings(SQLQuery oQuery, string cColumn)
        {
            object oValue = __Usual.ToObject(oQuery.FieldGetByName(cColumn));
            System.Array aValues = oValue as System.Array;
            if (aValues == null)
            {
                return new string[0];
            }
            string[] aResult = new string[aValues.Length];
            for (int i = 0; i < aValues.Length; i++)
            {
                aResult[i] = Convert.ToString(aValues.GetValue(i));
            }
            return aResult;
        }
    }
}
