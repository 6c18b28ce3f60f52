/*
 * Holds one stored value of a dynamically defined field, keyed by flag, group, group element and
 * field numbers plus extra id columns, and turns its changes into parameterized SQL. A record is
 * built either from a query row through Load, as an existing row, or from a FieldCache entry, as a
 * new one; in both cases InitializeSettings runs first. The Value setter records whether anything
 * changed. Save then asks GetSaveQueryInfo for an insert, update or delete, runs it on the
 * project's connection and calls OnSaveSuccess to reset the new, deleted and changed flags. The
 * NoDeleteOnEmpty variant writes an emptied value as an update instead of deleting the row.
 */
using System;
using Torvoza.Galtenix.Library;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public abstract class DynamicFieldData : DBRecord
    {
        /// <summary>
        /// The four key numbers; every generated statement binds them in this order: flag, group,
        /// group element, field.
        /// </summary>
        protected string cFlag_no = "";
        protected string cGroup_no = "";
        protected string cGroup_element_no = "";
        protected string cField_no = "";
        /// <summary>
        /// Stored value. A date assigned through Value is kept as its DToS string, so for type "P"
        /// this holds a string, not a date.
        /// </summary>
        protected __Usual uVal;
        protected string cUnitType = "";
        protected string cUnitName = "";
        protected string cUnitPrefix = "";
        /// <summary>
        /// When above zero on a numeric field with a non-null unit name, insert and update wrap the
        /// value in convert_to_data_type. It stays 0 if no cache entry supplies it.
        /// </summary>
        protected int nDataType;
        protected MarkType nMarkType = MarkType.NONE;
        /// <summary>
        /// Second column read only for type "X": Load keeps html_data in uVal and text_data here.
        /// </summary>
        protected string cTextData = "";
        /// <summary>
        /// Table name, concatenated directly into every statement.
        /// </summary>
        protected string cDataTable = "";
        /// <summary>
        /// Column name derived from cType by the _FieldType setter; the save builders write the
        /// value into it.
        /// </summary>
        protected string cDataAttribute = "";
        protected string cType = "";
        public abstract void InitializeSettings(DBItem oItem);
        protected string cToolTipText = "";
        /// <summary>
        /// Names of extra id columns; each one becomes an extra condition or column in the SQL, in
        /// array order.
        /// </summary>
        protected __Array aIdParams;
        /// <summary>
        /// Values for the extra id columns, appended to the parameters in the same order as
        /// aIdParams.
        /// </summary>
        protected __Array aIdValues;
        protected bool lReadOnly = false;

        /// <summary>
        /// Throws unless the item is non-empty, is an object and is an instance of the class named
        /// by the symbol; otherwise it returns true.
        /// </summary>
        public virtual bool _CheckItem(DBItem oItem, __Symbol sObjectType)
        {
            if (VulcanRTFuncs.Functions.Empty(oItem) || !VulcanRTFuncs.Functions.IsObject(oItem) || !VulcanRTFuncs.Functions.IsInstanceOf(oItem, (string)sObjectType))
            {
                throw new ApplicationException("Wrong item given. Expexted " + VulcanRTFuncs.Functions.AsString((__Usual)sObjectType) + " - got: " + VulcanRTFuncs.Functions.AsString(oItem));
            }
            return true;
        }

        /// <summary>
        /// The getter returns the column name, not the type code that was assigned. The setter
        /// stores the raw code and maps it case-sensitively: "N" to numeric_data, lowercase "l" to
        /// logical_data, "X" to html_data, and anything else, including "P", to text_data.
        /// </summary>
        public virtual string _FieldType
        {
            get
            {
                return cDataAttribute;
            }
            set
            {
                this.cType = value;
                if (value == "N")
                {
                    this.cDataAttribute = "numeric_data";
                }
                else if (value == "l")
                {
                    this.cDataAttribute = "logical_data";
                }
                else if (value == "X")
                {
                    this.cDataAttribute = "html_data";
                }
                else
                {
                    this.cDataAttribute = "text_data";
                }
            }
        }

        /// <summary>
        /// For type "P" the getter turns the stored string back into a date with SToD, so dates
        /// round-trip through the text column.
        /// </summary>
        public virtual __Usual Value
        {
            get
            {
                if (this.cType == "P")
                {
                    return (__Usual)VulcanRTFuncs.Functions.SToD((string)this.uVal);
                }
                return this.uVal;
            }
            set
            {
                // A read-only record silently ignores the assignment and keeps its change flag.
                if (this.ReadOnly)
                {
                    return;
                }
                if (VulcanRTFuncs.Functions.IsDate(value))
                {
                    value = (__Usual)VulcanRTFuncs.Functions.DToS((__VODate)value);
                }
                // lHasChanged is set only if the old value was NIL or the new one differs. Strings
                // are compared with StrEquals and other types with an inexact comparison, so
                // assigning an equal value leaves the record unchanged and Save skips it.
                if (VulcanRTFuncs.Functions.IsNil(this.uVal))
                {
                    this.lHasChanged = true;
                    this.uVal = value;
                }
                else if (VulcanRTFuncs.Functions.IsString(value) && !global::Library.Functions.StrEquals((string)value, (string)this.uVal))
                {
                    this.lHasChanged = true;
                    this.uVal = value;
                }
                else if (!VulcanRTFuncs.Functions.IsString(value) && __Usual.__InexactNotEquals(value, this.uVal))
                {
                    this.lHasChanged = true;
                    this.uVal = value;
                }
            }
        }

        public virtual string GroupElementNo
        {
            get
            {
                return this.cGroup_element_no;
            }
        }

        /// <summary>
        /// For type "X" this returns the text_data column instead of the html value; every other
        /// type returns Value.
        /// </summary>
        public virtual __Usual OverwrittenValue
        {
            get
            {
                if (this.cType == "X")
                {
                    return (__Usual)this.cTextData;
                }

                return this.Value;
            }
        }

        public virtual string ToolTipText
        {
            get
            {
                return this.cToolTipText;
            }
            set
            {
                this.cToolTipText = value;
            }
        }

        /// <summary>
        /// AEval runs IdConditionBlock once per id column name. With aIdParams {"item_id"}, the
        /// condition ends in "field_no=?  AND item_id=?". The parameters are the four key values
        /// followed by the id values, which matches the placeholder order. aBools gets one false
        /// per parameter.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        protected virtual QueryInfo GetSaveDelete(params __Usual[] args)
        {
            __Array aAllParams;
            IdConditionBlock oIdQuery = new IdConditionBlock();
            string cQuery = "";
            VulcanRTFuncs.Functions.AEval(aIdParams, oIdQuery);
            aAllParams = global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { (__Usual)cFlag_no, (__Usual)cGroup_no, (__Usual)cGroup_element_no, (__Usual)cField_no }), aIdValues);
            cQuery = "DELETE FROM " + this.cDataTable + " WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=? " + oIdQuery.cIdQuery;
            int i, l;
            __Array aBools = new __Array(new __Usual[0]);
            l = aAllParams.Count;
            for (i = 1; i <= l; i++)
            {
                aBools.Add((__Usual)false);
            }
            return new QueryInfo(QueryInfo.DELETE, cQuery, aAllParams, aBools);
        }

        /// <summary>
        /// The SET placeholder comes first, so uVal leads the parameters. With unit conversion the
        /// expression has five placeholders: the value, then unit type, unit name, unit prefix and
        /// data type. The four key values and the id values follow to fill the WHERE clause.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        protected virtual QueryInfo GetSaveUpdate(params __Usual[] args)
        {
            __Array aAllParams;
            IdConditionBlock oIdQuery = new IdConditionBlock();
            string cQuery = "";
            VulcanRTFuncs.Functions.AEval(aIdParams, oIdQuery);
            // This conversion condition must stay identical to the one a few lines below, or the
            // placeholder and parameter counts stop matching.
            cQuery = "UPDATE " + this.cDataTable + " SET " + this.cDataAttribute + " = " + ((this.cDataAttribute == "numeric_data" && this.nDataType > 0 && this.cUnitName != null) ? "convert_to_data_type(?,?,?,?,?) " : "? ") + "WHERE flag_no=? AND group_no=? AND group_element_no=? AND field_no=? " + oIdQuery.cIdQuery;
            aAllParams = new __Array(new __Usual[] { this.uVal });
            if (this.cDataAttribute == "numeric_data" && this.nDataType > 0 && this.cUnitName != null)
            {
                global::Library.Functions.ArrayAdd(aAllParams, new __Array(new __Usual[] { (__Usual)this.cUnitType, (__Usual)this.cUnitName, (__Usual)this.cUnitPrefix, (__Usual)this.nDataType }));
            }
            global::Library.Functions.ArrayAdd(aAllParams, new __Array(new __Usual[] { (__Usual)this.cFlag_no, (__Usual)this.cGroup_no, (__Usual)this.cGroup_element_no, (__Usual)this.cField_no }));
            global::Library.Functions.ArrayAdd(aAllParams, aIdValues);
            int i, l;
            __Array aBools = new __Array(new __Usual[0]);
            l = aAllParams.Count;
            for (i = 1; i <= l; i++)
            {
                aBools.Add((__Usual)false);
            }
            return new QueryInfo(QueryInfo.UPDATE, cQuery, aAllParams, aBools);
        }

        /// <summary>
        /// IdColumnBlock builds the extra column list and an equal number of ",?" placeholders in
        /// one pass. The value column comes last, so uVal is appended after the key and id values,
        /// followed by the unit values when convert_to_data_type is used.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        protected virtual QueryInfo GetSaveInsert(params __Usual[] args)
        {
            __Array aAllParams;
            IdColumnBlock oIdColumns = new IdColumnBlock();
            string cQuery = "";
            VulcanRTFuncs.Functions.AEval(aIdParams, oIdColumns);
            // The conversion condition here must stay identical to the one guarding the unit
            // parameters below.
            cQuery = "INSERT INTO " + this.cDataTable
                + " (flag_no, group_no, group_element_no, field_no " + oIdColumns.cIdQuery + ", " + this.cDataAttribute + ") "
                + "VALUES (?,?,?,?" + oIdColumns.cIdQueryParam + ((this.cDataAttribute == "numeric_data" && this.nDataType > 0 && this.cUnitName != null) ? " ,convert_to_data_type(?,?,?,?,?)" : ",?") + ")";
            aAllParams = global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { (__Usual)this.cFlag_no, (__Usual)this.cGroup_no, (__Usual)this.cGroup_element_no, (__Usual)this.cField_no }), aIdValues);
            aAllParams.Add(this.uVal);
            if (this.cDataAttribute == "numeric_data" && this.nDataType > 0 && this.cUnitName != null)
            {
                global::Library.Functions.ArrayAdd(aAllParams, new __Array(new __Usual[] { (__Usual)this.cUnitType, (__Usual)this.cUnitName, (__Usual)this.cUnitPrefix, (__Usual)this.nDataType }));
            }
            int i, l;
            __Array aBools = new __Array(new __Usual[0]);
            l = aAllParams.Count;
            for (i = 1; i <= l; i++)
            {
                aBools.Add((__Usual)false);
            }
            return new QueryInfo(QueryInfo.INSERT, cQuery, aAllParams, aBools);
        }

        public virtual string FieldNo
        {
            get
            {
                return this.cField_no;
            }
        }

        public virtual string FlagNo
        {
            get
            {
                return this.cFlag_no;
            }
        }

        /// <summary>
        /// Builds an existing record from the current query row. The data type comes from the
        /// window cache entry for the four key numbers; if none is found, nDataType stays 0 and no
        /// unit conversion happens. The record ends up neither new nor changed, so Save does
        /// nothing until a value changes.
        /// </summary>
        public DynamicFieldData(SQLQuery oQuery, Project oProject, DBItem oItem, WindowCache oWindowCache) : base(0, oProject)
        {
            InitializeSettings(oItem);
            Load(oQuery);
            FieldCache oFC = oWindowCache.GetField(cFlag_no, cGroup_no, cGroup_element_no, cField_no);
            if (!VulcanRTFuncs.Functions.Empty(oFC))
            {
                this.nDataType = oFC.DataType;
            }
            this.lNew = false;
            this.lDeleted = false;
            this.lHasChanged = false;
        }

        /// <summary>
        /// Builds a new record from cache metadata. uVal is never assigned and stays NIL, so the
        /// first Value assignment always sets lHasChanged, and the first Save inserts.
        /// </summary>
        public DynamicFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base(0, oProject)
        {
            InitializeSettings(oItem);
            this.cFlag_no = oFC.GroupElement.Group.Flag.FlagNo;
            this.cGroup_no = oFC.GroupElement.Group.GroupNo;
            this.cGroup_element_no = oFC.GroupElement.GroupElementNo;
            this.cField_no = oFC.FieldNo;
            this._FieldType = oFC.Type;
            this.nDataType = oFC.DataType;
            this.lNew = true;
            this.lDeleted = false;
            this.lHasChanged = false;
        }

        public virtual string GroupNo
        {
            get
            {
                return this.cGroup_no;
            }
        }

        public virtual string UnitPrefix
        {
            get
            {
                return this.cUnitPrefix;
            }
            set
            {
                if (!this.ReadOnly)
                {
                    this.cUnitPrefix = value;
                }
            }
        }

        public virtual string UnitType
        {
            get
            {
                return this.cUnitType;
            }
            set
            {
                if (!this.ReadOnly)
                {
                    this.cUnitType = value;
                }
            }
        }

        /// <summary>
        /// Returns false without touching any field when the query is empty. The type column is
        /// assigned through _FieldType before the value is read, because cType selects which data
        /// column is read and converted.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                return false;
            }
            cFlag_no = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("flag_no"));
            cGroup_no = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("group_no"));
            cGroup_element_no = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("group_element_no"));
            cField_no = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("field_no"));
            this._FieldType = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("type"));
            if (this.cType == "N")
            {
                uVal = (__Usual)global::Library.Functions.FromDBToFloat(((cSQLSelect)oQuery).FieldGetByName("numeric_data"));
            }
            else if (this.cType == "l")
            {
                uVal = (__Usual)global::Library.Functions.FromDBToLogic(((cSQLSelect)oQuery).FieldGetByName("logical_data"));
            }
            else if (this.cType == "X")
            {
                uVal = (__Usual)global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("html_data"));
                this.cTextData = global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("text_data"));
            }
            else
            {
                uVal = (__Usual)global::Library.Functions.FromDBToString(((cSQLSelect)oQuery).FieldGetByName("text_data"));
            }
            return true;
        }

        public virtual MarkType MarkType
        {
            get
            {
                return this.nMarkType;
            }
        }

        public virtual bool ReadOnly
        {
            get
            {
                return this.lReadOnly;
            }
        }

        /// <summary>
        /// Returns true without writing anything when the record is read-only, when it is neither
        /// changed nor deleted, or when no query info comes back. On a failed query it closes the
        /// query and returns false with the flags untouched, so a later Save rebuilds the same
        /// statement.
        /// </summary>
        public sealed override bool Save()
        {
            if (this.ReadOnly)
            {
                return true;
            }
            if (!this.lHasChanged && !this.lDeleted)
            {
                return true;
            }
            QueryInfo qInfo = GetSaveQueryInfo();
            if (VulcanRTFuncs.Functions.Empty(qInfo))
            {
                return true;
            }
            SQLQuery oSQL = new SQLQuery(oProject.Connection, qInfo.Query, qInfo.Params, (__Usual)qInfo.ReplaceEmptyWithNull);
            if (!oSQL.Success)
            {
                ((cSQLSelect)oSQL).Close();
                return false;
            }
            ((cSQLSelect)oSQL).Close();
            OnSaveSuccess(qInfo);
            return true;
        }

        /// <summary>
        /// A new record that is not deleted is inserted, even with an empty value. An existing
        /// record whose value is empty, or any deleted record, is deleted; that includes one that
        /// is both new and deleted. Everything else is updated. Subclasses change the empty-value
        /// case by overriding GetSaveDelete.
        /// </summary>
        public virtual QueryInfo GetSaveQueryInfo()
        {
            QueryInfo qInfo;
            if (this.lNew && !this.lDeleted)
            {
                qInfo = GetSaveInsert();
            }
            else if (VulcanRTFuncs.Functions.Empty(this.uVal) || this.lDeleted)
            {
                qInfo = GetSaveDelete();
            }
            else
            {
                qInfo = GetSaveUpdate();
            }
            return qInfo;
        }

        /// <summary>
        /// After a delete the record counts as new again, so setting a value later inserts a fresh
        /// row. After an insert, later saves update. Every success clears lHasChanged.
        /// </summary>
        public virtual void OnSaveSuccess(QueryInfo oQueryInfo)
        {
            if (oQueryInfo.Type == QueryInfo.DELETE)
            {
                this.lNew = true;
                this.lDeleted = false;
            }
            else if (oQueryInfo.Type == QueryInfo.INSERT)
            {
                this.lNew = false;
            }
            this.lHasChanged = false;
        }

        public virtual object ValueAsObject
        {
            get
            {
                return __Usual.ToObject(this.uVal);
            }
            set
            {
                // Goes through the Value setter, so the read-only check, date conversion and
                // change tracking all apply.
                this.Value = new __Usual(value);
            }
        }

        public virtual string StringValue
        {
            get
            {
                // Throws for logical and numeric types. For "P" the getter returns the raw stored
                // DToS string, not a date.
                if (this.cType == "l" || this.cType == "N")
                {
                    throw new ApplicationException("Cannot get string value from non string field");
                }
                return (string)this.uVal;
            }
            set
            {
                if (this.cType == "l" || this.cType == "N")
                {
                    throw new ApplicationException("Cannot assing string value to non string field");
                }
                this.Value = (__Usual)value;
            }
        }

        public virtual string UnitName
        {
            get
            {
                return this.cUnitName;
            }
            set
            {
                if (!this.ReadOnly)
                {
                    this.cUnitName = value;
                }
            }
        }

        /// <summary>
        /// Uses Value, so a "P" field is formatted from the converted date.
        /// </summary>
        public virtual string ValueStr
        {
            get
            {
                return VulcanRTFuncs.Functions.AsString(this.Value);
            }
        }

        /// <summary>
        /// State builds up across Eval calls, so each statement needs a fresh instance. Each call
        /// appends " AND &lt;column&gt;=?".
        /// </summary>
        private sealed class IdConditionBlock : Codeblock
        {
            public string cIdQuery = "";

            internal IdConditionBlock() : base(1)
            {
            }

            public override __Usual Eval(params __Usual[] args)
            {
                cIdQuery = (string)((__Usual)cIdQuery + ((__Usual)" AND " + Codeblock._BlockArg(args, 0) + (__Usual)"=?"));
                return (__Usual)cIdQuery;
            }
        }

        /// <summary>
        /// Each call adds one ", &lt;column&gt;" to cIdQuery and one ",?" to cIdQueryParam, which
        /// keeps column and placeholder counts equal.
        /// </summary>
        private sealed class IdColumnBlock : Codeblock
        {
            public string cIdQuery = "";
            public string cIdQueryParam = "";

            internal IdColumnBlock() : base(1)
            {
            }

            public override __Usual Eval(params __Usual[] args)
            {
                cIdQuery = (string)((__Usual)cIdQuery + ((__Usual)", " + Codeblock._BlockArg(args, 0)));
                cIdQueryParam = cIdQueryParam + ",?";
                return (__Usual)cIdQueryParam;
            }
        }
    }

    /// <summary>
    /// Keeps the row when its value is emptied: GetSaveQueryInfo still picks GetSaveDelete for an
    /// empty value, but this override answers with an update.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public abstract class DynamicFieldDataNoDeleteOnEmpty : DynamicFieldData
    {
        public DynamicFieldDataNoDeleteOnEmpty(SQLQuery oQuery, Project oProject, DBItem oItem, WindowCache oWindowCache) : base(oQuery, oProject, oItem, oWindowCache)
        {
        }

        public DynamicFieldDataNoDeleteOnEmpty(FieldCache oFC, Project oProject, DBItem oItem) : base(oFC, oProject, oItem)
        {
        }

        /// <summary>
        /// Only an explicit delete produces a DELETE. An emptied value is written with
        /// GetSaveUpdate, so the empty value itself is stored.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        protected override QueryInfo GetSaveDelete(params __Usual[] args)
        {
            if (this.lDeleted)
            {
                return base.GetSaveDelete();
            }
            return GetSaveUpdate();
        }
    }
}
