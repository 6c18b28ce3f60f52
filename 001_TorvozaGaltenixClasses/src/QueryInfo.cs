/*
 * Carries one prepared save statement: its kind (one of the UPDATE, DELETE or INSERT strings), the
 * SQL text, its parameters, and an array passed along as ReplaceEmptyWithNull. OnSaveSuccess in
 * DynamicDerivedFieldDataCommon compares Type with INSERT.
 */
using System;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    public class QueryInfo
    {
        public static string UPDATE = "UPDATE";
        public static string DELETE = "DELETE";
        public static string INSERT = "INSERT";

        private string cType = "";
        private string cQuery = "";
        private __Array aParams;
        private __Array aReplaceEmptyWithNull;

        public QueryInfo(string cType, string cQuery, __Array aParams, __Array aReplaceEmptyWithNull)
        {
            this.cType = cType;
            this.cQuery = cQuery;
            this.aParams = aParams;
            this.aReplaceEmptyWithNull = aReplaceEmptyWithNull;
        }

        public virtual __Array Params { get { return aParams; } }
        public virtual string Query { get { return cQuery; } }
        public virtual string Type { get { return cType; } }

        public virtual __Array ReplaceEmptyWithNull { get { return aReplaceEmptyWithNull; } }
        
    }
}
