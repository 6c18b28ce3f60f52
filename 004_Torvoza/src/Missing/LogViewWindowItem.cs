using System;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The log of one item: the log managers of the view type (ENUM_LOG_VIEW_TYPE_…, with the sub
/// type ENUM_LOG_VIEW_SUB_TYPE_… where the item has several logs) are limited to the item
/// (LimitToObject), their queries run, and the rows they turn into log records are listed newest
/// first: date, user, log, field, old value, new value, note.
/// (oOwner, oProject, cType, oItem[, cSubType]); the callers pass the values as they are or as
/// usuals.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class LogViewWindowItem : DBRecordListWindow
{
    protected Project oProject;
    protected string cType;
    protected string cSubType;
    protected object oItem;

    public LogViewWindowItem(object oOwner, object oProject, object cType, object oItem, object cSubType = null)
        : base(new __Usual[] { new __Usual(_Obj(oOwner)), new __Usual(_Obj(oProject)) })
    {
        this.oProject = _Obj(oProject) as Project;
        this.cType = _Obj(cType) as string ?? "";
        this.cSubType = _Obj(cSubType) as string ?? "";
        this.oItem = _Obj(oItem);
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG");
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATE"), new __Symbol("WhenFormatted"), 16, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_USERNAME"), new __Symbol("User"), 12, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG"), new __Symbol("LogName"), 16, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_FIELD"), new __Symbol("What"), 20, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_VALUE"), new __Symbol("OldValue"), 20, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_VALUE"), new __Symbol("NewValue"), 20, __Usual._NIL, 1);
        AddSimpleColumn(Torvoza.Galtenix.Language.Language.GetLang("LANG_NOTE"), new __Symbol("Comment"), 30, __Usual._NIL, 1);
        BuildListView();
        foreach (__Usual uRecord in GetLogRecords())
            Add((DBRecord)__Usual.ToObject(uRecord));
    }

    private static object _Obj(object o)
    {
        return o is __Usual ? __Usual.ToObject((__Usual)o) : o;
    }

    /// <summary>
    /// The log managers of the view type and sub type, each made for the project. A type whose
    /// managers are not known gives none (the list stays empty).
    /// </summary>
    public virtual LogRecordManager[] CreateLogManagers()
    {
        __Usual uProject = new __Usual(oProject);
        switch (cType)
        {
            case "ENUM_LOG_VIEW_TYPE_ARTICLE":
                return new LogRecordManager[] { new LogRecordManagerArticleData(uProject) };
            case "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT":
                return new LogRecordManager[] { new LogRecordManagerSimpleExistingEquipment(uProject) };
            case "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM":
                if (cSubType == "")
                    return new LogRecordManager[] { new LogRecordManagerSimpleStdRoomLogs(uProject) };
                if (cSubType == "ENUM_LOG_VIEW_SUB_TYPE_RFP")
                    return new LogRecordManager[] { new LogRecordManagerSimpleStdRoomRFPLogs(uProject) };
                if (cSubType == "ENUM_LOG_VIEW_SUB_TYPE_RST")
                    return new LogRecordManager[] { new LogRecordManagerSimpleStdRoomRSTLogs(uProject) };
                if (cSubType.StartsWith("ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT"))
                {
                    // The sub type ends with the equipment list's id.
                    int nListType;
                    EquipmentListType oListType = int.TryParse(cSubType.Substring("ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT".Length), out nListType) ? oProject.RoomPreferencesManager.EquipmentListTypeByID(nListType) : null;
                    if (oListType != null)
                        return new LogRecordManager[] { new LogRecordManagerSimpleStdRoomEquipmentLogs(uProject, new __Usual(oListType)) };
                }
                break;
            case "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM":
                // A level's log, or the project's for the level tree's top item.
                return new LogRecordManager[] { new LogRecordManagerSimpleFunctionProgramLogRoomLevel(uProject), new LogRecordManagerSimpleFunctionProgramLogProject(uProject) };
            case "ENUM_LOG_VIEW_TYPE_TIDA":
                // A component's or a standard component's log (TdbTabWindow.ShowFullLog).
                return new LogRecordManager[] { new LogRecordManagerSimpleTdbComponent(uProject), new LogRecordManagerSimpleTdbStandardComponent(uProject) };
            case "ENUM_LOG_VIEW_TYPE_PURCHASE":
                // Each purchase item's manager; the one whose LimitToObject takes the item lists its log.
                return new LogRecordManager[] { new LogRecordManagerSimpleTenderGroup(uProject), new LogRecordManagerSimpleTender(uProject),
                    new LogRecordManagerSimpleOffer(uProject), new LogRecordManagerSimpleAgreement(uProject), new LogRecordManagerSimpleOrder(uProject) };
            case "ENUM_LOG_VIEW_TYPE_ZONE":
                // A zone's requirement values (RfpZoneDataTopWindow.ShowRFPLogWindow).
                return new LogRecordManager[] { new ZoneLog(uProject) };
            case "ENUM_LOG_VIEW_TYPE_PURCHASE_OCCURRENCE":
                // An occurrence's values (PurchaseOccurrenceInRoomWindow.ShowLog).
                return new LogRecordManager[] { new LogRecordManagerSimplePurchaseOccurrence(uProject) };
            case "ENUM_LOG_VIEW_TYPE_ROOM":
                if (cSubType == "")
                    return new LogRecordManager[] { new LogRecordManagerRoomHistory(uProject) };
                if (cSubType == "ENUM_LOG_VIEW_SUB_TYPE_RFP")
                    return new LogRecordManager[] { new LogRecordManagerRoomRFP(uProject) };
                if (cSubType == "ENUM_LOG_VIEW_SUB_TYPE_RST")
                    return new LogRecordManager[] { new LogRecordManagerRoomRST(uProject) };
                if (cSubType.StartsWith("ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT"))
                {
                    // The sub type ends with the equipment list's id.
                    int nRoomListType;
                    EquipmentListType oRoomListType = int.TryParse(cSubType.Substring("ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT".Length), out nRoomListType) ? oProject.RoomPreferencesManager.EquipmentListTypeByID(nRoomListType) : null;
                    if (oRoomListType != null)
                        return new LogRecordManager[] { new LogRecordManagerEquipmentInRoom(uProject, new __Usual(oRoomListType)) };
                }
                break;
        }
        return new LogRecordManager[0];
    }

    /// <summary>
    /// The log records of the item, newest first: each manager limited to the item, its query
    /// parts (select, from, where, parameters) run, each row given to the manager with the row's
    /// table name. A manager that cannot be limited to the item is left out.
    /// </summary>
    public virtual __Array GetLogRecords()
    {
        __Array aRecords = new __Array();
        if (oProject == null)
            return aRecords;
        foreach (LogRecordManager oManager in CreateLogManagers())
        {
            SearchViewWindowResult oRestriction = new SearchViewWindowResult(0, oProject);
            if (oItem != null && !oManager.LimitToObject(oItem, oRestriction, false))
                continue;
            __Array aQueries = oManager.GetLogQuery(oRestriction);
            if (aQueries == null)
                continue;
            foreach (__Usual uPart in aQueries)
            {
                __Array aPart = (__Array)uPart;
                SQLQuery oQuery = new SQLQuery(oProject.Connection, (string)aPart.__GetElement(0) + " " + (string)aPart.__GetElement(1) + " " + (string)aPart.__GetElement(2), aPart.__GetElement(3));
                if (oQuery.Success)
                {
                    while (!oQuery.EOF)
                    {
                        oManager.BuildLogRecord(oQuery, oQuery.FieldGetStringByName("tablename"), aRecords);
                        oQuery.Skip();
                    }
                }
                oQuery.Close();
            }
        }
        System.Collections.Generic.List<LogRecordNew> aSorted = new System.Collections.Generic.List<LogRecordNew>();
        foreach (__Usual uRecord in aRecords)
            aSorted.Add((LogRecordNew)__Usual.ToObject(uRecord));
        aSorted.Sort((a, b) => b.When.CompareTo(a.When));
        __Array aResult = new __Array();
        foreach (LogRecordNew oRecord in aSorted)
            Functions.AAdd(aResult, new __Usual(oRecord));
        return aResult;
    }
}
