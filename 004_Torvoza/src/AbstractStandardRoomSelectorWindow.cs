/*
 * Lists standard rooms in a selector window. It loads them with a parameterised SQL query built
 * from the template type, an optional zone, a quick-search text and an optional set of room IDs.
 * Load builds that query through _BuildQuery, then fills aItems and aExtraColData row by row, in
 * step, before the base list view redraws; RefreshListView and Search both end up in Load.
 * Changing the selection stores the chosen room and sends it to the owner's ChangeRoom method when
 * the owner has one. Two small codeblocks bind room IDs as query parameters and find an item's
 * position by the current query row's id.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using global::Vulcan;
using global::Vulcan.Internal;
using global::Torvoza.Galtenix.Classes;
using global::Torvoza.Galtenix;
using global::Torvoza.Galtenix.Library;
using global::Torvoza.Galtenix.Language;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public abstract partial class AbstractStandardRoomSelectorWindow : AbstractDBRecordListWindow
{
    
    
    /// <summary>
    /// Room picked in the list, or null when the selection is empty; set only by
    /// ListViewSelectionChanged.
    /// </summary>
    protected StandardRoom oSelectedStandardRoom;
    
    /// <summary>
    /// Zone that restricts the query to rooms mapped to it in zone_std_room_map; it is kept across
    /// reloads until Load receives another zone.
    /// </summary>
    protected Zone oZone;
    
    /// <summary>
    /// Value matched against r.template_type; an empty value selects rows whose template_type is
    /// NULL instead.
    /// </summary>
    public abstract string TemplateType { get; }

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    protected AbstractStandardRoomSelectorWindow(params __Usual[] a) : base(a)
    {
    }
    
    /// <summary>
    /// SQL text of the last query built by Load.
    /// </summary>
    protected string cQuery;
    
    /// <summary>
    /// Current quick-search text; Search compares against it case-insensitively, so an unchanged
    /// text does not reload the list.
    /// </summary>
    protected string cSearchClause;
    
    [ClipperCallingConvention(new string[] {"oItem", "cDefaultName"})]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual result = default(__Usual);
        __Usual oItem = default(__Usual);
        __Usual cDefaultName = default(__Usual);
        if ((a != null))
        {
            if ((a.Length > 0))
            {
                oItem = a[0];
            }
            if ((a.Length > 1))
            {
                cDefaultName = a[1];
            }
        }
        // Standard rooms are described by their room function number; any other item falls back to
        // the supplied default name.
        if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "STANDARDROOM") != false))
        {
            StandardRoom oRoom = ((StandardRoom)(__Usual.ToObject(oItem)));
            __Usual[] temp_5 = new __Usual[2];
            temp_5[0] = ((__Usual)(oRoom.RoomFunctionNumber));
            temp_5[1] = oItem;
            result = new __Usual(new DBRecordListItemDesc(temp_5));
        }
        else
        {
            __Usual[] temp_6 = new __Usual[2];
            temp_6[0] = cDefaultName;
            temp_6[1] = oItem;
            result = new __Usual(new DBRecordListItemDesc(temp_6));
        }
        return result;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public override void RefreshListView(params __Usual[] a)
    {
        // Reloads through Load with no object, so the stored zone stays in force.
        this.Load(__Usual._NIL, ((__Usual)(true)));
    }
    
    public override int GetItemIndexByQueryResult(SQLQuery oQuery)
    {
        int i = default(int);
        // AScan returns the 1-based position of the first item whose ID equals the query row's id,
        // or 0 when none matches.
        i = ((int)(VulcanRTFuncs.Functions.AScan(aItems, ((__Usual)((Codeblock)(new RoomIdMatchesQueryBlock(oQuery)))))));
        return i;
    }
    
    [ClipperCallingConvention(new string[] {})]
    public override __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        __Usual result = default(__Usual);
        DBRecord oItem = default(DBRecord);
        oItem = this.GetSelectedDBRecord();
        // An empty selection clears the stored room and sends nothing to the owner.
        if (((VulcanRTFuncs.Functions.Empty(new __Usual(oItem))) == false))
        {
            oSelectedStandardRoom = ((StandardRoom)(oItem));
            // The owner is checked by method name first, so the message is sent only to owners
            // that define ChangeRoom.
            if ((VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "CHANGEROOM") != false))
            {
                __Usual temp_9 = this.Owner;
                string temp_10 = "ChangeRoom";
                __Usual[] temp_11 = new __Usual[1];
                temp_11[0] = new __Usual(oSelectedStandardRoom);
                VulcanRTFuncs.Functions.__InternalSend(temp_9, temp_10, temp_11);
            }
        }
        else
        {
            oSelectedStandardRoom = null;
        }
        result = __Usual._NIL;
        return result;
    }
    
    public virtual void Search(string cSearchText)
    {
        // The same text ignoring case, e.g. "Op" after "OP", returns without reloading or moving
        // focus.
        if ((String.Compare(cSearchClause, cSearchText, true) == 0))
        {
            return;
        }
        cSearchClause = cSearchText;
        this.RefreshListView();
        this.SetFocus();
    }
    
    [ClipperCallingConvention(new string[] {"oControl", "wKeyCode"})]
    public override void OnKey(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual wKeyCode = default(__Usual);
        if ((a != null))
        {
            if ((a.Length > 0))
            {
                oControl = a[0];
            }
            if ((a.Length > 1))
            {
                wKeyCode = a[1];
            }
        }
        // Key code 114 moves focus to the owner's quick-search field when the owner exists and
        // defines SetFocusInQuickSearch; every key, this one included, still goes on to the base
        // handler.
        if ((wKeyCode == ((__Usual)(114u))))
        {
            if (((((!(VulcanRTFuncs.Functions.Empty(this.Owner))) ? 1 : 0) != 0) && (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "SETFOCUSINQUICKSEARCH") != false)))
            {
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("SETFOCUSINQUICKSEARCH"));
            }
        }
        base.OnKey(oControl, wKeyCode);
    }
    
    public override string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms, SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
    {
        string result = default(string);
        QueryPartsResult oSearchRes = default(QueryPartsResult);
        string cQuery = "";
        string cStr = "";
        // The advanced-search result is cast to QueryPartsResult and expanded into extra SELECT,
        // FROM and LEFT FROM parts; when the parts result is empty the query is a plain SELECT *
        // from standard_room r.
        oSearchRes = this._BuildQueryParts(((QueryPartsResult)(oAdvancedSearchRes)));
        string temp_21 = "SELECT * ";
        string temp_22;
        if ((VulcanRTFuncs.Functions.Empty(new __Usual(oSearchRes))))
        {
            temp_22 = "";
        }
        else
        {
            temp_22 = oSearchRes.SelectPart;
        }
        cQuery = temp_21 + temp_22 + " FROM standard_room r";
        // Parameters bind positionally to the ? marks, so each clause appends its values to
        // aParams in the order its text is appended: FROM and LEFT FROM parameters, template type,
        // zone type and label, search patterns, then room IDs.
        if ((((VulcanRTFuncs.Functions.Empty(new __Usual(oSearchRes))) == false) != false))
        {
            cQuery = cQuery + oSearchRes.FromPart;
            Library.Functions.AAppend(aParams, oSearchRes.FromParams);
        }
        if ((((VulcanRTFuncs.Functions.Empty(new __Usual(oSearchRes))) == false) != false))
        {
            cQuery = cQuery + oSearchRes.LeftFromPart;
            Library.Functions.AAppend(aParams, oSearchRes.LeftFromParams);
        }
        if ((VulcanRTFuncs.Functions.Empty(((__Usual)(this.TemplateType)))))
        {
            cQuery = cQuery + " WHERE r.template_type IS NULL ";
        }
        else
        {
            cQuery = cQuery + " WHERE r.template_type = ? ";
            VulcanRTFuncs.Functions.AAdd(aParams, ((__Usual)(this.TemplateType)));
        }
        if ((((VulcanRTFuncs.Functions.Empty(new __Usual(this.oZone))) == false) != false))
        {
            // The zone is matched on both its type text and its label.
            cQuery = cQuery + " AND (SELECT COUNT(*) FROM zone_std_room_map zm WHERE zm.zone_type = ? AND zm.zone = ? AND zm.room = r.id) > 0 ";
            VulcanRTFuncs.Functions.AAdd(aParams, ((__Usual)(this.oZone.TypeText)));
            VulcanRTFuncs.Functions.AAdd(aParams, ((__Usual)(this.oZone.Label)));
        }
        if ((((VulcanRTFuncs.Functions.Empty(((__Usual)(cSearchClause)))) == false) != false))
        {
            // A star in the search text becomes the SQL wildcard and the whole text is wrapped in
            // %, so "op*01" is bound as "%op%01%" and matched case-insensitively by ILIKE against
            // function number, name and note; the same pattern is bound three times, once per ?.
            cStr = ((string)(VulcanRTFuncs.Functions.StrTran(cSearchClause, "*", "%")));
            cQuery = cQuery + "AND (r.room_func_no ILIKE ? OR r.name ILIKE ? OR r.room_note ILIKE ?)";
            VulcanRTFuncs.Functions.AAdd(aParams, ((__Usual)("%" + cStr + "%")));
            VulcanRTFuncs.Functions.AAdd(aParams, ((__Usual)("%" + cStr + "%")));
            VulcanRTFuncs.Functions.AAdd(aParams, ((__Usual)("%" + cStr + "%")));
        }
        if ((((VulcanRTFuncs.Functions.Empty(((__Usual)(aOnlyRooms)))) == false) != false))
        {
            // Builds one "r.id=?" plus one " OR r.id=?" per further room, e.g. three rooms give
            // three placeholders; AddRoomIdParamBlock then appends the three IDs in array order.
            cQuery = cQuery + " AND (r.id=? " + VulcanRTFuncs.Functions.Replicate(" OR r.id=?", VulcanRTFuncs.Functions.ALen(aOnlyRooms) - 1) + ")";
            VulcanRTFuncs.Functions.AEval(aOnlyRooms, ((Codeblock)(new AddRoomIdParamBlock(aParams))));
        }
        result = cQuery + " ORDER BY r.room_func_no";
        return result;
    }
    
    [ClipperCallingConvention(new string[] {"oObject", "lForceReload"})]
    public virtual bool Load(params __Usual[] a)
    {
        bool result = default(bool);
        __Usual oObject = default(__Usual);
        __Usual lForceReload = default(__Usual);
        if ((a != null))
        {
            if ((a.Length > 0))
            {
                oObject = a[0];
            }
            if ((a.Length > 1))
            {
                lForceReload = a[1];
            }
        }
        __Array aParams = new __Array(new __Usual[] {});
        // Only a Zone argument replaces oZone; any other or empty value keeps the previous zone.
        if (((!(VulcanRTFuncs.Functions.Empty(oObject))) && (VulcanRTFuncs.Functions.IsInstanceOfUsual(oObject, "ZONE") != false)))
        {
            oZone = ((Zone)(__Usual.ToObject(oObject)));
        }
        // Both arrays are emptied before the query runs, so when the query fails the arrays stay
        // empty and false is returned.
        aExtraColData = new __Array(new __Usual[] {});
        aItems = new __Array(new __Usual[] {});
        cQuery = this._BuildQuery(null, null, null, aParams);
        SQLQuery oQuery = new SQLQuery(this.Project.Connection, cQuery, aParams);
        if ((((!(oQuery.Success)) ? 1 : 0) != 0))
        {
            ((cSQLSelect)(oQuery)).Close();
            result = false;
            return result;
        }
        // Each row yields one StandardRoom and one extra-data array appended at the same index,
        // keeping aItems and aExtraColData aligned.
        while ((((!(((cSQLSelect)(oQuery)).EOF)) ? 1 : 0) != 0))
        {
            StandardRoom oRoom = new StandardRoom(oQuery, this.Project);
            VulcanRTFuncs.Functions.AAdd(aItems, new __Usual(oRoom));
            __Array aExtraData = this._FillExtraDataForRow(oQuery);
            VulcanRTFuncs.Functions.AAdd(aExtraColData, ((__Usual)(aExtraData)));
            ((cSQLSelect)(oQuery)).Skip(1);
        }
        ((cSQLSelect)(oQuery)).Close();
        // The base version is called explicitly because this class's RefreshListView calls Load,
        // which would recurse.
        base.RefreshListView();
        result = true;
        return result;
    }
    
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private sealed class AddRoomIdParamBlock : Codeblock
    {
        private __Array aParams;
        
        internal AddRoomIdParamBlock(__Array aParams) : base(1)
        {
            this.aParams = aParams;
        }
        
        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = Codeblock._BlockArg(a, 0);
            return VulcanRTFuncs.Functions.AAdd(aParams, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "ID"));
        }
    }
    
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private sealed class RoomIdMatchesQueryBlock : Codeblock
    {
        private SQLQuery oQuery;
        
        internal RoomIdMatchesQueryBlock(SQLQuery oQuery) : base(1)
        {
            this.oQuery = oQuery;
        }
        
        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = Codeblock._BlockArg(a, 0);
            return ((__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "ID") == ((cSQLSelect)(oQuery)).FieldGetByName("id")));
        }
    }
}

#pragma warning restore 1591
