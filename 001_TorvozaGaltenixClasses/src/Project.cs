/*
 * Holds the state that one open project shares across the application: the user, the shell window,
 * the database connection and preferences reached through AppData, per-project registry settings,
 * managers and lookup lists. Priorities, responsibilities, owners and suppliers are read from the
 * database on first use and cached in fields, and the room preferences and TDB managers are
 * created lazily. Registry reads and writes go through a subkey that the constructor builds from
 * the server, the database and the project number. Assigning EDM and the viewer-model callback
 * both report IFC connection changes to IfcConnectionStatusChanged subscribers, while DiagramCount
 * changes go out through PropertyChanged.
 */
namespace Torvoza.Galtenix.Classes
{
	using System.Linq;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System;
	using Vulcan;
	using Vulcan.VO;
    using Library;
    using Torvoza.Galtenix.Library;
    using static VulcanRTFuncs.Functions;


    // This class contains information that is needed globaly.
    // Furthermore it has a reference to the Shell.
    // Moreover it has a reference to the project user.
    public class Project : INotifyPropertyChanged, Item.IProject
    {
        /// <summary>
        /// Source of the connection, preferences, window caches and server and database names; set
        /// once in the constructor and read by most members.
        /// </summary>
        protected AppData oAppData;
        protected User oUser;
        protected Bitmap oBitmap;
        protected ProjectImageLarge oLogoBig;
        /// <summary>
        /// Set on the first LogoBig access so that the image object is built at most once.
        /// </summary>
        protected bool lLogoBigFetched = false;
        protected AppWindow oShellWindow;
        protected EDMIConnection oEDM;
        protected string cConstructor = "";
        /// <summary>
        /// Project number; it is also the last segment of cProjectRegistryKey and the ID passed to
        /// ProjectImageLarge.
        /// </summary>
        protected string cNumber = "";
        protected string cName = "";
        /// <summary>
        /// Lazily filled caches of lookup rows. Null means not yet loaded, and a failed query
        /// leaves them null, so the next access queries again.
        /// </summary>
        protected __Array aArticelResponsibility;
        protected __Array aArticlePriorities;
        protected __Array aArticleOwners;
        protected Manager oArticleManager;
        protected Manager oExistingArticleManager;
        protected Manager oTdbManager;
        protected Manager oConsignationManager;
        protected Manager oRoomManager;
        protected object oReportManager;
        protected object oChangeListManager;
        protected FileServiceManager oFileServiceManager;
        protected RoomPreferencesManager oRoomPreferencesManager;
        protected int nDiagramCount;
        /// <summary>
        /// Backing delegate for INotifyPropertyChanged; add_PropertyChanged and
        /// remove_PropertyChanged combine handlers into it and remove them from it.
        /// </summary>
        protected PropertyChangedEventHandler oPropertyChanged;
        /// <summary>
        /// Supplier cache used only by GetOrCreateSupplierByName; GetAllSuppliers queries the
        /// database afresh on each call.
        /// </summary>
        protected ArrayList oSuppliers;
        /// <summary>
        /// Relative registry subkey, made of Projects, the server, the database and the project
        /// number joined with backslashes in the constructor.
        /// </summary>
        protected String cProjectRegistryKey = "";
        /// <summary>
        /// Parallel lists filled by LoadRfpViewFilterData: the name at a given index is the Name of
        /// the RfpViewFilterData at the same index.
        /// </summary>
        protected __Array aRfpViewFilterData;
        protected __Array aRfpViewFilterNames;

        public virtual __Array RfpViewFilterNames => aRfpViewFilterNames;

        public virtual void remove_PropertyChanged(System.ComponentModel.PropertyChangedEventHandler o)
        {
            // Delegate.Remove drops the last occurrence of o from the invocation list; removing a
            // handler that was never added leaves the list unchanged.
            oPropertyChanged = (PropertyChangedEventHandler)System.Delegate.Remove(oPropertyChanged, o);
        }

        /// <summary>
        /// Casts the shell window, so a window that does not implement IEdmExceptionHandler throws
        /// InvalidCastException, and an unset window yields null.
        /// </summary>
        public virtual IEdmExceptionHandler EdmExceptionHandler => (IEdmExceptionHandler)oShellWindow;

        public virtual unsafe void WriteRegistryProjectPreference(string cRegistryKey, string cRegistryValue)
        {
            // Writes under the base path plus this project's subkey, so each project keeps its own
            // value for the same cRegistryKey.
            FabRegistry oRegistry = new("Software\\\\galteNix\\\\", (void*)0x80000001);
            oRegistry.WriteString(cProjectRegistryKey, cRegistryKey, cRegistryValue);
        }

        public virtual void add_PropertyChanged(PropertyChangedEventHandler o)
        {
            oPropertyChanged = (PropertyChangedEventHandler)System.Delegate.Combine(oPropertyChanged, o);
        }

        /// <summary>
        /// The explicit interface event routes through the virtual add_ and remove_ methods, so a
        /// subclass that overrides them controls subscription.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                add_PropertyChanged(value);
            }
            remove
            {
                remove_PropertyChanged(value);
            }
        }

        public virtual string DatabaseName => oAppData.DatabaseName;

        public virtual string ServerName => oAppData.ServerName;

        private IfcConnectionStatusChangedDelegate hq;   // declare a member variable of this delegate type

        public event IfcConnectionStatusChangedDelegate IfcConnectionStatusChanged
        {
            add
            {
                hq += value;
            }
            remove
            {
                hq -= value;
            }
        }

        /// <summary>
        /// Calls every subscriber synchronously with status and does nothing when none are
        /// attached; the EDM setter and IfcViewerModelFileUpdated call it.
        /// </summary>
        private void NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType status)
        {
            if ((object)hq != null)
            {
                hq(status);
            }
        }

        public virtual __Array RfpViewFilterData => aRfpViewFilterData;

        /// <summary>
        /// Reads an integer stored for cRegistryKey under this project's subkey, passing 0 as the
        /// fallback argument.
        /// </summary>
        public virtual unsafe int ReadRegistryProjectIntPreference(string cRegistryKey)
        {
            int nValue;
            FabRegistry oRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001);

            nValue = oRegistry.GetInt(cProjectRegistryKey + "\\", cRegistryKey, 0);
            return nValue;
        }

        /// <summary>
        /// Rebuilds both filter lists from scratch on every call, discarding earlier contents; if
        /// the query fails, both lists stay empty.
        /// </summary>
        public virtual void LoadRfpViewFilterData()
        {
            string query = "";
            aRfpViewFilterNames = new __Array(new __Usual[0]);
            aRfpViewFilterData = new __Array(new __Usual[0]);

            // Users with AdmRights below 2 see every view type, and higher values see only default
            // and user views; in both cases default types sort first, then by type name.
            if (User.AdmRights < 2)
            {
                query = "SELECT * FROM rfp_view_type ORDER BY default_type DESC, type";
            }
            else
            {
                query = "SELECT * FROM rfp_view_type WHERE default_type is true or user_view is true ORDER BY default_type DESC, type";
            }

            SQLQuery oQuery = new SQLQuery(Connection, query, new __Array(new __Usual[0]), false);
            if (oQuery.Success)
            {
                while (!(bool)oQuery.EOF)
                {
                    // Each row becomes one RfpViewFilterData, and its Name goes into the names
                    // list at the same index, which keeps the two lists aligned.
                    RfpViewFilterData data = new RfpViewFilterData(
                        (string)oQuery.FieldGetStringByName("type"),
                        (bool)oQuery.FieldGetBoolByName("default_type"),
                        (bool)oQuery.FieldGetBoolByName("user_view")
                        );
                    aRfpViewFilterData.Add(new __Usual(data));
                    aRfpViewFilterNames.Add((__Usual)data.Name);
                    // Advances one row; without it the EOF loop would never end.
                    oQuery.Skip(1);
                }
                oQuery.Close();
            }
        }

        public virtual WindowCache RFPWindowCache => (WindowCache)oAppData.RFPWindowCache;

        /// <summary>
        /// Returns the string stored for cRegistryKey under this project's subkey, passing an empty
        /// string as the fallback argument.
        /// </summary>
        public virtual unsafe string ReadRegistryProjectPreference(string cRegistryKey)
        {
            string cValue;
            FabRegistry oRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001);

            cValue = oRegistry.GetString(cProjectRegistryKey + "\\", cRegistryKey, "");
            return cValue;
        }

        public virtual unsafe void WriteRegistryProjectIntPreference(string cRegistryKey, int nRegistryValue)
        {
            FabRegistry oRegistry = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001);
            oRegistry.WriteInt(cProjectRegistryKey, cRegistryKey, nRegistryValue);
        }


        /// <summary>
        /// Raises PropertyChanged with this project as the sender and is skipped when nobody has
        /// subscribed; in this class only DiagramCount calls it.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            if ((object)oPropertyChanged != null)
            {
                PropertyChangedEventArgs oArgs = new PropertyChangedEventArgs(name);
                oPropertyChanged(this, oArgs);
            }

        }

        public virtual Action Action(int nIndex)
        {
            return AppData.Action(nIndex);
        }

        public virtual string Constructor => cConstructor;

        public virtual bool IsEnableEquipmentTemplates => (bool)oAppData.GetPreferenceValueAsLogic("enable-equipment-templates");


        public virtual object ReportManager
        {
            get => oReportManager;
            set => oReportManager = value;
        }

        public virtual string ProjectRegistryKey => cProjectRegistryKey;

        /// <summary>
        /// Clears the cache, so the next ArticlePriorities access reads article_room_priority
        /// again.
        /// </summary>
        public virtual void DeleteArticlePriorities()
        {
            aArticlePriorities = null;
        }

        /// <summary>
        /// Absolute key path: the FabRegistry base path followed by the project subkey.
        /// </summary>
        public virtual string FullProjectRegistryKey => "Software\\\\galteNix\\\\" + cProjectRegistryKey;


        /// <summary>
        /// Queries the suppliers matching cFilter on every call and bypasses the oSuppliers cache;
        /// a failed query yields an empty array rather than null.
        /// </summary>
        public virtual __Array GetAllSuppliers(string cFilter)
        {
            ArrayList oList = BuildSuppliers(cFilter);
            if (oList == null)
            {
                return new __Array(new __Usual[0]);
            }
            return global::Library.Functions.ToVoArray(oList.ToArray());
        }

        public virtual AppData AppData => oAppData;

        /// <summary>
        /// Looks for an exact, case-sensitive name match in the cached list, loading the full list
        /// on the first call. If nothing matches, it creates and saves a new supplier and adds it
        /// to the cache only when Save succeeds. Null means the list could not be loaded or the
        /// save failed. Example: with cached names Acme and Borg, cName acme creates a new supplier
        /// named acme.
        /// </summary>
        public virtual Supplier GetOrCreateSupplierByName(string cName)
        {
            if (oSuppliers == null)
            {
                // An empty filter skips the WHERE clause, so this loads every supplier.
                oSuppliers = BuildSuppliers("");
                if (oSuppliers == null)
                {
                    return null;
                }
            }
            for (int i = 0; i <= oSuppliers.Count - 1; i++)
            {
                if ((string)((Supplier)oSuppliers[i]).Name == cName)
                {
                    return (Supplier)oSuppliers[i];
                }
            }
            Supplier oNewSupplier = new Supplier(new Vulcan.__Usual(this));
            oNewSupplier.Name = cName;
            if ((bool)oNewSupplier.Save())
            {
                oSuppliers.Add(oNewSupplier);
                return oNewSupplier;
            }
            else
            {
                return null;
            }
        }

        public virtual RoomPreferencesManager RoomPreferencesManager
        {
            get
            {
                // Created on the first access and reused afterwards; Empty is true while the field
                // is null.
                if (Empty(oRoomPreferencesManager))
                {
                    oRoomPreferencesManager = new RoomPreferencesManager(this);
                }
                return oRoomPreferencesManager;
            }
        }

        public virtual Manager ArticleManager
        {
            get => oArticleManager;
            set => oArticleManager = value;
        }
        public virtual WindowCache ArticleInstanceWindowCache => oAppData.ArticleInstanceWindowCache;

        public virtual EDMIConnection EDM
        {
            set
            {
                // Keeps the previous connection so that the notification below can tell a
                // reconnect from a first connect.
                EDMIConnection oOldEDM = oEDM;
                if (!Empty(oEDM))
                {
                    // Unsubscribes the viewer-model callback from the outgoing connection before
                    // subscribing it on the incoming one.
                    oEDM.UnSubscribeViewerModelStatus(new ViewerModelFileGenerationCallback(IfcViewerModelFileUpdated));
                }
                oEDM = value;
                if (!Empty(oEDM))
                {
                    oEDM.SubscribeViewerModelStatus(new ViewerModelFileGenerationCallback(IfcViewerModelFileUpdated));
                }
                // Old and new both set gives ReConnected. Only a new connection that has a
                // Configuration gives Connected. Every other case, including assigning null or a
                // first connection without a Configuration, gives DisConnected. Example: replacing
                // a live connection with null notifies DisConnected.
                if (!Empty(oOldEDM) && !Empty(oEDM))
                {
                    NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.ReConnected);
                }
                else if (!Empty(oEDM) && !Empty(oEDM.Configuration))
                {
                    NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.Connected);
                }
                else
                {
                    NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.DisConnected);
                }
            }
            get => oEDM;
        }

        public virtual __Array ArticleOwner
        {
            get
            {
                // Loads the owner names once, each entry being a one-element array holding the
                // name. A failed query returns null and leaves the cache empty, so the next access
                // tries again.
                if (aArticleOwners == null || aArticleOwners == null)
                {
                    SQLQuery oQuery = new SQLQuery(Connection, "SELECT * FROM article_room_owner", default);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return null;
                    }
                    aArticleOwners = new __Array(new __Usual[0]);
                    while ((bool)oQuery.EOF == false)
                    {
                        AAdd(aArticleOwners, new __Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")) }));
                        oQuery.Skip(1);
                    }
                    oQuery.Close();
                }
                return aArticleOwners;
            }
        }

        public virtual Manager ConsignationManager
        {
            get => oConsignationManager;
            set => oConsignationManager = value;
        }

        public virtual __Array ArticlePriorities
        {
            get
            {
                if (aArticlePriorities == null || aArticlePriorities == null)
                {
                    // Rows are ordered by priority. Each entry holds a display text and the
                    // trimmed priority code; for example, priority 2 with description Normal gives
                    // the entries "2 - Normal" and "2".
                    SQLQuery oQuery = new SQLQuery(Connection, "SELECT * FROM article_room_priority ORDER BY priority", default);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return null;
                    }
                    aArticlePriorities = new __Array(new __Usual[0]);
                    while ((bool)oQuery.EOF == false)
                    {
                        AAdd(aArticlePriorities, new __Array(new __Usual[] { Trim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("priority"))) + " - " + global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description")), Trim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("priority"))) }));
                        oQuery.Skip(1);
                    }
                    oQuery.Close();
                }
                return aArticlePriorities;
            }
        }

        public virtual __Array ArticleResponsibility
        {
            get
            {
                // Same caching pattern as ArticlePriorities: each entry holds the text
                // "responsibility - name" for display and the responsibility code, which is not
                // trimmed here.
                if (aArticelResponsibility == null || aArticelResponsibility == null)
                {
    
                    SQLQuery oQuery = new SQLQuery(Connection, "SELECT * FROM article_responsibility ORDER BY responsibility", default);
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return null;
                    }
                    aArticelResponsibility = new __Array(new __Usual[0]);
                    while ((bool)oQuery.EOF == false)
                    {
                        AAdd(aArticelResponsibility, new __Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility")) + " - " + global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility")) }));
                        oQuery.Skip(1);
                    }
                    oQuery.Close();
                }
                return aArticelResponsibility;
            }
        }

        public virtual WindowCache ArticleTypeWindowCache => (WindowCache)oAppData.ArticleTypeWindowCache;

        public virtual WindowCache ArticleWindowCache => (WindowCache)oAppData.ArticleWindowCache;

        public virtual Torvoza.Galtenix.Library.cSQLConnection Connection => oAppData.Connection;

        public virtual int DiagramCount
        {
            get => nDiagramCount;
            set
            {
                // Stores and notifies only on a real change, so assigning the same count raises no
                // event.
                if (nDiagramCount != value)
                {
                    nDiagramCount = value;
                    OnPropertyChanged("DiagramCount");
                }
            }
        }

        public virtual Bitmap Bitmap => oBitmap;

        public virtual object ChangeListManager
        {
            get => oChangeListManager;
            set => oChangeListManager = value;
        }

        /// <summary>
        /// The Npgsql connection underneath AppData's connection wrapper, for code that needs the
        /// provider object directly.
        /// </summary>
        public virtual global::Npgsql.NpgsqlConnection RawConnection => oAppData.Connection.Connection;

        /// <summary>
        /// Callback that the EDM setter subscribes. For DirectConfig connections, a Failed status
        /// reports DisConnected; any other status reports Connected when a Configuration exists and
        /// then ViewerModelChanged, so subscribers can get two calls in that order. Other
        /// connection types only report ViewerModelChanged.
        /// </summary>
        private void IfcViewerModelFileUpdated(ViewerModelFileGenerationStatus nType)
        {
            if (oEDM.ConnectionType == Torvoza.Galtenix.Library.EDMConnectionType.DirectConfig)
            {
                if (nType == ViewerModelFileGenerationStatus.Failed)
                {
                    NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.DisConnected);
                }
                else
                {
                    if (!Empty(oEDM.Configuration))
                    {
                        NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.Connected);
                    }
                    NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.ViewerModelChanged);
                }
            }
            else
            {
                NotifyIfcConnectionStatusChanged(IfcConnectionStatusChangedType.ViewerModelChanged);
            }
        }

        public virtual Manager ExistingArticleManager
        {
            get => oExistingArticleManager;
            set => oExistingArticleManager = value;
        }

        public virtual FileServiceManager FileServiceManager
        {
            get => oFileServiceManager;
            set => oFileServiceManager = value;
        }

        public virtual WindowCache FunctionProgramWindowCache => (WindowCache)oAppData.FunctionProgramWindowCache;

        public virtual WindowCache ReportWindowCache => (WindowCache)oAppData.ReportWindowCache;

        /// <summary>
        /// Builds the supplier list ordered by name and returns null when the query fails, so
        /// callers can tell a failure from an empty result.
        /// </summary>
        private ArrayList BuildSuppliers(string cFilter)
        {
            ArrayList suppliers = new ArrayList();
            String cQuery;
            SQLQuery oQuery;
            Supplier oSupplier;
            DbFilter oFilter;

            cQuery = "SELECT * FROM supplier ";
            oFilter = new DbFilter();
            if (!Empty(cFilter))
            {
                // Wraps the filter in asterisks for a contains-style match on name; the WHERE text
                // and the parameter array both come from oFilter and are passed to the query
                // together.
                oFilter.AddStringFilterMultiple(new __Array(new __Usual[] { "name" }), ("*" + cFilter + "*"));
                cQuery += oFilter.GetWhereClause();
            }
            oQuery = new SQLQuery(Connection, cQuery + " ORDER BY name", (__Array)oFilter.GetParams(), false);
            if ((bool)(!oQuery.Success))
            {
                oQuery.Close();
                return null;
            }
            while ((bool)oQuery.EOF == false)
            {
                // Each Supplier is built from the query's current row.
                oSupplier = new Supplier(new Vulcan.__Usual(this), __Usual._NIL, new Vulcan.__Usual(oQuery));
                suppliers.Add(oSupplier);
                oQuery.Skip(1);
            }
            oQuery.Close();
            return suppliers;
        }

        public Project(User oUser, string cConstructor, string cNumber, string cName, AppData oAppData)
        {
            this.oAppData = oAppData;
            this.oUser = oUser;
            this.cConstructor = cConstructor;
            this.cNumber = cNumber;
            this.cName = cName;
            this.oBitmap = new ShellMenuBitmap();
            // Example: server srv, database main and number 1001 give the subkey
            // Projects\srv\main\1001.
            this.cProjectRegistryKey = "Projects\\" + this.oAppData.ServerName + "\\" + this.oAppData.DatabaseName + "\\" + this.cNumber;
        }

        public virtual ProjectImageLarge LogoBig
        {
            get
            {
                // The flag ensures that the image object is constructed at most once per project.
                if (Empty(oLogoBig) && !lLogoBigFetched)
                {
                    oLogoBig = new ProjectImageLarge(this, cNumber);
                    lLogoBigFetched = true;
                }
                return oLogoBig;
            }
        }

        public virtual string Name => cName;

        public virtual string Number => cNumber;

        public virtual Manager RoomManager
        {
            get => oRoomManager;
            set => oRoomManager = value;
        }

        public virtual WindowCache RoomSurfaceTreatmentWindowCache => (WindowCache)oAppData.RoomSurfaceTreatmentWindowCache;

        public virtual bool IsAllowSettingNS3420Path => IsShowNS3420ForArticle || IsShowNS3420ForTIDA;

        public virtual IMainWindowMethods MainWindow => (IMainWindowMethods)oShellWindow;

        public virtual AppWindow ShellWindow
        {
            get => oShellWindow;
            set
            {
                // The window is also handed to AppData, so both hold the same shell.
                oShellWindow = value;
                oAppData.ShellWindow = value;
            }
        }

        public virtual Manager TdbManager
        {
            get
            {
                // Created on the first access; assigning null through the setter makes the next
                // get build a fresh TdbManager.
                if (Empty(oTdbManager))
                {
                    oTdbManager = new TdbManager(this);
                }
                return oTdbManager;
            }
            set => oTdbManager = value;
        }

        public virtual WindowCache TenderWindowCache => (WindowCache)oAppData.TenderWindowCache;

        public virtual WindowCache TidaWindowCache => (WindowCache)oAppData.TidaWindowCache;

        /// <summary>
        /// Ignores args and returns the same cache as TidaWindowCache.
        /// </summary>
        public virtual WindowCache GetTidaWindowCache(params __Usual[] args)
        {
            return (WindowCache)oAppData.TidaWindowCache;
        }

        public virtual Item.IUser CurrentUser => oUser;

        public virtual User User
        {
            get => oUser;
            set => oUser = value;
        }

        public virtual string AreaUnit
        {
            get
            {
                string ret;
                // Passes m2 as the default argument for the area-unit preference.
                string s = (string)oAppData.GetPreferenceValue2("area-unit", "m2");
                ret = s;
                return ret;
            }
        }

        public virtual bool IsEnableRFPTemplates => (bool)oAppData.GetPreferenceValueAsLogic("enable-rds-templates");

        public virtual bool IsEnableRoomSurfaceTreatmentTemplates => (bool)oAppData.GetPreferenceValueAsLogic("enable-room-surface-treatment-templates");

        public virtual bool IsShowNKKN => (bool)oAppData.GetPreferenceValueAsLogic("article-show-nkkn");

        public virtual bool IsShowNS3420ForArticle => (bool)AppData.GetPreferenceValueAsLogic("enable-ns3420-article-page");

        public virtual bool IsShowNS3420ForTIDA => (bool)AppData.GetPreferenceValueAsLogic("enable-ns3420-tida-page");

        public virtual bool IsShowMaintenanceRoutinesForTida => (bool)AppData.GetPreferenceValueAsLogic("tida-show-maintenance-routines");

        public virtual string TdbClassificationTypeName => (string)AppData.GetPreferenceValue2("tdb-classification-code", "");

        /// <summary>
        /// Uses the default-priority preference when it is set and otherwise takes the value from
        /// the priority list sorted by priority. If that list is empty or could not be loaded, it
        /// shows an error box and returns "0". The result is AllTrim'd, so surrounding spaces from
        /// the preference are removed.
        /// </summary>
        public virtual string GetDefaultPriority()
        {
            string ret;

            string cPrio = "";
            cPrio = oAppData.GetPreferenceValue("default-priority");
            if (Empty(cPrio))
            {
                __Array aPriorities = ArticlePriorities;
                if (Empty(aPriorities) || aPriorities.Count == 0)
                {
                    global::Library.Functions.ErrorMsgBox("", "No Item priorities defined. Please insert at least one priority", null);
                    ret = "0";
                    return ret;
                }
                cPrio = (string)aPriorities[0, 1];
            }
            ret = AllTrim(cPrio);

            return ret;
        }
        public virtual string GetPreferenceValue(string key)
        {
            return oAppData.GetPreferenceValue(key);
        }
    }
}
