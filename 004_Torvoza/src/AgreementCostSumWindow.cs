/*
 * A detail window for an agreement's cost values that keeps a sum field equal to the buy value
 * plus the option value. Each edit change passes through the base handler first, and only edits in
 * the buy or option control update the sum. Load makes the agreement load its values first and
 * then always reloads through the base class.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;

public partial class AgreementCostSumWindow : DBItemDetailWindow {

    protected GUIElement oValueBuy;
    protected GUIElement oValueOption;
    protected GUIElement oValueSum;



    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oControlEvent" })]
    public override Vulcan.__Usual EditChange(params Vulcan.__Usual[] a) {
        Vulcan.__Usual oControlEvent = (a != null && a.Length >= 1) ? a[0] : Vulcan.__Usual._NIL;
        {
            base.EditChange(oControlEvent);
            if (!(VulcanRTFuncs.Functions.Empty(this.oValueSum))) {
                if (!(VulcanRTFuncs.Functions.Empty(this.oValueSum.Control))) {
                    if (!(VulcanRTFuncs.Functions.Empty(this.oValueOption))) {
                        if (!(VulcanRTFuncs.Functions.Empty(this.oValueOption))) {
                            // The event's Control is compared by identity with both input
                            // controls, so an edit in the sum field itself does not recompute it.
                            if (((Vulcan.__Usual)this.oValueBuy.Control ==
                              VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent),
                                "Control")) || (
                              (Vulcan.__Usual)this.oValueOption.Control ==
                                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control"))) {
                                // Example: a buy value of 1000 and an option value of 250 give a
                                // sum of 1250, rewritten on every edit change in either field.
                                this.oValueSum.Control.Value =
                                    (this.oValueBuy.Control.Value + this.oValueOption.Control.Value);
                            }
                        }
                    }
                }
            }
        }
        return new Vulcan.__Usual();
    }

    public override bool Load(DBRecord oItem, bool lForceReload) {
        {
            Agreement oA = (Agreement)oItem;
            // The values are loaded before the base Load, which is forced to reload whatever
            // lForceReload says.
            oA.LoadValues(true);
            return base.Load(oItem, true);
        }
    }
}
