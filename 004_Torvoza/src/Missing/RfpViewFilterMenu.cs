using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The requirement windows' view drop-down (oProject, nPermissionGroup): one item per RFP view
    /// filter of the project (Project.RfpViewFilterNames), command VIEWFILTER, its hyper label
    /// carrying the view type's name; the window's filter in use is checked. The windows rebuild it
    /// in MenuInit, so it lists the current view types each time it opens.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class RfpViewFilterMenu : _Menu
    {
        [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
        public RfpViewFilterMenu(params __Usual[] a) : base(a)
        {
        }

        public RfpViewFilterMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
        {
        }

        public virtual void Rebuild(Window oWindow)
        {
            Rebuild(oWindow, null);
        }

        /// <summary>The view types anew for oWindow (a DynamicTabWindow: its filter is checked), registered in oMenuToRegister.</summary>
        public virtual void Rebuild(Window oWindow, Menu oMenuToRegister)
        {
            ClearMenu();
            if (oProject == null || oProject.RfpViewFilterNames == null)
                return;
            Torvoza.Galtenix.ProjectLibrary.DynamicTabWindow oTabWindow = oWindow as Torvoza.Galtenix.ProjectLibrary.DynamicTabWindow;
            string cCurrent = oTabWindow != null && oTabWindow.DynamicCacheFilter is DynamicCacheFilter ? ((DynamicCacheFilter)oTabWindow.DynamicCacheFilter).ViewType : "";
            foreach (__Usual uName in oProject.RfpViewFilterNames)
            {
                string cName = (string)uName;
                int nID = Add(cName, new __Symbol("VIEWFILTER"), __Usual._NIL, true, nPermissionGroup);
                HyperLabelWithCargo oHL = new HyperLabelWithCargo(new __Symbol("VIEWFILTER"), cName, __Usual._NIL, cName);
                oHL.Cargo = cName;
                RegisterItem(nID, oHL);
                if (oMenuToRegister != null)
                    oMenuToRegister.RegisterItem(nID, oHL);
                if (cName == cCurrent)
                    CheckItem(nID);
            }
        }
    }
}
