/*
 * Adds columns built from a window cache to a record list window. SetDynamicFieldCacheFilter walks
 * the cache's flags, groups, group elements and fields, and collects into aDynFieldColums the
 * fields the filter includes. It then deletes and rebuilds the columns. BuildListView drops
 * earlier GETDYNDATA columns and appends one method column for each collected field.
 * RefreshListView and UpdateItem call BuildListWindowFieldDataManager first, which subclasses
 * override to load the values; WindowCache must be set before a filter can build anything.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vulcan.VO;
using VulcanVOWin32APILibrary;
using Torvoza.Galtenix.Classes;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class
    DynDbRecordListWindow : DBRecordListWindow2
{

    /// <summary>
    /// Fields currently shown as dynamic columns; it is replaced on each SetDynamicFieldCacheFilter
    /// call.
    /// </summary>
    protected __Array aDynFieldColums;

    /// <summary>
    /// Clones of the columns as they were at the first BuildListView; it is filled only once.
    /// </summary>
    protected __Array aOrgColumns;

    protected Torvoza.Galtenix.Classes.WindowCache oWindowCache;

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oOwner", "oProject" })]
    public DynDbRecordListWindow(params __Usual[] a) : base(a)
    {
    }


    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
    })]
    public override void
        RefreshListView(params __Usual[] a)
    {
        // Field data is rebuilt with a null item before every refresh, while UpdateItem passes the
        // saved item instead.
        this.BuildListWindowFieldDataManager(null);
        base.RefreshListView();
    }



    public virtual void
        UpdateItem(DBItem oItem)
    // Override UpdateItem so that the listview can be rebuilt on item save
    {
        // Without dynamic columns there is no field data to rebuild, and only the row itself is
        // updated.
        if (!VulcanRTFuncs.Functions.Empty((__Usual)this.aDynFieldColums))
        {
            this.BuildListWindowFieldDataManager(((DBRecord)oItem));
        }

        this._UpdateItem(((DBRecord)oItem), new __Symbol("UPDATE"));
        return;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
    })]
    public override void
        BuildListView(params __Usual[] a)
    {
        uint lnLen = 0;
        var i = 1;
        FieldCache loDynInfo = null;

        // Taken only on the first build, because later builds see columns that have already been
        // filtered and extended.
        if (VulcanRTFuncs.Functions.Empty((__Usual)this.aOrgColumns))
        {
            this.aOrgColumns = new __Array(new __Usual[] {
                });
            lnLen = VulcanRTFuncs.Functions.ALen(this.aColumns);
            for (; i <= lnLen; i += 1)
            {
                var loCol = ((DBRecordListColumn)__Usual.ToObject(this.aColumns.__GetElement(checked(i - 1))));
                VulcanRTFuncs.Functions.AAdd(this.aOrgColumns, new __Usual(loCol.Clone()));
            }
        }

        var laNew = new __Array(new __Usual[] {
            });
        lnLen = VulcanRTFuncs.Functions.ALen(this.aColumns);
        for (i = 1; i <= lnLen; i = checked(unchecked((int)i) + 1))
        {
            var loCol = ((DBRecordListColumn)__Usual.ToObject(this.aColumns.__GetElement(checked(i - 1))));
            // Columns whose upper-cased name begins with the 10 characters GETDYNDATA are dropped,
            // so repeated builds replace the dynamic columns instead of stacking duplicates.
            if (!
                (VulcanRTFuncs.Functions.Left(
                    VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AsString((__Usual)loCol.NameSym)), 10U) ==
                 "GETDYNDATA"))
            {
                VulcanRTFuncs.Functions.AAdd(laNew, new __Usual(loCol));
            }
        }
        this.aColumns = laNew;

        loDynInfo = null;

        lnLen = VulcanRTFuncs.Functions.ALen(this.aDynFieldColums);
        for (i = 1; i <= lnLen; i = checked(unchecked((int)i) + 1))
        {
            loDynInfo = ((FieldCache)__Usual.ToObject(this.aDynFieldColums.__GetElement(checked(i - 1))));
            // Each field becomes a column that calls GETDYNDATA with a key made by joining FlagNo,
            // GroupNo, GroupElementNo and FieldNo as text; for example 1, 2, 3 and 4 give "1234".
            this.AddMethodColumn(((WindowCacheObject)loDynInfo.GroupElement).Label, new __Symbol("GETDYNDATA"),
                (__Usual)string.Concat(loDynInfo.FlagNo, loDynInfo.GroupNo, loDynInfo.GroupElementNo,
                loDynInfo.FieldNo), 10, loDynInfo.Type, 3);
        }

        base.BuildListView();
    }

    public virtual void
        BuildListWindowFieldDataManager(DBRecord oItem)
    {
        // The base version only logs a warning and loads nothing; subclasses must override it to
        // supply the dynamic values.
        Library.Functions.DebugOutput(
            (__Usual)"WARNING must be overwritten to soute the items in the list");
        return;
    }

    public virtual unsafe void
        SetDynamicFieldCacheFilter(DynamicCacheFilter oFilter)
    {
        // Cleared before the checks, so with an empty cache or filter the dynamic field list ends
        // up empty but the list view is not rebuilt.
        this.aDynFieldColums = new __Array(new __Usual[] {
            });

        if (VulcanRTFuncs.Functions.Empty(this.oWindowCache) || VulcanRTFuncs.Functions.Empty(oFilter))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR: Empty window cache or filter - not building dyn columns ",
                new __Usual(oFilter), new __Usual(this.oWindowCache));
        }
        else
        {
            var laFlag = this.oWindowCache.Flags;
            var lnLen = VulcanRTFuncs.Functions.ALen(laFlag);
            for (var liFlag = 1; liFlag <= lnLen; liFlag = checked(unchecked((int)liFlag) + 1))
            {
                var loFlagCache = ((FlagCache)__Usual.ToObject(laFlag.__GetElement(checked(liFlag - 1))));
                var laGroup = loFlagCache.Groups;
                var lnLenGroup = VulcanRTFuncs.Functions.ALen(laGroup);
                for (var liGroup = 1; liGroup <= lnLenGroup; liGroup = checked(unchecked((int)liGroup) + 1))
                {
                    var loGroupCache = ((GroupCache)__Usual.ToObject(laGroup.__GetElement(checked(liGroup - 1))));
                    var laGroupElement = loGroupCache.Elements;
                    var lnLenGroupElement = VulcanRTFuncs.Functions.ALen(laGroupElement);
                    for (var liGroupElement = 1; liGroupElement <= lnLenGroupElement;
                         liGroupElement = checked(unchecked((int)liGroupElement) + 1))
                    {
                        var loGroupElementCache = ((GroupElementCache)__Usual.ToObject(laGroupElement.__GetElement(checked(liGroupElement - 1))));
                        var laField = loGroupElementCache.Fields;
                        var lnLenField = VulcanRTFuncs.Functions.ALen(laField);
                        for (var liField = 1; liField <= lnLenField; liField = checked(unchecked((int)liField) + 1))
                        {
                            // The filter decides for each single field whether it becomes a
                            // column.
                            if (oFilter.Include(((WindowCacheObject)__Usual.ToObject(laField.__GetElement(checked(liField - 1))))))
                            {
                                VulcanRTFuncs.Functions.AAdd(this.aDynFieldColums, laField.__GetElement(checked(liField - 1)));
                            }
                        }
                    }
                }
            }

            // Reads the horizontal scroll position (bar type 0 in Win32) and scrolls back by the
            // same amount, so the columns are rebuilt from the left edge.
            var liVIpoa = VulcanVOWin32APILibrary.Functions.GetScrollPos(this.oListView.Handle(), 0);
            if (!(liVIpoa == 0))
            {
                this.oListView.Scroll(new Vulcan.VO.Dimension(checked(liVIpoa * -1), 0));
            }
            // Order matters: delete the columns, stop the build from reading saved column
            // settings, build the new columns, then refresh so the field data matches them.
            this.DeleteAllColumns();
            this.lReadColumnSettingsInBuild = (__Usual)false;
            this.BuildListView();
            this.RefreshListView();
        }
        return;
    } // SetDynamicFieldCacheFilter

    /// <summary>
    /// Write-only property; the setter only stores the cache for later SetDynamicFieldCacheFilter
    /// calls.
    /// </summary>
    public virtual Torvoza.Galtenix.Classes.WindowCache WindowCache
    {
        set
        {
            this.oWindowCache = value;

            return;
        }
    }
} /* End of Class Definition */
