/*
 * Saves a dialog's edits to one or several DB items. OK writes only when lHasChanged is set. With
 * checkboxes it copies each ticked row's value onto every item in aItems; otherwise the container
 * saves its single item. Either path then calls an empty hook that subclasses may override, and
 * the dialog ends with 1.
 */
using System.Windows.Forms;



using VulcanRTFuncs;

using vorightSLE;


using Vulcan;




using Vulcan.Internal;

using Vulcan.VO;


[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public abstract class NewArticleQuantityDialog : MultipleDBItemDetailDialog {
    public NewArticleQuantityDialog(params Vulcan.__Usual[] a) : base(a) { }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void OK(params Vulcan.__Usual[] a) {
        if (this.lHasChanged){
            if (this.lWithCheckBoxes){
                uint nCountBindings = VulcanRTFuncs.Functions.ALen(this.aGUIElementBindings);
                uint nCountItems = VulcanRTFuncs.Functions.ALen(this.aItems);
                // Each binding row holds four columns: the checkbox element, the quantity element,
                // the control property name to read and the item property name to write. Row n
                // uses the 0-based index n - 1.
                for (uint Ndx_SaveArticles = 1; Ndx_SaveArticles <= nCountBindings; Ndx_SaveArticles++) {
                    int nRow = checked((int) Ndx_SaveArticles - 1);
                    GUIElementLogical cGUI_IsVisible = (GUIElementLogical) Vulcan.__Usual.ToObject(this.aGUIElementBindings.__GetElement(new int[] { nRow, 0 }));
                    // Rows with an empty or unticked checkbox are skipped, so their values are
                    // never copied.
                    if ((!VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object) cGUI_IsVisible))) && ((bool) cGUI_IsVisible.Value)){
                        GUIElement cGUI_Quantity = (GUIElement) Vulcan.__Usual.ToObject(this.aGUIElementBindings.__GetElement(new int[] { nRow, 1 }));
                        Vulcan.VO.Control oControl = cGUI_Quantity.Control;
                        Vulcan.__Usual cItem = VulcanRTFuncs.Functions.IVarGet((object) oControl, (string) this.aGUIElementBindings.__GetElement(new int[] { nRow, 2 }));
                        // Every item gets the same value, so 2 ticked rows and 3 items give 6
                        // writes.
                        for (uint Ndx_Item = 1;Ndx_Item <= nCountItems;Ndx_Item++) {
                            Torvoza.Galtenix.Classes.DBItem oArt = (Torvoza.Galtenix.Classes.DBItem) Vulcan.__Usual.ToObject(this.aItems.__GetElement(checked((int) Ndx_Item-1)));
                            VulcanRTFuncs.Functions.IVarPut((object) oArt, (string) this.aGUIElementBindings.__GetElement(new int[] { nRow, 3 }), cItem);
                        }
                    }
                }
                // Called once after all rows, even when no row was ticked.
                this.AfterSaveToItems(this.aItems);
            }
            else {
                this.oContainer.SaveToItem(this.oContainer.Item);
                this.AfterSaveToItem((Torvoza.Galtenix.Classes.DBRecord)this.oContainer.Item);
            }
        }
        // Runs whether or not anything changed.
        this.EndDialog(new Vulcan.__Usual((int) 1));
        return;
    }

    public override void AfterSaveToItem(Torvoza.Galtenix.Classes.DBRecord oItem) {
        return;
    }

    public override void AfterSaveToItems(Vulcan.__Array aItems) {
        return;
    }
}
