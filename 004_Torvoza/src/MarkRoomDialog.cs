/*
 * Keeps a multi-line element in step with a checkbox. Each button click on the checkbox enables
 * the multi-line element when the box is checked and disables it when the box is cleared.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;


/// <summary>
/// The MarkRoomDialog FormWindow.
/// </summary>
public partial class MarkRoomDialog : DynamicGUIDialog
{
    protected GUIElementLogical oGE;
    protected GUIElementMultiLine oGE2;

    public MarkRoomDialog()
    	: base()
    {
    }

   [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {"oBE"})]
   public override __Usual ButtonClick(params __Usual[] a)
   {
      __Usual result = __Usual._NIL;
      {
         #pragma warning disable 219
         __Usual oBE=(a != null && a.Length>=1 ? a[0] : __Usual._NIL);
         // The clicked event's Control property is read late-bound and compared with the checkbox
         // control. Clicks from any other control leave oGE2 unchanged.
         if (Functions.IVarGet(__Usual.ToObject(oBE), "Control")==(__Usual)oGE.Control)
         {
            Vulcan.VO.CheckBox oCB = (Vulcan.VO.CheckBox)oGE.Control;
            if (oCB.Checked)
            {
               oGE2.Enable();
            }
            else
            {
               oGE2.Disable();
            }
         }
      }
      // The handler returns NIL whichever branch ran.
      result = __Usual._NIL;
      return result;
   }

}
