using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// A DBRecord list filled from SQL the subclass builds (_BuildQuery): besides the record's own
/// values it shows "extra" columns (DBRecordListColumnExtra) that only the query gives — their
/// select parts and joins are added by _BuildQueryParts, their values of row n are kept in
/// aExtraColData[n] by _FillExtraDataForRow. (Room lists, occurrence lists, template selectors.)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public abstract class AbstractDBRecordListWindow : DBRecordListWindow
{
    protected __Array aExtraColData = new __Array();

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    protected AbstractDBRecordListWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>
    /// The SQL of the list for a level, given rooms or an advanced search; aParams gets its
    /// parameters. The subclass writes it.
    /// </summary>
    public virtual string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
    {
        return "";
    }

    /// <summary>
    /// The query parts of the included extra columns added to oBasedOn (or to empty parts):
    /// ", select" for each, and its join (inner or left) with the join's parameters.
    /// </summary>
    public virtual QueryPartsResult _BuildQueryParts(QueryPartsResult oBasedOn)
    {
        QueryPartsResult oResult = oBasedOn == null ? new QueryPartsResult(-1, this.Project) : new QueryPartsResult(oBasedOn);
        foreach (__Usual uColumn in aColumns)
        {
            DBRecordListColumnExtra oColumn = __Usual.ToObject(uColumn) as DBRecordListColumnExtra;
            if (oColumn == null || !oColumn.IsIncluded)
                continue;
            oResult.SelectPart = oResult.SelectPart + ", " + oColumn.cSelectDataAttribute;
            __Array aJoinParams = new __Array();
            string cJoin = oColumn.GetFromJoinClause(aJoinParams);
            if (!Functions.Empty(cJoin))
                oResult.AddFromPart(cJoin, aJoinParams);
            aJoinParams = new __Array();
            string cLeftJoin = oColumn.GetFromLeftJoinClause(aJoinParams);
            if (!Functions.Empty(cLeftJoin))
                oResult.AddLeftFromPart(cLeftJoin, aJoinParams);
        }
        return oResult;
    }

    /// <summary>
    /// The values of the included extra columns in the query's current row, in column order;
    /// each column remembers its place (DataColIndex, from 1).
    /// </summary>
    public virtual __Array _FillExtraDataForRow(SQLQuery oQuery)
    {
        __Array aRow = new __Array();
        foreach (__Usual uColumn in aColumns)
        {
            DBRecordListColumnExtra oColumn = __Usual.ToObject(uColumn) as DBRecordListColumnExtra;
            if (oColumn == null || !oColumn.IsIncluded)
                continue;
            Functions.AAdd(aRow, oQuery.FieldGetByName(oColumn.cGetDataAttribute));
            oColumn.DataColIndex = Functions.ALen(aRow);
        }
        return aRow;
    }

    /// <summary>The position (from 1) in Items of the record the query's current row is; 0 = none.</summary>
    public virtual int GetItemIndexByQueryResult(SQLQuery oQuery)
    {
        return 0;
    }

    /// <summary>An extra column's value comes from the row's extra data, the others from the record.</summary>
    public override __Usual GetColumnValue(DBRecord oRecord, DBRecordListColumn oColumn)
    {
        DBRecordListColumnExtra oExtra = oColumn as DBRecordListColumnExtra;
        if (oExtra == null)
            return base.GetColumnValue(oRecord, oColumn);
        uint nRow = Functions.AScan(aItems, oRecord);
        if (nRow == 0 || nRow > Functions.ALen(aExtraColData) || oExtra.DataColIndex == 0)
            return __Usual._NIL;
        __Array aRow = (__Array)aExtraColData[(int)nRow - 1];
        return oExtra.DataColIndex > Functions.ALen(aRow) ? __Usual._NIL : aRow[(int)oExtra.DataColIndex - 1];
    }

    /// <summary>The project of the list as the kinds use it (oProject.User, .Connection …).</summary>
    protected new Project oProject
    {
        get { return base.oProject; }
    }

    /// <summary>Key handling of the list (key and control); the kinds add their keys and call this.</summary>
    [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
    public virtual void OnKey(params __Usual[] a)
    {
    }
}
