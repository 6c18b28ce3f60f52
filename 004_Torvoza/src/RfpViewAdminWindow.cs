/*
 * Lets the RFP view filter admin window close only when the base class agrees, reloading the room
 * manager's RFP view filter first when a project is set.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

public partial class RfpViewAdminWindow : DynamicViewFilterAdminWindow
{
    [ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual QueryClose(params __Usual[] a)
    {
        __Usual oE = __Usual._NIL;
        if (a != null && a.Length > 0)
        {
            oE = a[0];
        }
        // If the base refuses, false is returned and nothing is reloaded.
        if ((bool)base.QueryClose(oE))
        {
            if (!Functions.Empty(new __Usual(oProject)))
            {
                RoomManager oRM = (RoomManager)oProject.RoomManager;
                oRM.LoadRfpViewFilter();
            }
            return (__Usual)true;
        } // base
        else
        {
            return (__Usual)false;
        }
    } // QueryClose
}
