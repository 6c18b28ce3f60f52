using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The system tree of TdbViewWindow: the system classifications of TIDA (tdb_system_classification) under one top
/// item, and under a classification the systems of the project in it, read when the classification is opened. A filter
/// (system number pattern, "*" = any) limits the systems; a new filter is told to the TIDA window (TREEFILTERCHANGED).
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSystemTreeWindow : TdbTreeWindow
{
    protected string cFilter = "";
    protected TdbSystemTopItem oTopItem;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbSystemTreeWindow(params __Usual[] a) : base(a)
    {
    }

    /// <summary>Reads the classifications again (with the filter's system counts) and shows them.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override void BuildTreeView(params __Usual[] a)
    {
        oTreeView.DeleteAll();
        aTopLevelItems = new __Array();
        oTopItem = new TdbSystemTopItem(0, Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM"), new __Usual(oProject));
        TdbSystemClassificationLevelItemFactory oFactory = new TdbSystemClassificationLevelItemFactory();
        oFactory.SystemFilter = cFilter != "";
        __Array aParams = cFilter != ""
            ? new __Array(new __Usual[] { oProject.Number, cFilter.Replace("*", "%") })
            : new __Array(new __Usual[] { oProject.Number });
        _ShowLevels(oTopItem, oFactory, aParams);
    }

    protected override bool _HasChildren(LevelItem oLevel)
    {
        TdbSystemClassification oClass = oLevel as TdbSystemClassification;
        return oLevel.HasChildren || (oClass != null && oClass.HasSystemChildren);
    }

    /// <summary>The systems of a classification (only those matching the filter).</summary>
    protected override void _ReadChildren(LevelItem oLevel)
    {
        TdbSystemClassification oClass = oLevel as TdbSystemClassification;
        if (oClass == null || !oClass.HasSystemChildren || oClass.FirstChild is TdbSystemClassification)
            return;
        __Array aSystems = ((TdbManager)oProject.TdbManager).GetSystemsByClassification(oClass.ID, cFilter, false);
        foreach (__Usual uSystem in aSystems)
        {
            TdbSystem oSystem = __Usual.ToObject(uSystem) as TdbSystem;
            if (oSystem != null)
                oClass.AppendChild(oSystem);
        }
    }

    /// <summary>
    /// 1217: a new system classification in the selected level (the factory's type 1 asks its number and name and
    /// saves it); it is shown and selected.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void AddLevel(params __Usual[] a)
    {
        LevelItem oParent = GetSelectedLevelItem();
        LevelItem oChild = oParent == null || oParent.Factory == null ? null : oParent.Factory.CreateChild(new __Usual[] { new __Usual(oParent), new __Usual(oProject), 1 });
        if (oChild == null)
            return;
        oParent.AppendChild(oChild);
        AddLevelItem(oChild);
    }

    /// <summary>A classification's node text is its label, "number - name": the text after its number is its new name.</summary>
    protected override bool _SaveLabel(LevelItem oLevel, string cLabel)
    {
        TdbSystemClassification oClass = oLevel as TdbSystemClassification;
        if (oClass != null && cLabel.StartsWith(oClass.Number + " - "))
            cLabel = cLabel.Substring(oClass.Number.Length + 3);
        return base._SaveLabel(oLevel, cLabel);
    }

    /// <summary>1236: the list shows the systems of the selected classification and of those below it.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowAllSystems(params __Usual[] a)
    {
        _ShowAllSystems(false);
    }

    /// <summary>1237: as ShowAllSystems, each system followed by its components.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowAllSystemsWithComponents(params __Usual[] a)
    {
        _ShowAllSystems(true);
    }

    protected virtual void _ShowAllSystems(bool lIncludeComponents)
    {
        TdbSystemClassification oClass = GetSelectedLevelItem() as TdbSystemClassification;
        if (oClass != null && oTdbViewWindow != null)
            oTdbViewWindow.FillListFromClassification(oClass, lIncludeComponents, true);
    }

    /// <summary>Sets the system filter and reads the tree again.</summary>
    public virtual void SetFilter(string cFilter)
    {
        this.cFilter = cFilter ?? "";
        BuildTreeView();
        if (oTdbViewWindow != null)
            oTdbViewWindow.Notify(new __Symbol("TREEFILTERCHANGED"), this.cFilter);
    }

    /// <summary>The system filter.</summary>
    public virtual string Filter
    {
        get { return cFilter; }
    }
}
