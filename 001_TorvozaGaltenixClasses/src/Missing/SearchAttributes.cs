using System.Runtime.InteropServices;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An attribute the user can search on: its name, the SQL expression it compares
    /// (cDataAttribute), the operators and value choices offered, and the joins it needs.
    /// GetWhereCondition gives the condition for one operator and value and adds the value to the
    /// query's parameters.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class AbstractSearchAttribute
    {
        protected Project oProject;
        protected string cName = "";
        protected string cDataAttribute = "";
        protected OperatorClass oOperatorClass;
        protected __Array aValueOptions;

        public AbstractSearchAttribute(Project oProject) : this(oProject, "")
        {
        }

        public AbstractSearchAttribute(Project oProject, string cName)
        {
            this.oProject = oProject;
            this.cName = cName ?? "";
        }

        public virtual string Name
        {
            get
            {
                return cName;
            }
            set
            {
                cName = value;
            }
        }

        /// <summary>The SQL expression compared.</summary>
        public virtual string DataAttribute
        {
            get
            {
                return cDataAttribute;
            }
        }

        /// <summary>The operators offered, as the operator class lists them.</summary>
        public virtual __Array OperatorOptions
        {
            get
            {
                return oOperatorClass == null ? new __Array() : oOperatorClass.Operators;
            }
        }

        /// <summary>Which kind of input the value is entered with.</summary>
        public virtual ValueFieldType ValueFieldType
        {
            get
            {
                return oOperatorClass == null ? ValueFieldType.Text : oOperatorClass.ValueFieldType;
            }
        }

        /// <summary>The values offered to choose from ({label, value} pairs), or NIL for free input.</summary>
        public virtual __Array ValueOptions
        {
            get
            {
                return aValueOptions;
            }
        }

        /// <summary>
        /// "expression operator ?" with the value added to aParams. A NULL expression counts as the
        /// operator class's default value (COALESCE) when it has one. LIKE/ILIKE take the value as a
        /// pattern: "*" becomes "%" and a non-empty value matches anywhere. IS NULL / IS NOT NULL
        /// take no value.
        /// </summary>
        public virtual string GetWhereCondition(__Array aParams, string cOperator, __Usual uValue)
        {
            string cExpression = cDataAttribute;
            if (oOperatorClass != null && !VulcanRTFuncs.Functions.Empty(oOperatorClass.DefaultCoalesceVal))
            {
                cExpression = "COALESCE(" + cDataAttribute + ", " + oOperatorClass.DefaultCoalesceVal + ")";
            }
            if (VulcanRTFuncs.Functions.InStr("IS NULL", cOperator) || VulcanRTFuncs.Functions.InStr("IS NOT NULL", cOperator))
            {
                return cDataAttribute + " " + cOperator;
            }
            if (VulcanRTFuncs.Functions.InStr("LIKE", cOperator))
            {
                string cValue = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uValue));
                cValue = cValue.Replace("*", "%");
                if (cValue.Length != 0)
                {
                    cValue = "%" + cValue + "%";
                }
                VulcanRTFuncs.Functions.AAdd(aParams, cValue);
            }
            else
            {
                VulcanRTFuncs.Functions.AAdd(aParams, uValue);
            }
            return cExpression + " " + cOperator + " ?";
        }

        /// <summary>The (inner) join the attribute needs, its parameters added to aParams; "" for none.</summary>
        public virtual string GetFromJoinClause(__Array aParams)
        {
            return "";
        }

        /// <summary>The left join the attribute needs, its parameters added to aParams; "" for none.</summary>
        public virtual string GetFromLeftJoinClause(__Array aParams)
        {
            return "";
        }

        /// <summary>
        /// "cAttribute operator ?" with the value added to aParams, as GetWhereCondition compares the
        /// attribute's own expression: the kinds that build a sub-select compare a column of it.
        /// </summary>
        public virtual string BuildWhereCondition(__Array aParams, string cOperator, __Usual uValue, string cAttribute)
        {
            if (VulcanRTFuncs.Functions.InStr("IS NULL", cOperator) || VulcanRTFuncs.Functions.InStr("IS NOT NULL", cOperator))
            {
                return cAttribute + " " + cOperator;
            }
            string cExpression = cAttribute;
            if (oOperatorClass != null && !VulcanRTFuncs.Functions.Empty(oOperatorClass.DefaultCoalesceVal))
            {
                cExpression = "COALESCE(" + cAttribute + ", " + oOperatorClass.DefaultCoalesceVal + ")";
            }
            if (VulcanRTFuncs.Functions.InStr("LIKE", cOperator))
            {
                string cValue = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(uValue)).Replace("*", "%");
                VulcanRTFuncs.Functions.AAdd(aParams, cValue.Length != 0 ? "%" + cValue + "%" : cValue);
            }
            else
            {
                VulcanRTFuncs.Functions.AAdd(aParams, uValue);
            }
            return cExpression + " " + cOperator + " ?";
        }
    }

    /// <summary>
    /// A search attribute on one column or expression of the item's tables: cAttribute is compared,
    /// and cTableAndJoin (with aJoinParams) is the join that brings it in, as a left join when
    /// lLeftJoin. By itself it compares text, or picks one of aValueOptions when given; the
    /// subclasses compare numbers, dates and logicals.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class AbstractSimpleSearchAttribute : AbstractSearchAttribute
    {
        protected string cTableAndJoin = "";
        protected bool lLeftJoin;
        protected __Array aJoinParams;

        public AbstractSimpleSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams) : base(oProject, cName)
        {
            this.cDataAttribute = cAttribute ?? "";
            this.cTableAndJoin = cTableAndJoin ?? "";
            this.lLeftJoin = lLeftJoin;
            this.aJoinParams = aJoinParams;
            this.oOperatorClass = new OperatorClassText(new __Usual[0]);
        }

        public AbstractSimpleSearchAttribute(Project oProject, string cName, string cAttribute, string cTableAndJoin, bool lLeftJoin, __Array aJoinParams, __Array aValueOptions)
            : this(oProject, cName, cAttribute, cTableAndJoin, lLeftJoin, aJoinParams)
        {
            if (aValueOptions != null)
            {
                this.oOperatorClass = new OperatorClassSelection(new __Usual[0]);
                this.aValueOptions = aValueOptions;
            }
        }

        public override string GetFromJoinClause(__Array aParams)
        {
            return lLeftJoin ? "" : this._Join(aParams);
        }

        public override string GetFromLeftJoinClause(__Array aParams)
        {
            return lLeftJoin ? this._Join(aParams) : "";
        }

        private string _Join(__Array aParams)
        {
            if (VulcanRTFuncs.Functions.Empty(cTableAndJoin))
            {
                return "";
            }
            if (!VulcanRTFuncs.Functions.Empty(aJoinParams))
            {
                global::Library.Functions.AAppend(aParams, aJoinParams);
            }
            return cTableAndJoin;
        }
    }
}
