/*
 * Holds overrides for data windows and type filters. The standard component and system windows
 * each accept only items of their own class. They load the item through the base window and then
 * set the caption from it. TdbTypeFilter runs SQL to fill two lookups. One is a hash of
 * "type|flag|group|element" keys; the other maps a classification attribute to a 1-based index
 * into an array of view types. TdbSystemTypeFilter.SetItem uses the second lookup to choose
 * cViewType, and Include uses the first to test group elements against that view type.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Classes;

public partial class TdbStandardComponentDataWindow : TdbDataWindow
{
    /// <summary>
    /// Returns false without loading if the item is not a TdbStandardComponent. An empty item fails
    /// silently; any other wrong type is logged.
    /// </summary>
    public override bool Load(DBItem oItem, bool lSavingFirst)
    {
        TdbStandardComponent oSC;

        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSTANDARDCOMPONENT"))
        {
            if (!VulcanRTFuncs.Functions.Empty(oItem))
            {
                Library.Functions.DebugOutput("ERROR: not a TdbStandardComponent!", new __Usual(oItem));
            }
            return false;
        }
        if (!base.Load(oItem, lSavingFirst))
        {
            return false;
        }

        oSC = (TdbStandardComponent)oItem;
        Caption = oSC.Name;

        return true;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] aArgs)
    {
        DBItem oI;
        bool l;

        oI = oFieldDataManager.Item;
        if (!VulcanRTFuncs.Functions.Empty(oI))
        {
            // A record still marked IsNew is saved directly before base.Save runs; an existing
            // record goes only through base.Save.
            if (((DBRecord)oI).IsNew)
            {
                ((DBRecord)oI).Save();
            }
        }
        l = base.Save();

        return l;
    }
}

public partial class TdbSystemDataWindow : TdbDataWindow
{
    /// <summary>
    /// Same guard as the standard component window: the item must be a TdbSystem, and only a
    /// non-empty wrong item is logged.
    /// </summary>
    public override bool Load(DBItem oItem, bool lSavingFirst)
    {
        TdbSystem oSys;

        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "TDBSYSTEM"))
        {
            if (!VulcanRTFuncs.Functions.Empty(oItem))
            {
                Library.Functions.DebugOutput("ERROR: not a TdbSystem!", new __Usual(oItem));
            }
            return false;
        }
        if (!base.Load(oItem, lSavingFirst))
        {
            return false;
        }

        oSys = (TdbSystem)oItem;
        // For example, Number 12 and Name "Pump" give the caption "12 - Pump".
        Caption = oSys.Number + " - " + oSys.Name;

        return true;
    }
}

public class TdbSystemTypeFilter : TdbTypeFilter
{
    /// <summary>
    /// Returns true when the view type changes or a user change is pending, otherwise false. The
    /// view type is looked up again only when there was no previous system or its
    /// ClassificationNumber differs; otherwise the current cViewType is kept.
    /// </summary>
    public override bool SetItem(DBItem oItem)
    {
        bool lReturn;
        TdbSystem oSysNew = null;
        TdbSystem oSysOld = null;
        uint wTypeSymbol;
        string cView = "";

        if (!VulcanRTFuncs.Functions.Empty(this.oItem))
        {
            oSysOld = (TdbSystem)this.oItem;
        }
        if (!VulcanRTFuncs.Functions.Empty(oItem))
        {
            oSysNew = (TdbSystem)oItem;
        }

        // The old item was captured above because this field is replaced here, before the
        // comparison.
        this.oItem = oItem;

        if (VulcanRTFuncs.Functions.Empty(oSysNew))
        {
            Library.Functions.DebugOutput("ERROR: New item is empty!");
            cView = "";
        }
        else
        {
            if (VulcanRTFuncs.Functions.Empty(oSysOld) || (oSysOld.ClassificationNumber != oSysNew.ClassificationNumber))
            {
                // FindValue gives 0 for an unknown classification, which leads to an empty view.
                // Otherwise it gives a 1-based index; for example, index 3 reads element 2 of
                // aClassificationType.
                wTypeSymbol = oClassificationTypeHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(oSysNew.ClassificationNumber));
                if (wTypeSymbol != 0)
                {
                    cView = (string)aClassificationType.__GetElement((int)wTypeSymbol - 1);
                }
                else
                {
                    cView = "";
                }
            }
            else
            {
                cView = cViewType;
            }
        }

        // A pending user change forces true even when the view is unchanged; the flag is cleared
        // whenever true is returned.
        if ((cView == cViewType) && !lUserViewTypeChanged)
        {
            lReturn = false;
        }
        else
        {
            cViewType = cView;
            lUserViewTypeChanged = false;
            lReturn = true;
        }

        return lReturn;
    }
}

public class TdbTypeFilter : DynamicCacheFilter
{
    protected HashTable oTypeGroupElementHash;

    protected HashTable oClassificationTypeHash;
    protected __Array aClassificationType;

    /// <summary>
    /// Set through UserViewTypeChanged and read by TdbSystemTypeFilter.SetItem.
    /// </summary>
    protected bool lUserViewTypeChanged;

    public override bool UserViewTypeChanged
    {
        set
        {
            lUserViewTypeChanged = value;
        }
    }

    /// <summary>
    /// The base filter never reports a change.
    /// </summary>
    public override bool SetItem(DBItem oItem)
    {
        bool lReturn = false;
        return lReturn;
    }

    protected override void BuildCacheFilter()
    {
        SQLQuery oQ;
        string cType;
        string cQuery;
        __Array aParams;

        // With no project, all three lookups are replaced with empty ones.
        if (VulcanRTFuncs.Functions.Empty(oProject))
        {
            Library.Functions.DebugOutput("ERROR: Project must be set. Not building filter");
            aClassificationType = new __Array(new __Usual[0]);
            this.oClassificationTypeHash = new HashTable();
            this.oTypeGroupElementHash = new HashTable();
        }
        else
        {
            cQuery = "SELECT c.* ";
            // When cUserViewType is set, rows are limited by joining tdb_user_view on the given
            // type.
            if (VulcanRTFuncs.Functions.Empty(cUserViewType))
            {
                cQuery += " FROM tdb_component_classification_view c";
                aParams = new __Array(new __Usual[0]);
            }
            else
            {
                cQuery += " FROM tdb_component_classification_view c JOIN tdb_user_view u USING (flag_no, group_no, group_element_no)";
                cQuery += "WHERE u.type=?";
                aParams = new __Array(new __Usual[] { cUserViewType });
            }
            cQuery += " ORDER BY c.type, flag_no, group_no, group_element_no ";
            oQ = new SQLQuery(oProject.Connection, cQuery, aParams, false);
            // On failure the method returns before the hash is rebuilt, so its earlier content
            // stays.
            if (!oQ.Success)
            {
                Library.Functions.DebugOutput("ERROR: Undable to build filter");
                oQ.Close();
                return;
            }
            this.oTypeGroupElementHash = new HashTable();
            // The table is sized to the row count plus 10.
            this.oTypeGroupElementHash.Setup((uint)oQ.RowCount + 10u, 1u);
            while (!oQ.EOF)
            {
                // The key joins type, flag, group and element numbers with a "|" separator; Include
                // must build the same string in the same order.
                cType = (string)(oQ.FieldGetByName("type") + "|" + oQ.FieldGetByName("flag_no") + "|" + oQ.FieldGetByName("group_no") + "|" + oQ.FieldGetByName("group_element_no"));
                // The stored value is 1 so that Include's nonzero test finds the key.
                this.oTypeGroupElementHash.AddKeyValuePair((uint)VulcanRTFuncs.Functions.String2Symbol(cType), 1u);
                oQ.Skip(1);
            }
            oQ.Close();
        }
    }

    /// <summary>
    /// cQuery is the SQL text; cAttribute names the column whose value becomes the hash key.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "cQuery", "cAttribute" })]
    public override void __BuildClassificationTypeMap(params __Usual[] aArgs)
    {
        __Usual cQuery = default(__Usual);
        __Usual cAttribute = default(__Usual);
        SQLQuery oQ;
        uint dwResults, dwHashIndex;
        string cHashVal;

        if (aArgs != null && aArgs.Length > 0)
        {
            cQuery = aArgs[0];
            if (aArgs.Length > 1)
            {
                cAttribute = aArgs[1];
            }
        }

        if (VulcanRTFuncs.Functions.Empty(oProject))
        {
            Library.Functions.DebugOutput("ERROR: Project must be set. Not building filter");
            aClassificationType = new __Array(new __Usual[0]);
            this.oClassificationTypeHash = new HashTable();
            this.oTypeGroupElementHash = new HashTable();
        }
        else
        {
            oQ = new SQLQuery(oProject.Connection, (string)cQuery, new __Array(new __Usual[0]), false);

            if (!oQ.Success)
            {
                Library.Functions.DebugOutput("ERROR: Undable to build filter");
                oQ.Close();
                return;
            }
            dwResults = (uint)oQ.RowCount;
            this.oClassificationTypeHash = new HashTable();
            this.oClassificationTypeHash.Setup(dwResults + 10u, 1u);
            aClassificationType = VulcanRTFuncs.Functions.ArrayCreate(dwResults);
            // Indexes start at 1 so that 0 from FindValue can mean "not found"; the third row gets
            // index 3 and its view_type is stored at array element 2.
            dwHashIndex = 1;
            while (!oQ.EOF)
            {
                cHashVal = Library.Functions.FromDBToString(oQ.FieldGetByName((string)cAttribute));
                this.oClassificationTypeHash.AddKeyValuePair((uint)VulcanRTFuncs.Functions.String2Symbol(cHashVal), dwHashIndex);
                aClassificationType.__SetElement(Library.Functions.FromDBToString(oQ.FieldGetByName("view_type")), (int)dwHashIndex - 1);
                oQ.Skip(1);
                dwHashIndex++;
            }
            oQ.Close();
        }
    }

    public override bool Include(WindowCacheObject oWC)
    {
        string cKey;
        bool lReturn;
        GroupElementCache oGroupEl;

        // Any object that is not a GroupElementCache is excluded and logged.
        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oWC), "GROUPELEMENTCACHE"))
        {
            Library.Functions.DebugOutput("ERROR: Cache object is not GroupElementCache - not including");
            lReturn = false;
        }
        else
        {
            oGroupEl = (GroupElementCache)oWC;

            // Check if this groupelement exists in this type
            cKey = cViewType + "|" + oGroupEl.Group.Flag.FlagNo + "|" + oGroupEl.Group.GroupNo + "|" + oGroupEl.GroupElementNo;
            // For example, view type "P", flag 2, group 5 and element 7 give "P|2|5|7", which is
            // included only if BuildCacheFilter added that key.
            lReturn = (oTypeGroupElementHash.FindValue((uint)VulcanRTFuncs.Functions.String2Symbol(cKey)) != 0);
        }

        return lReturn;
    }
}
