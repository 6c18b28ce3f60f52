/*
 * Holds the session state for one database connection: the visible projects, the current user,
 * preferences, currencies and a set of window caches that are built on first use. Each cache
 * getter returns its stored cache while its loaded flag is set. Otherwise, if the user's rights
 * allow it, the getter builds the cache through a cache manager on the shared connection, sorts
 * its children and sets the flag, all between the busy-indicator calls. Invalidating a cache only
 * clears its flag, so the next getter call rebuilds it. CurrentUser has to be assigned before any
 * rights-checked getter runs, because those getters dereference oUser.
 */
namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class AppData
    {
        /// <summary>
        /// Project objects ordered by id, replaced wholesale by LoadProjects; it stays null until
        /// the first load.
        /// </summary>
        protected Vulcan.__Array aProjects;
        protected string cServerName;
        protected string cDatabaseName;
        protected string cReportServerName;
        protected User oUser;
        protected Torvoza.Galtenix.Library.cSQLConnection oConnection;
        /// <summary>
        /// Preallocated with 400 elements in the constructor and read through Action with a 1-based
        /// index.
        /// </summary>
        protected Vulcan.__Array aActions;
        /// <summary>
        /// Each cache field pairs with a loaded flag below. A cache object is returned only while
        /// its flag is true, so a stale object can stay referenced after invalidation until it is
        /// rebuilt.
        /// </summary>
        protected WindowCache oArticleInstanceWindowCache;
        protected WindowCache oArticleTypeWindowCache;
        protected WindowCache oArticleWindowCache;
        protected WindowCache oRFPWindowCache;
        protected WindowCache oReportWindowCache;
        protected WindowCache oTenderWindowCache;
        protected WindowCache oRSTWindowCache;
        protected WindowCache OFPWindowCache;
        protected WindowCache oTidaWindowCache;
        protected bool lArticleInstanceWindowCacheLoaded;
        protected bool lArticleTypeWindowCacheLoaded;
        protected bool lArticleWindowCacheLoaded;
        protected bool lRFPWindowCacheLoaded;
        protected bool lReportWindowCacheLoaded;
        protected bool lTenderWindowCacheLoaded;
        protected bool lRSTWindowCacheLoaded;
        protected bool lFPWindowCacheLoaded;
        protected bool lTidaWindowCacheLoaded;
        /// <summary>
        /// Rows of two columns: the key in column 0 and the value in column 1, searched linearly by
        /// GetPreferenceValue.
        /// </summary>
        protected Vulcan.__Array aPreferences;
        protected Vulcan.__VOFloat nVatRate;
        /// <summary>
        /// Null or empty means not loaded yet. Currencies fills it on demand, and Reload sets it
        /// back to null.
        /// </summary>
        protected Vulcan.__Array aCurrencies;
        protected Vulcan.__Array aLifetimeCostTypes;
        public string cDBLang;
        private Vulcan.VO.AppWindow oShellWindow;

        /// <summary>
        /// Fields get empty defaults before the parameters are copied in. aPreferences starts as an
        /// empty array, so preference lookups made before preferences are read return "". oUser is
        /// not set here.
        /// </summary>
        public AppData(Torvoza.Galtenix.Library.cSQLConnection oConnection, string cServerName, string cDatabaseName)
        {
            this.cServerName = "";
            this.cDatabaseName = "";
            this.cReportServerName = "";
            // Preallocating 400 elements means Action accepts indexes 1 to 400; any other index
            // falls outside the array.
            this.aActions = Vulcan.__Array.__ArrayNew(400);
            this.aPreferences = new Vulcan.__Array(new Vulcan.__Usual[0]);
            this.cDBLang = "";
            this.cServerName = cServerName;
            this.cDatabaseName = cDatabaseName;
            this.oConnection = oConnection;
        }

        /// <summary>
        /// Clears the three article-related flags together, so the article, article type and
        /// article instance caches all rebuild on their next access.
        /// </summary>
        public virtual void InvalidateArticleWindowCache()
        {
            this.lArticleWindowCacheLoaded = false;
            this.lArticleTypeWindowCacheLoaded = false;
            this.lArticleInstanceWindowCacheLoaded = false;
        }

        /// <summary>
        /// Returns false and changes nothing when the connection is not connected. LoadProjects
        /// runs first and can throw, and in that case none of the later invalidation or preference
        /// steps run.
        /// </summary>
        public virtual bool Reload()
        {
            if (this.oConnection.Connected == false)
            {
                return false;
            }
            this.LoadProjects();
            this.InvalidateArticleWindowCache();
            this.InvalidateFunctionProgramWindowCache();
            this.InvalidateReportWindowCache();
            this.InvalidateRFPWindowCache();
            this.InvalidateRoomSurfaceTreatmentWindowCache();
            this.InvalidateTenderWindowCache();
            this.InvalidateTidaWindowCache();
            this.ReadPrefsFromDbAndRegistry();
            // Setting the field to null makes the Empty check in Currencies succeed, so the next
            // access queries the currency table again.
            this.aCurrencies = null;
            this.aLifetimeCostTypes = null;
            return true;
        }

        /// <summary>
        /// Write-only. The rights-checked cache getters read oUser's rights, so they need a user
        /// assigned here first.
        /// </summary>
        public virtual User CurrentUser
        {
            set
            {
                oUser = value;
            }
        }

        /// <summary>
        /// Converts the caller's 1-based index to the array's 0-based one. For example, Action(1)
        /// reads element 0.
        /// </summary>
        public virtual Action Action(int nIndex)
        {
            Action u;
            u = (Action)Vulcan.__Usual.ToObject(aActions.__GetElement(nIndex - 1));
            return u;
        }

        public virtual WindowCache ArticleInstanceWindowCache
        {
            get
            {
                if (lArticleInstanceWindowCacheLoaded)
                {
                    return oArticleInstanceWindowCache;
                }
                // Access is granted when EquipmentRights or TenderRights is below 4, or when
                // AdmRights is exactly 1. For example, EquipmentRights 5 with TenderRights 3
                // passes. A denied user gets null and the flag stays false, so every later access
                // checks the rights again.
                if ((oUser.EquipmentRights < 4) || (oUser.TenderRights < 4) || oUser.AdmRights == 1)
                {
                    this.SetBusyIndicator();
                    ArticleInstanceCacheManager oCacheManager;
                    // The manager is given a localized label looked up by language key.
                    oCacheManager = new ArticleInstanceCacheManager(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_OCCURRENCE"));
                    oArticleInstanceWindowCache = oCacheManager.Build(this.oConnection);
                    oArticleInstanceWindowCache.SortChildren();
                    lArticleInstanceWindowCacheLoaded = true;
                    this.EndBusyIndicator();
                    return oArticleInstanceWindowCache;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Fetches only the rows that the database function can_see_this_project accepts, ordered
        /// by id. A failed query throws an ApplicationException that carries the query error as its
        /// inner exception, leaving the current aProjects untouched.
        /// </summary>
        public virtual void LoadProjects()
        {
            SQLQuery oQuery;
            oQuery = new SQLQuery(this.oConnection, "SELECT id, constructor, name FROM project WHERE can_see_this_project(id) IS TRUE ORDER BY id", (Vulcan.__Array)null);
            if (!oQuery.Success)
            {
                throw new System.ApplicationException("Unable to fetch projects", (System.Exception)oQuery.Error);
            }
            // A fresh array is created before the loop, so reloading replaces the list instead of
            // appending duplicates.
            aProjects = new Vulcan.__Array(new Vulcan.__Usual[0]);
            while (!oQuery.EOF)
            {
                // Each row's constructor, id and name go through FromDBToString. The user and this
                // AppData are also passed, so each project can reach the shared state.
                VulcanRTFuncs.Functions.AAdd(aProjects, new Vulcan.__Usual(new Project(this.oUser, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("constructor")), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("id")), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), this)));
                oQuery.Skip(1);
            }
            oQuery.Close();
        }

        /// <summary>
        /// Empty treats both null and a zero-length array as not loaded. If the query fails or
        /// returns no rows, the array stays empty and the query runs again on the next access. The
        /// query is closed on success and on failure.
        /// </summary>
        public virtual Vulcan.__Array Currencies
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(this.aCurrencies))
                {
                    this.aCurrencies = new Vulcan.__Array(new Vulcan.__Usual[0]);
                    SQLQuery oQuery;
                    oQuery = new SQLQuery(this.oConnection, "SELECT name FROM currency", new Vulcan.__Array(new Vulcan.__Usual[0]));
                    if (oQuery.Success)
                    {
                        while (!oQuery.EOF)
                        {
                            VulcanRTFuncs.Functions.AAdd(this.aCurrencies, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")));
                            oQuery.Skip(1);
                        }
                    }
                    oQuery.Close();
                }
                return this.aCurrencies;
            }
        }

        /// <summary>
        /// Write-only; it stores the window reference and performs no other action.
        /// </summary>
        public virtual Vulcan.VO.AppWindow ShellWindow
        {
            set
            {
                oShellWindow = value;
            }
        }

        public virtual WindowCache TidaWindowCache
        {
            get
            {
                if (lTidaWindowCacheLoaded)
                {
                    return oTidaWindowCache;
                }
                // The Tida cache needs TdbRights below 4 or AdmRights equal to 1; otherwise the
                // getter returns null without caching anything.
                if ((oUser.TdbRights < 4) || oUser.AdmRights == 1)
                {
                    this.SetBusyIndicator();
                    TidaCacheManager oCacheManager;
                    oCacheManager = new TidaCacheManager();
                    oTidaWindowCache = oCacheManager.Build(this.oConnection);
                    oTidaWindowCache.SortChildren();
                    lTidaWindowCacheLoaded = true;
                    this.EndBusyIndicator();
                    return oTidaWindowCache;
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual WindowCache ArticleTypeWindowCache
        {
            get
            {
                if (lArticleTypeWindowCacheLoaded)
                {
                    return oArticleTypeWindowCache;
                }
                // Uses the same rights rule as the article instance cache. Unlike that cache, its
                // manager is given the current user.
                if ((oUser.EquipmentRights < 4) || (oUser.TenderRights < 4) || oUser.AdmRights == 1)
                {
                    this.SetBusyIndicator();
                    ArticleTypeCacheManager oCacheManager;
                    oCacheManager = new ArticleTypeCacheManager(oUser);
                    oArticleTypeWindowCache = oCacheManager.Build(this.oConnection);
                    oArticleTypeWindowCache.SortChildren();
                    lArticleTypeWindowCacheLoaded = true;
                    this.EndBusyIndicator();
                    return oArticleTypeWindowCache;
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual bool HasLimitedAccessToTenderGroups(Project oProject)
        {
            SQLQuery oQuery;
            // This counts rows for the signed-in user on the project's own connection, not the
            // AppData connection. A failed query is treated as limited access and returns
            // true.
            oQuery = new SQLQuery(oProject.Connection, "SELECT count(*) AS count FROM tendergroup_user_map WHERE username = ?", new Vulcan.__Array(new Vulcan.__Usual[] { oUser.UserName }), false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return true;
            }
            int nCount;
            nCount = oQuery.FieldGetIntByName("count");
            oQuery.Close();
            // A count of 0 gives false, and a count of 3 gives true.
            return nCount > 0;
        }

        public virtual WindowCache ArticleWindowCache
        {
            get
            {
                if (lArticleWindowCacheLoaded)
                {
                    return oArticleWindowCache;
                }
                // Uses the same rights rule as the other two article caches, so the three become
                // available or unavailable together for a given user.
                if ((oUser.EquipmentRights < 4) || (oUser.TenderRights < 4) || oUser.AdmRights == 1)
                {
                    this.SetBusyIndicator();
                    ArticleCacheManager oCacheManager;
                    oCacheManager = new ArticleCacheManager();
                    oArticleWindowCache = oCacheManager.Build(this.oConnection);
                    oArticleWindowCache.SortChildren();
                    lArticleWindowCacheLoaded = true;
                    this.EndBusyIndicator();
                    return oArticleWindowCache;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The setter replaces the reference without closing the previous connection. The cache
        /// getters, LoadProjects, Currencies and Reload all use whichever connection is current.
        /// </summary>
        public virtual Torvoza.Galtenix.Library.cSQLConnection Connection
        {
            get
            {
                return oConnection;
            }
            set
            {
                oConnection = value;
            }
        }

        /// <summary>
        /// Deletes the temporary directory first, then closes the connection, then writes the
        /// registry preferences. The args are not used.
        /// </summary>
        public virtual void Close(params Vulcan.__Usual[] args)
        {
            Torvoza.Galtenix.Utils.ForceDeleteDirectory(Torvoza.Galtenix.Utils.GetdRofusTempPath());
            oConnection.Close();
            this.WriteRegistryPrefs();
        }

        /// <summary>
        /// Returns the stored rate as is; this class does no rounding or conversion.
        /// </summary>
        public virtual Vulcan.__VOFloat VatRate
        {
            get
            {
                return nVatRate;
            }
        }

        public virtual string DatabaseName
        {
            get
            {
                return cDatabaseName;
            }
        }

        /// <summary>
        /// Returns "" when no default-currency row exists, because GetPreferenceValue returns ""
        /// for a missing key.
        /// </summary>
        public virtual string DefaultCurrency
        {
            get
            {
                return this.GetPreferenceValue("default-currency");
            }
        }

        public virtual WindowCache FunctionProgramWindowCache
        {
            get
            {
                if (lFPWindowCacheLoaded)
                {
                    return OFPWindowCache;
                }
                // The function program cache needs RoomRights below 4 or AdmRights equal to 1.
                // Note that its field OFPWindowCache pairs with the flag lFPWindowCacheLoaded.
                if ((oUser.RoomRights < 4) || oUser.AdmRights == 1)
                {
                    this.SetBusyIndicator();
                    FunctionProgramCacheManager oCacheManager;
                    oCacheManager = new FunctionProgramCacheManager();
                    OFPWindowCache = oCacheManager.Build(this.oConnection);
                    OFPWindowCache.SortChildren();
                    lFPWindowCacheLoaded = true;
                    this.EndBusyIndicator();
                    return OFPWindowCache;
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual WindowCache ReportWindowCache
        {
            get
            {
                if (lReportWindowCacheLoaded)
                {
                    return oReportWindowCache;
                }
                // There is no rights check here, so the report cache is built for any user on
                // first access.
                this.SetBusyIndicator();
                ReportCacheManager oCacheManager;
                oCacheManager = new ReportCacheManager();
                oReportWindowCache = oCacheManager.Build(this.oConnection);
                oReportWindowCache.SortChildren();
                lReportWindowCacheLoaded = true;
                this.EndBusyIndicator();
                return oReportWindowCache;
            }
        }

        public virtual WindowCache RoomSurfaceTreatmentWindowCache
        {
            get
            {
                if (lRSTWindowCacheLoaded)
                {
                    return oRSTWindowCache;
                }
                // Needs RoomSurfaceTreatmentRights below 4 or AdmRights equal to 1.
                if (oUser.RoomSurfaceTreatmentRights < 4 || oUser.AdmRights == 1)
                {
                    this.SetBusyIndicator();
                    RoomSurfaceTreatmentCacheManager oCacheManager;
                    oCacheManager = new RoomSurfaceTreatmentCacheManager();
                    oRSTWindowCache = oCacheManager.Build(this.oConnection);
                    oRSTWindowCache.SortChildren();
                    lRSTWindowCacheLoaded = true;
                    this.EndBusyIndicator();
                    return oRSTWindowCache;
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual void InvalidateFunctionProgramWindowCache()
        {
            lFPWindowCacheLoaded = false;
        }

        /// <summary>
        /// Scans the rows in order and compares column 0 to the key with a case-sensitive string
        /// equality. nScan stays 0 when nothing matches, because the loop counts from 1, so 0 can
        /// mean "not found". With duplicate keys the first match wins. For example, with rows
        /// [["a","x"],["default-currency","EUR"]] the key default-currency matches at i=2, and the
        /// method reads element [1,1], which is "EUR".
        /// </summary>
        public virtual string GetPreferenceValue(string cKey)
        {
            string cRet;
            uint nScan;
            cRet = "";
            nScan = 0;
            uint nLen = VulcanRTFuncs.Functions.ALen(aPreferences);
            for (uint i = 1; i <= nLen; i++)
            {
                if (VulcanRTFuncs.Functions.AsString(aPreferences.__GetElement(new int[] { (int)i - 1, 0 })) == cKey)
                {
                    nScan = i;
                    break;
                }
            }
            if (nScan == 0)
            {
                return "";
            }
            cRet = VulcanRTFuncs.Functions.AsString(aPreferences.__GetElement(new int[] { (int)nScan - 1, 1 }));
            return cRet;
        }

        /// <summary>
        /// Returns cDefault both when the key is missing and when its stored value counts as Empty,
        /// so a value stored as "" cannot override the default.
        /// </summary>
        public virtual string GetPreferenceValue2(string cKey, string cDefault)
        {
            string cRet;
            cRet = "";
            cRet = this.GetPreferenceValue(cKey);
            if (VulcanRTFuncs.Functions.Empty(cRet))
            {
                return cDefault;
            }
            else
            {
                return cRet;
            }
        }

        public virtual string ServerName
        {
            get
            {
                return cServerName;
            }
        }

        /// <summary>
        /// The value is trimmed, then "1", "T" or "TRUE" in any letter case gives true. For
        /// example, " true " becomes "TRUE" and gives true, while "yes", "Y" or a missing key gives
        /// false.
        /// </summary>
        public virtual bool GetPreferenceValueAsLogic(string cKey)
        {
            string cValue;
            bool lRet;
            cValue = "";
            cValue = VulcanRTFuncs.Functions.AllTrim(this.GetPreferenceValue(cKey));
            if (cValue == "1" || VulcanRTFuncs.Functions.Upper(cValue) == "T" || VulcanRTFuncs.Functions.Upper(cValue) == "TRUE")
            {
                lRet = true;
            }
            else
            {
                lRet = false;
            }
            return lRet;
        }

        /// <summary>
        /// Reads through the project's connection using the database function get_preference, not
        /// from the cached aPreferences. A failed query and an empty result both give "", so the
        /// caller cannot tell a missing key from a failed query.
        /// </summary>
        public virtual string GetPreferenceValueFromDB(Project oProject, string cKey)
        {
            string cRet;
            SQLQuery oQuery;
            cRet = "";
            oQuery = new SQLQuery(oProject.Connection, "SELECT get_preference(?) AS value", new Vulcan.__Array(new Vulcan.__Usual[] { cKey }), false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                return "";
            }
            if (oQuery.EOF)
            {
                cRet = "";
            }
            else
            {
                cRet = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("value"));
            }
            oQuery.Close();
            return cRet;
        }

        public virtual string ReportServerName
        {
            get
            {
                return !cReportServerName.ToLower().StartsWith("http://") && !cReportServerName.ToLower().StartsWith("https://") ? "http://" + cReportServerName : cReportServerName;
            }
            set
            {
                // Stores the raw value; the scheme is added only when the getter reads it.
                cReportServerName = value;
            }
        }
    }
}
