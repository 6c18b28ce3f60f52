/*
 * Shows one database item as a tabbed editor, with a Save button and a Log button under the pages.
 * Load decides from the item whether the window is editable. SetReadOnly then passes that state to
 * the Save button and to every page that accepts it. A successful SaveAll sends #SAVE through
 * Notify, which reloads the heading and forwards the event to the owner. Dynamic flag pages and an
 * optional maintenance page are added by the Append methods. The maintenance page is reloaded on
 * every Load once it exists.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix
{
    using System.Runtime.InteropServices;

    using Vulcan;
    using Vulcan.VO;

    using Torvoza.Galtenix.Classes;

    using RT = VulcanRTFuncs.Functions;
    using Win32 = VulcanVOWin32APILibrary.Functions;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public partial class TdbTabWindow : Torvoza.Galtenix.DbItemTabWindow
    {
        /// <summary>
        /// Set from the first constructor argument; it stays null when that argument is missing or
        /// is not a TdbViewWindow.
        /// </summary>
        protected TdbViewWindow oTdbViewWindow;
        protected PushButton oSaveButton;
        protected PushButton oLogButton;

        /// <summary>
        /// Starts false, so SetReadOnly(false) does nothing until SetReadOnly(true) has run once.
        /// </summary>
        protected bool lIsReadOnly;
        /// <summary>
        /// Stays null unless AppendMaintenanceTab created the page; Load checks it before
        /// reloading.
        /// </summary>
        protected up_sync.TdbMaintenanceOccurrenceInSysCompListWindow oMaintenanceWin;

        /// <summary>(oOwner, oProject): the item's tab pages with a Save and a Log button under them; the owner is the TdbViewWindow.</summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public TdbTabWindow(params __Usual[] a) : base(a)
        {
            oTdbViewWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as TdbViewWindow : null;
            // The HyperLabel names SaveAll and ShowFullLog match the methods of the same names
            // below.
            oSaveButton = new PushButton(new __Usual[] { this, 110, new Point(new __Usual[] { 420, 585 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") });
            oSaveButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("SaveAll"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE") });
            oLogButton = new PushButton(new __Usual[] { this, 111, new Point(new __Usual[] { 510, 585 }), new Dimension(new __Usual[] { 80, 24 }), Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG") });
            oLogButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("ShowFullLog"), Torvoza.Galtenix.Language.Language.GetLang("LANG_LOG") });
        }

        /// <summary>The page of the item's maintenance routines (MAINTENANCE), where the preference tida-show-maintenance-routines is on.</summary>
        public virtual void AppendMaintenanceTab()
        {
            if (!oProject.IsShowMaintenanceRoutinesForTida)
            {
                return;
            }
            // The page is remembered in oMaintenanceWin so that Load can pass each new item to it.
            oMaintenanceWin = new up_sync.TdbMaintenanceOccurrenceInSysCompListWindow(new __Usual(this), new __Usual(oProject));
            oTabControl.AppendTab(new __Symbol("MAINTENANCE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_TIDA_MAINTENANCE"), new __Usual(oMaintenanceWin), 0);
        }

        public override void AppendDynamicTabs(string cPlacement, int nPermission)
        {
            // A higher TdbRights value means fewer rights. For example, rights 3 against
            // permission 2 makes every page added here read-only.
            bool lReadOnly = oProject.User.TdbRights > nPermission;

            WindowCache oWindowCache = oProject.TidaWindowCache;
            // Without a window cache no dynamic pages are added.
            if (oWindowCache == null)
            {
                return;
            }

            __Array aFlags = oWindowCache.GetFlagsFromPlacement(cPlacement);
            uint nFlags = RT.ALen(aFlags);
            for (uint iFlag = 1; iFlag <= nFlags; iFlag++)
            {
                // Array elements are zero-based here, while the loop counts from 1 to match ALen;
                // entries that are not flags come out null and are skipped.
                FlagCache oFlag = (FlagCache)__Usual.ToObject(aFlags.__GetElement((int)iFlag - 1));

                if (oFlag != null)
                {
                    DynamicFlagWindow oDynWindow = new TdbExtraDynamicFlagWindow(new __Usual(this), new __Usual(oProject), new __Usual(oFlag));
                    oDynWindow.Size = new Dimension(600, 570);
                    oDynWindow.SetReadOnly(lReadOnly);

                    // Each tab symbol is built from the flag number, so flag 7 gives DynTab_7.
                    __Symbol symTab = RT.String2Symbol("DynTab_" + oFlag.FlagNo);
                    // An empty position appends the page at the end; otherwise the page is
                    // inserted at the flag's stored position.
                    if (RT.Empty((__Usual)oFlag.Position))
                    {
                        oTabControl.AppendTab(symTab, oFlag.Name, new __Usual(oDynWindow), 0);
                    }
                    else
                    {
                        oTabControl.InsertTab(oFlag.Position, symTab, oFlag.Name, new __Usual(oDynWindow), 0);
                    }
                }
            }
        }

        public override bool Load(params __Usual[] args)
        {
            __Usual oItem = default(__Usual);
            __Usual lForceReload = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oItem = args[0];
                if (args.Length > 1)
                {
                    lForceReload = args[1];
                }
            }

            // An empty item leaves the window read-only with logging disabled, since ShowFullLog
            // has nothing to show.
            if (RT.Empty(oItem))
            {
                SetReadOnly(true);

                oFixedIcon.Hide();

                oLogButton.Disable();
            }
            else
            {
                oLogButton.Enable();
                // The item's Editable value decides the mode, and the fixed icon is shown only for
                // items that cannot be edited.
                if ((bool)RT.IVarGet(__Usual.ToObject(oItem), "Editable"))
                {
                    SetReadOnly(false);

                    oFixedIcon.Hide();
                }
                else
                {
                    SetReadOnly(true);

                    oFixedIcon.Show();
                }
            }

            // The maintenance page is loaded before base.Load, and even when base.Load fails.
            if (oMaintenanceWin != null)
            {
                oMaintenanceWin.Load(__Usual.ToObject(oItem) as DBItem, false);
            }
            // Pages and heading are loaded only after the base class accepts the item; a refused
            // item forces read-only mode.
            if (base.Load(oItem, lForceReload))
            {
                _LoadPages(oItem, lForceReload);
                LoadHeading((DBItem)__Usual.ToObject(oItem));
                return true;
            }
            else
            {
                SetReadOnly(true);

                return false;
            }
        }

        public override void LoadHeading(DBItem oItem)
        {
            global::Library.Functions.DebugOutput("WARNING: should be implemented");
        }

        public override unsafe __Usual MouseDrag(params __Usual[] args)
        {
            __Usual oMouseEvent = default(__Usual);
            __Usual aObjects = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oMouseEvent = args[0];
                if (args.Length > 1)
                {
                    aObjects = args[1];
                }
            }

            base.MouseDrag(oMouseEvent);

            // Drops are allowed only onto the system or component relation list pages.
            if (RT.IsInstanceOfUsual(oTabControl.CurrentPage, "TDBSYSTEMRELATIONLISTWINDOW") || RT.IsInstanceOfUsual(oTabControl.CurrentPage, "TDBCOMPONENTRELATIONLISTWINDOW"))
            {
                TdbRelationListWindow oTdbRelationListWindow = (TdbRelationListWindow)__Usual.ToObject(oTabControl.CurrentPage);

                if (oTdbRelationListWindow.IsReadOnly)
                {
                    Win32.SetCursor(Win32.LoadCursor(null, (void*)32648));    // IDC_NO
                    return __Usual._NIL;
                }
                else
                {
                    // Every dragged object must be a TDBSYSTEM; the first object that is not
                    // rejects the whole drag. An empty selection falls through to the arrow
                    // cursor.
                    __Array aItems = (__Array)aObjects;
                    uint nItems = RT.ALen(aItems);
                    for (uint i = 1; i <= nItems; i++)
                    {
                        if (!RT.IsInstanceOfUsual(aItems.__GetElement((int)i - 1), "TDBSYSTEM"))
                        {
                            Win32.SetCursor(Win32.LoadCursor(null, (void*)32648));    // IDC_NO
                            return __Usual._NIL;
                        }
                    }

                    // The arrow cursor signals that the drop is accepted.
                    Win32.SetCursor(Win32.LoadCursor(null, (void*)32512));    // standard 'arrow' cursor
                    return __Usual._NIL;
                }
            }
            else
            {
                Win32.SetCursor(Win32.LoadCursor(null, (void*)32648));    // IDC_NO
                return __Usual._NIL;
            }
        }

        /// <summary>The Save button: a successful save is notified (#SAVE) as the detail page's standard component choice does.</summary>
        public override bool SaveAll()
        {
            if (!base.SaveAll())
                return false;
            // Sending NOTIFY to itself goes through Notify, so the heading is reloaded and the
            // owner hears about the save.
            RT.Send(new __Usual(this), (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("SAVE"), new __Usual(oItem));
            return true;
        }

        public override __Usual Notify(params __Usual[] args)
        {
            __Usual sEvent = default(__Usual);
            __Usual uExtra = default(__Usual);
            if (args != null && args.Length > 0)
            {
                sEvent = args[0];
                if (args.Length > 1)
                {
                    uExtra = args[1];
                }
            }

            // Only #SAVE reloads the heading, but every event is forwarded.
            if (sEvent == (__Usual)new __Symbol("SAVE"))
            {
                LoadHeading(oItem);
            }
            // The owner gets the event only if it has a NOTIFY method, so owners of any class can
            // be used.
            if (RT.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
            {
                RT.Send(Owner, (__Usual)new __Symbol("NOTIFY"), sEvent, uExtra);
            }
            return __Usual._NIL;
        }

        public override void ReloadSpesification(params __Usual[] args)
        {
        }

        public override void ReloadStandardComponentData(params __Usual[] args)
        {
        }

        public override void SetReadOnly(bool lValue)
        {
            // Returning when the mode is unchanged avoids sending SETREADONLY to every page again.
            if (lValue == lIsReadOnly)
            {
                return;
            }

            lIsReadOnly = lValue;
            if (lValue)
            {
                oSaveButton.Disable();
            }
            else
            {
                oSaveButton.Enable();
            }

            // Tab pages are numbered from 1, and only pages that have a SETREADONLY method receive
            // the new state.
            uint nTabCount = (uint)oTabControl.TabCount;
            for (uint nTabPage = 1; nTabPage <= nTabCount; nTabPage++)
            {
                if (RT.IsMethod(__Usual.ToObject(oTabControl.GetTabPage(nTabPage)), "SETREADONLY"))
                {
                    RT.Send(oTabControl.GetTabPage(nTabPage), (__Usual)new __Symbol("SETREADONLY"), lValue);
                }
            }
        }

        public override void ShowFullLog(params __Usual[] args)
        {
            // The log needs an item, so the method returns early when nothing is loaded.
            DBItem oItem = this.oItem;
            if (oItem == null)
            {
                return;
            }

            Pointer = new __Usual(new Vulcan.VO.Pointer(5)); // HOURGLASS

            // The log window is owned by the project's shell window, not by this window, and the
            // wait cursor stays on while it is built.
            LogViewWindowItem oLogViewWindow = new LogViewWindowItem(new __Usual(oProject.ShellWindow), new __Usual(oProject), "ENUM_LOG_VIEW_TYPE_TIDA", new __Usual(oItem));
            oLogViewWindow.Show();

            Pointer = new __Usual(new Vulcan.VO.Pointer(6)); // ARROW
        }
    }
}
