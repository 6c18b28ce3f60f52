using System.Runtime.InteropServices;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The TIDA tab window while several systems/components are selected (TdbViewWindow.ListSelectionChangedMultiple):
/// LoadMultiple takes the selection, the heading lists their numbers and the pages show the fields they share (empty);
/// SaveAll writes a value typed there into each item's field data and saves each of them.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbMultipleElementsTabWindow : TdbTabWindow
{
    protected __Array aItems = new __Array();

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbMultipleElementsTabWindow(params __Usual[] a) : base(a)
    {
        AppendDynamicTabs("comp_and_sys", 2);
    }

    /// <summary>Shows the selected items (an empty array clears the window).</summary>
    public virtual void LoadMultiple(__Array aItems)
    {
        this.aItems = aItems ?? new __Array();
        bool lEditable = Functions.ALen(this.aItems) > 0;
        string cNumbers = "";
        foreach (__Usual uItem in this.aItems)
        {
            DBItem oItem = __Usual.ToObject(uItem) as DBItem;
            if (oItem == null || !(bool)Functions.IVarGet(oItem, "Editable"))
                lEditable = false;
            if (oItem != null)
                cNumbers += (cNumbers == "" ? "" : ", ") + (string)Functions.IVarGet(oItem, "Number");
        }
        SetReadOnly(!lEditable);
        foreach (TdbExtraDynamicFlagWindow oPage in _Pages())
        {
            oPage.Load(null, true);
            oPage.GUIElementCollection.LoadFromDynamicFieldData(new __Array());
            oPage.GUIElementCollection.MultipleEditMode = true;
        }
        // the heading names the selected items by number; the pages' fill is no edit
        oHeading.TextValue = cNumbers;
        lEdited = false;
    }

    /// <summary>The selected items.</summary>
    public virtual __Array Items
    {
        get { return aItems; }
    }

    /// <summary>The pages of the fields (the dynamic flag pages).</summary>
    protected virtual System.Collections.Generic.IEnumerable<TdbExtraDynamicFlagWindow> _Pages()
    {
        for (int i = 1; i <= oTabControl.TabCount; i++)
            if (__Usual.ToObject(oTabControl.GetTabPage(i)) is TdbExtraDynamicFlagWindow oPage)
                yield return oPage;
    }

    public override bool SaveAll()
    {
        foreach (__Usual uItem in aItems)
        {
            DBItem oItem = __Usual.ToObject(uItem) as DBItem;
            if (oItem == null)
                continue;
            FieldDataManager oManager = oItem is TdbSystem ? (FieldDataManager)new TdbSystemFieldDataManager(oProject) : new TdbComponentFieldDataManager(oProject);
            oManager.Item = oItem;
            foreach (TdbExtraDynamicFlagWindow oPage in _Pages())
                oPage.GUIElementCollection.SaveToManager(oManager);
            if (!oManager.Save() || !oItem.Save())
                return false;
        }
        lEdited = false;
        return true;
    }

    /// <summary>Saves as SaveAll does (the question about unsaved edits saves through Save).</summary>
    [ClipperCallingConvention(new string[] { })]
    public override bool Save(params __Usual[] a)
    {
        return SaveAll();
    }
}
