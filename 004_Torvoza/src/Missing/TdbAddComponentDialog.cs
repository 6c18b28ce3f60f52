using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Adding components to a system (TdbViewWindow.AddComponent): the user picks component types (the suggestions of the
/// system's classification, or a search); OK makes one new component of each chosen type in the system (saved, with the
/// system's contract and responsibility), and SelectedItems are the new components. (oOwner, oProject, oSystem)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbAddComponentDialog : Torvoza.Galtenix.Tida.TdbChooseComponentTypeDialog
{
    protected __Array aNewComponents = new __Array();

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oSystem" })]
    public TdbAddComponentDialog(params __Usual[] a) : base(a)
    {
        UseMultipleSelect = true;
    }

    public TdbAddComponentDialog(Vulcan.VO.Window oOwner, Project oProject, TdbAbstractSystem oSystem) : this(new __Usual(oOwner), new __Usual(oProject), new __Usual(oSystem))
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public override void Ok(params __Usual[] a)
    {
        base.Ok(a);
        aNewComponents = new __Array();
        if (!lOkSuccess)
            return;
        TdbSystemLevelItemFactory oFactory = new TdbSystemLevelItemFactory();
        foreach (__Usual uType in aSelected)
        {
            TdbComponentClassificationRecord oType = __Usual.ToObject(uType) as TdbComponentClassificationRecord;
            if (oType == null)
                continue;
            // the component is named as its type suggests
            TdbComponent oComp = oFactory.CreateChildComponent(oSystem, oProject, oType, Functions.Empty(oType.NameSuggestion) ? oType.Name : oType.NameSuggestion);
            if (oComp != null)
                Functions.AAdd(aNewComponents, new __Usual(oComp));
        }
    }

    /// <summary>The components made by OK.</summary>
    public override __Array SelectedItems
    {
        get { return aNewComponents; }
    }
}
