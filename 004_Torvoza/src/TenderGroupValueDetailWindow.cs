/*
 * Keeps the budget-sum field equal to the budget plus the budget option whenever either of those
 * two fields is edited.
 */
using System.Runtime.InteropServices;

using Vulcan;
using Vulcan.VO;


using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
public partial class TenderGroupValueDetailWindow : DBItemDetailWindow
{
	protected GUIElementNumeric oGUIElementBudget ;
	protected GUIElementNumeric oGUIElementBudgetOption ;
	protected GUIElementNumeric oGUIElementBudgetSum ;

    [Vulcan.Internal.ClipperCallingConvention()]
    override public __Usual EditChange(params __Usual[] a)
    {
        __Usual RetVal = __Usual._NIL;
        __Usual oControlEvent = a.Length > 0 ? a[0] : __Usual._NIL;
        // The base class handles the event first. The sum is then overwritten only if all three
        // elements and the sum control exist.
        base.EditChange(oControlEvent);
        // Reset value of Sum-field
        if ( !Functions.Empty( this.oGUIElementBudgetSum ) && !Functions.Empty( this.oGUIElementBudgetSum.Control ) && 
          !Functions.Empty( this.oGUIElementBudget ) && !Functions.Empty( this.oGUIElementBudgetOption ) )
        {
            // Edits to any other control, including the sum field itself, leave the sum unchanged.
            // For example, a budget of 1000 and an option of 250 set the sum to 1250.
            if ((__Usual)this.oGUIElementBudget.Control == Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") || 
              (__Usual)this.oGUIElementBudgetOption.Control == Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") )
            {
                this.oGUIElementBudgetSum.Control.Value = this.oGUIElementBudget.Control.Value + this.oGUIElementBudgetOption.Control.Value;
            }
        }
        return RetVal;
    }

}
