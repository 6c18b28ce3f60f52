using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The requirement windows' view drop-down (oProject, nPermissionGroup): one item per RFP view
    /// filter of the project (Project.RfpViewFilterNames), command VIEWFILTER, its hyper label
    /// carrying the view type's name; the window's filter in use is checked; for an administrator
    /// also the view types' admin window (EDITRFPVIEWTYPES). The windows rebuild it in MenuInit, so it
    /// lists the current view types each time it opens.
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
            if (oProject == null)
                return;
            // read anew, so that a type the administrator has made since is listed
            oProject.LoadRfpViewFilterData();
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
            // beside them, for an administrator, the view types' admin window
            if (oProject.User != null && oProject.User.AdmRights == 1)
            {
                AppendSeperator();
                string cCaption = Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER") + "...";
                int nAdminID = Add(cCaption, new __Symbol("EDITRFPVIEWTYPES"), __Usual._NIL, true, nPermissionGroup);
                if (oMenuToRegister != null)
                    oMenuToRegister.RegisterItem(nAdminID, new HyperLabel(new __Symbol("EDITRFPVIEWTYPES"), cCaption));
            }
        }
    }
}
