using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Everything known about one attribute of an item kind (room, article ...), from which the
    /// attribute builders make its list column, search attribute, export attribute and import
    /// attribute. cSelect is the SQL expression, cSelectAs its alias; in both "XX" stands for the
    /// alias of the item's table and "YY" for that alias followed by "_", filled in with the prefix
    /// the builder gives. nSymVarType 0 is a plain attribute of the item (symVar read from the
    /// object); 3 is a column that only the query gives (cSelect, with the join cTableAndJoin).
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class AllAttribInfo
    {
        protected string cName;
        protected int nPermissionGroup;
        protected int nIncludeOption;
        protected __Symbol symVar;
        public int nSymVarType;
        protected __Symbol symVarExtra;
        protected __Usual uParam;
        protected int nWidth;
        protected string cType;
        protected string cSelect;
        protected string cSelectAs;
        protected string cTableAndJoin;
        protected bool lLeftJoin;
        protected __Array aJoinParams;
        protected __Array aOptions;
        protected int nExportType;
        protected bool lCanImportAttribute = true;
        protected bool lExportAsExtraAttribute;
        protected ImportAttribute oCustomImportAttribute;
        /// <summary>When set, the search compares this expression instead of cSelect.</summary>
        public string cSpesialSelectForSearchSelect = "";

        public AllAttribInfo(string cName, int nPermissionGroup, int nIncludeOption, __Symbol symVar, int nSymVarType, __Symbol symVarExtra, __Usual uParam,
            int nWidth, string cType, string cSelect, string cSelectAs, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams, __Array aOptions, int nExportType)
        {
            this.cName = cName ?? "";
            this.nPermissionGroup = nPermissionGroup;
            this.nIncludeOption = nIncludeOption;
            this.symVar = symVar;
            this.nSymVarType = nSymVarType;
            this.symVarExtra = symVarExtra;
            this.uParam = uParam;
            this.nWidth = nWidth;
            this.cType = cType ?? "C";
            this.cSelect = cSelect ?? "";
            this.cSelectAs = cSelectAs ?? "";
            this.cTableAndJoin = cTableAndJoin ?? "";
            this.lLeftJoin = lLeftJoin;
            this.aJoinParams = aJoinParams ?? new __Array();
            this.aOptions = aOptions;
            this.nExportType = nExportType;
        }

        public virtual string Name
        {
            get
            {
                return cName;
            }
        }

        /// <summary>Whether the attribute is offered for import.</summary>
        public virtual bool CanImportAttribute
        {
            get
            {
                return lCanImportAttribute;
            }
            set
            {
                lCanImportAttribute = value;
            }
        }

        /// <summary>The import attribute to use instead of the plain one made from symVar.</summary>
        public virtual ImportAttribute CustomImportAttribute
        {
            get
            {
                return oCustomImportAttribute;
            }
            set
            {
                oCustomImportAttribute = value;
            }
        }

        /// <summary>Whether the export reads the attribute through its own join (an extra attribute).</summary>
        public virtual bool ExportAsExtraAttribute
        {
            get
            {
                return lExportAsExtraAttribute;
            }
            set
            {
                lExportAsExtraAttribute = value;
            }
        }

        /// <summary>Sets the join that brings the attribute's column in, and its parameters.</summary>
        public virtual void SetJoinExpression(string cTableAndJoin, __Array aJoinParams)
        {
            this.cTableAndJoin = cTableAndJoin ?? "";
            this.aJoinParams = aJoinParams ?? new __Array();
        }

        protected virtual string _Fill(string cText, string cPrefix)
        {
            return (cText ?? "").Replace("XX", cPrefix).Replace("YY", cPrefix + "_");
        }

        /// <summary>The alias the query gives the column: cSelectAs, or the expression itself when there is none.</summary>
        protected virtual string _Alias(string cPrefix)
        {
            return VulcanRTFuncs.Functions.Empty(cSelectAs) ? this._Fill(cSelect, cPrefix) : this._Fill(cSelectAs, cPrefix);
        }

        /// <summary>The list column of the attribute, with the table alias cPrefix.</summary>
        public virtual DBRecordListColumn AsDBRecordListColumn(string cPrefix)
        {
            if (nSymVarType == 0)
            {
                return new DBRecordListColumn(cName, symVar, 0, symVarExtra, uParam, nWidth, cType, nIncludeOption, nPermissionGroup);
            }
            string cAlias = this._Alias(cPrefix);
            __Symbol symName = VulcanRTFuncs.Functions.Empty(symVar) ? VulcanRTFuncs.Functions.String2Symbol(cAlias) : symVar;
            string cSelectPart = VulcanRTFuncs.Functions.Empty(cSelectAs) ? this._Fill(cSelect, cPrefix) : this._Fill(cSelect, cPrefix) + " AS " + cAlias;
            return new DBRecordListColumnExtra(cName, symName, nWidth, cType, nIncludeOption, nPermissionGroup, cSelectPart, cAlias,
                this._Fill(cTableAndJoin, cPrefix), lLeftJoin, aJoinParams);
        }

        /// <summary>The search attribute of the attribute, by its type, with the table alias cPrefix.</summary>
        public virtual AbstractSimpleSearchAttribute AsAbstractSimpleSearchAttribute(Project oProject, string cPrefix)
        {
            string cAttribute = VulcanRTFuncs.Functions.Empty(cSpesialSelectForSearchSelect) ? this._Fill(cSelect, cPrefix) : this._Fill(cSpesialSelectForSearchSelect, cPrefix);
            string cJoin = this._Fill(cTableAndJoin, cPrefix);
            switch (cType)
            {
                case "L":
                    return new SimpleLogicSearchAttribute(oProject, cName, cAttribute, cJoin, lLeftJoin, aJoinParams);
                case "N":
                case "P":
                    return new SimpleNumericSearchAttribute(oProject, cName, cAttribute, cJoin, lLeftJoin, aJoinParams);
                case "I":
                case "IP":
                    return new SimpleIntegerSearchAttribute(oProject, cName, cAttribute, cJoin, lLeftJoin, aJoinParams);
                case "D":
                case "DT":
                    return new SimpleDateSearchAttribute(oProject, cName, cAttribute, cJoin, lLeftJoin, aJoinParams);
                case "S":
                case "SO":
                    return new AbstractSimpleSearchAttribute(oProject, cName, cAttribute, cJoin, lLeftJoin, aJoinParams, aOptions);
                default:
                    return new AbstractSimpleSearchAttribute(oProject, cName, cAttribute, cJoin, lLeftJoin, aJoinParams);
            }
        }

        /// <summary>The export attribute of the attribute, with the table alias cPrefix.</summary>
        public virtual ExportAttribute AsExportAttribute(string cPrefix)
        {
            string cSelectPart = this._Fill(cSelect, cPrefix);
            string cAlias = this._Fill(cSelectAs, cPrefix);
            if (lExportAsExtraAttribute || !VulcanRTFuncs.Functions.Empty(cTableAndJoin))
            {
                return new ExportAttributeExtra(cSelectPart, cAlias, cName, nIncludeOption, nExportType, cType, this._Fill(cTableAndJoin, cPrefix), aJoinParams);
            }
            return new ExportAttribute(cSelectPart, cAlias, cName, nIncludeOption, nExportType, cType);
        }

        /// <summary>
        /// The import attribute: the custom one when set, else one that assigns symVar; none when
        /// the attribute cannot be imported or is not an attribute of the item.
        /// </summary>
        public virtual ImportAttribute AsImportAttribute(Project oProject)
        {
            if (!lCanImportAttribute)
            {
                return null;
            }
            if (oCustomImportAttribute != null)
            {
                return oCustomImportAttribute;
            }
            if (nSymVarType != 0 || VulcanRTFuncs.Functions.Empty(symVar))
            {
                return null;
            }
            return new SimpleImportAttribute(cName, symVar, cType, oProject, aOptions);
        }
    }

    /// <summary>A plain attribute of the item (read from the object), with no join and no options.</summary>
    public class AllAttribInfoBasic : AllAttribInfo
    {
        public AllAttribInfoBasic(string cName, int nIncludeOption, __Symbol symVar, int nWidth, string cType, string cSelect, string cSelectAs, int nExportType)
            : base(cName, 0, nIncludeOption, symVar, 0, default(__Symbol), __Usual._NIL, nWidth, cType, cSelect, cSelectAs, "", false, null, null, nExportType)
        {
        }
    }

    /// <summary>A separator between groups of search attributes; it is nothing else.</summary>
    public class AllAttribInfoSearchSeparator : AllAttribInfo
    {
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public AllAttribInfoSearchSeparator(params __Usual[] args)
            : base("", 0, 4, default(__Symbol), 0, default(__Symbol), __Usual._NIL, 0, "C", "", "", "", false, null, null, 0)
        {
            this.lCanImportAttribute = false;
        }

        public override DBRecordListColumn AsDBRecordListColumn(string cPrefix)
        {
            return null;
        }

        public override AbstractSimpleSearchAttribute AsAbstractSimpleSearchAttribute(Project oProject, string cPrefix)
        {
            return new SearchSeparatorAttribute();
        }

        public override ExportAttribute AsExportAttribute(string cPrefix)
        {
            return null;
        }
    }
}
