using System;
using System.Diagnostics;
using Vulcan;
using Torvoza.Galtenix.Library;

/// <summary>
/// A query that runs when it is made: new SQLQuery(oConnection, cQuery, aParams, uNullIfEmpty)
/// executes cQuery with "?" placeholders bound to aParams through cSQLSelect, and Success tells
/// whether it ran. The rows are then read with EOF, Skip and the FieldGet…ByName readers of
/// cSQLSelect, and Close releases them.
/// uNullIfEmpty says which parameters are sent as SQL NULL when they are empty (0, "", NIL, a
/// null object): TRUE for all, FALSE or NIL for none, or an array of logicals, one per parameter.
/// </summary>
public class SQLQuery : cSQLSelect
{
    protected bool lSuccess;

    public SQLQuery(cSQLConnection oConnection, string cQuery) : this(oConnection, cQuery, __Usual._NIL, __Usual._NIL)
    {
    }

    public SQLQuery(cSQLConnection oConnection, string cQuery, __Usual aParams) : this(oConnection, cQuery, aParams, __Usual._NIL)
    {
    }

    public SQLQuery(cSQLConnection oConnection, string cQuery, __Usual aParams, __Usual uNullIfEmpty) : base(oConnection)
    {
        this.Run(cQuery, aParams, uNullIfEmpty, true);
    }

    /// <summary>
    /// The five-argument form takes the NULL flags last; its fourth argument is NIL or FALSE in
    /// every caller and takes no part in the query.
    /// </summary>
    public SQLQuery(cSQLConnection oConnection, string cQuery, __Usual aParams, __Usual uReserved, __Usual uNullIfEmpty) : base(oConnection)
    {
        this.Run(cQuery, aParams, uNullIfEmpty, true);
    }

    protected SQLQuery(cSQLConnection oConnection, string cQuery, __Usual aParams, __Usual uNullIfEmpty, bool lTrace) : base(oConnection)
    {
        this.Run(cQuery, aParams, uNullIfEmpty, lTrace);
    }

    protected virtual void Run(string cQuery, __Usual aParams, __Usual uNullIfEmpty, bool lTrace)
    {
        __Array aValues = new __Array();
        if (!aParams.IsNil)
        {
            __Array aGiven = (__Array)aParams;
            int nLen = (int)VulcanRTFuncs.Functions.ALen(aGiven);
            for (int i = 0; i < nLen; i++)
            {
                __Usual uValue = aGiven.__GetElement(i);
                if (_NullIfEmpty(uNullIfEmpty, i) && _IsEmptyValue(uValue))
                {
                    uValue = new __Usual(DBNull.Value);
                }
                VulcanRTFuncs.Functions.AAdd(aValues, uValue);
            }
        }
        if (lTrace)
        {
            Trace.WriteLine(cQuery, "SQLQuery");
        }
        lSuccess = this.Execute(cQuery, aValues);
        if (!lSuccess && lTrace)
        {
            Trace.WriteLine(this.Error != null ? this.Error.Message : "query failed", "SQLQuery");
        }
    }

    private static bool _NullIfEmpty(__Usual uNullIfEmpty, int nIndex)
    {
        object oFlags = __Usual.ToObject(uNullIfEmpty);
        if (oFlags is bool)
        {
            return (bool)oFlags;
        }
        __Array aFlags = oFlags as __Array;
        if (aFlags != null && nIndex < (int)VulcanRTFuncs.Functions.ALen(aFlags))
        {
            return __Usual.ToObject(aFlags.__GetElement(nIndex)) is bool && (bool)__Usual.ToObject(aFlags.__GetElement(nIndex));
        }
        return false;
    }

    private static bool _IsEmptyValue(__Usual uValue)
    {
        object o = __Usual.ToObject(uValue);
        if (o == null || o is DBNull)
        {
            return true;
        }
        if (o is string || o is bool || o is __Array || o is __Symbol || o is __VODate || o is DateTime
            || o is int || o is long || o is short || o is byte || o is uint || o is double || o is float || o is decimal || o is __VOFloat)
        {
            return VulcanRTFuncs.Functions.Empty(uValue);
        }
        return false;
    }

    /// <summary>True when the query ran without an error.</summary>
    public virtual bool Success
    {
        get
        {
            return lSuccess;
        }
    }

    public virtual void Skip()
    {
        this.Skip(1);
    }

    /// <summary>
    /// A column the query does not select reads as NIL (the typed readers: empty value), as the
    /// VO SQL classes read it; at EOF it throws as cSQLSelect does.
    /// </summary>
    public override __Usual FieldGetByName(string cName)
    {
        if (!this.EOF && !this.Table.Columns.Contains(cName))
        {
            return __Usual._NIL;
        }
        return base.FieldGetByName(cName);
    }

    public override DateTime FieldGetDateTimeByName(string cName)
    {
        if (!this.EOF && !this.Table.Columns.Contains(cName))
        {
            return DateTime.MinValue;
        }
        return base.FieldGetDateTimeByName(cName);
    }

    /// <summary>
    /// The current row's values in column order; with lNames each one as {name, value}.
    /// </summary>
    public virtual __Array GetAllFields(bool lNames)
    {
        __Array aFields = new __Array();
        for (int nCol = 1; nCol <= this.FCount; nCol++)
        {
            VulcanRTFuncs.Functions.AAdd(aFields, lNames ? new __Usual(new __Array(new __Usual[] { this.FieldName(nCol), this.FieldGet(nCol) })) : this.FieldGet(nCol));
        }
        return aFields;
    }

    /// <summary>
    /// Runs a query whose rows are read afterwards. args binds the "?" placeholders in order.
    /// With traceEnabled the statement is written to the trace.
    /// </summary>
    public static SQLQuery ExecuteQuery(cSQLConnection connection, string sql, object[] args = null, bool traceEnabled = true)
    {
        return new SQLQuery(connection, sql, _ToArray(args), __Usual._NIL, traceEnabled);
    }

    /// <summary>
    /// As ExecuteQuery; nullIfEmpty holds one logical per argument: true sends an empty value as
    /// NULL.
    /// </summary>
    public static SQLQuery ExecuteQuery(cSQLConnection connection, string sql, object[] args, object[] nullIfEmpty)
    {
        return new SQLQuery(connection, sql, _ToArray(args), _ToArray(nullIfEmpty), true);
    }

    /// <summary>Runs a statement without rows to read; returns whether it succeeded.</summary>
    public static bool ExecuteNoneQuery(cSQLConnection connection, string sql, object[] args = null, bool traceEnabled = true)
    {
        using (SQLQuery query = ExecuteQuery(connection, sql, args, traceEnabled))
        {
            return query.Success;
        }
    }

    public static bool ExecuteNoneQuery(cSQLConnection connection, string sql, object[] args, object[] nullIfEmpty)
    {
        using (SQLQuery query = ExecuteQuery(connection, sql, args, nullIfEmpty))
        {
            return query.Success;
        }
    }

    private static __Usual _ToArray(object[] aValues)
    {
        if (aValues == null)
        {
            return __Usual._NIL;
        }
        return new __Array(aValues);
    }
}
