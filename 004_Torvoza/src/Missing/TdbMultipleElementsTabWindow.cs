using System.Runtime.InteropServices;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The TIDA tab window while several systems/components are selected (TdbViewWindow.ListSelectionChangedMultiple):
/// LoadMultiple takes the selection, the heading lists their numbers, SaveAll saves each of them.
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
        // the heading names the selected items by number
        oHeading.TextValue = cNumbers;
    }

    /// <summary>The selected items.</summary>
    public virtual __Array Items
    {
        get { return aItems; }
    }

    public override bool SaveAll()
    {
        if (!Save())
            return false;
        foreach (__Usual uItem in aItems)
        {
            DBItem oItem = __Usual.ToObject(uItem) as DBItem;
            if (oItem != null && !oItem.Save())
                return false;
        }
        return true;
    }
}
