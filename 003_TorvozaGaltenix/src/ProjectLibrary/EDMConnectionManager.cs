/*
 * Connects the application to an EXPRESS data store holding IFC2X3 models, either a local database
 * file or a remote TCP server, and manages its workspaces (repositories), models, segments and
 * cached 3D viewer files. A static factory builds each instance and either creates a fresh
 * EDMIConnection or reuses one, then points the primary query and admin objects at the system
 * repository. Connecting runs InitializeTCPConnection or InitializeLocalDatabase and then
 * SetModel, which checks the schema version and sets user rights and the read-only flag.
 * SetProjectConnection stores the result on the project and in the registry so that Reconnect can
 * replay it later. Viewer files are produced asynchronously through clsViewerWrapper callbacks,
 * and most calls read GetLastError afterwards and turn nonzero codes into exceptions.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using OctagaViewerInterface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Torvoza.Galtenix.ProjectLibrary
{
    using Language = Torvoza.Galtenix.Language.Language;

    /// <summary>
    /// Owns one EDMIConnection and three query objects whose repository and model selections are
    /// shared mutable state across all methods, so the order of selection and restore calls
    /// matters.
    /// </summary>
    public class EDMConnectionManager
    {
        /// <summary>
        /// One row of the GetSegments query result. GetAllModelSegments fills Name, SegmentId and
        /// ContainerId from columns 0, 1 and 2.
        /// </summary>
        public class EDMModelSegmentInfo
        {
            public string Name { get; set; }
            public long SegmentId { get; set; }
            public long ContainerId { get; set; }
        }

        /// <summary>
        /// SetModel accepts a model only when this value lies within the minimum and maximum
        /// versions that the model's version_info query reports.
        /// </summary>
        public const int REQUIRED_EXPRESS_SCHEMA_VERSION = 13;

        public const string DEFAULT_MODEL_NAME = "Model";

        public const string DEFAULT_WORKSPACE_NAME = "Workspace";

        /// <summary>
        /// Password used to create, close and delete the local database file.
        /// </summary>
        public const string LOCAL_DB_PASSWORD = "db1";

        public const string LOCAL_DB_USERNAME = "superuser";

        /// <summary>
        /// Schema given to every new model, to the admin object, to connection.Query and to the XML
        /// export configuration.
        /// </summary>
        private const string DEFAULTSCHEMA = "IFC2X3";

        /// <summary>
        /// Serves both as the query schema that holds version_info and as the base name of the
        /// local viewer cache file (with the .omx extension) and of the local conversion.
        /// </summary>
        private const string LOCAL_MODEL_FILENAME = "galtenix";

        /// <summary>
        /// Written as the EDM_LICENSE internal data string on the query object before a local
        /// database is opened, and on the admin object before one is created.
        /// </summary>
        private const string LICENSE = "YOUR_EDM_LICENSE_KEY";

        private readonly Project project;

        /// <summary>
        /// Folder holding the schema and query schema files that the local database loads.
        /// </summary>
        private readonly string workingdir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Set by each factory method and replaced by ResetAll. Its Query is synchronised with
        /// expressDataManager in SetInitialParameters.
        /// </summary>
        private EDMIConnection connection;

        /// <summary>
        /// Primary query object that runs system-level selects, creates models and opens the local
        /// database. Its settings are copied into the admin object and into connection.Query.
        /// </summary>
        private edmiNET.edmiCOM.RemoteQuery expressDataManager = new edmiNET.edmiCOM.RemoteQuery();

        /// <summary>
        /// Admin object used for repository, model and schema operations. It takes its session
        /// settings from expressDataManager via UseRemoteQuerySettings.
        /// </summary>
        private edmiNET.edmiCOM.RemoteAdmin expressDataManagerAdmin = new edmiNET.edmiCOM.RemoteAdmin();

        /// <summary>
        /// Separate session used only for remote viewer generation. UpdateRemoteViewerModel
        /// recreates it on each call, so generation does not disturb the main query's selection.
        /// </summary>
        private edmiNET.edmiCOM.RemoteQuery expressDataManager3D = new edmiNET.edmiCOM.RemoteQuery();

        /// <summary>
        /// Created at the start of each UpdateViewerModel call and set back to null when a remote
        /// viewer download finishes.
        /// </summary>
        private Control controlForBackgroundWorker;

        /// <summary>
        /// Private so that instances come only from the factories, each of which assigns the
        /// connection before returning.
        /// </summary>
        private EDMConnectionManager(Project project)
        {
            this.project = project;
        }

        public EDMConnectionType ConnectionType
        {
            get { return connection.ConnectionType; }
        }

        /// <summary>
        /// Reads the connection type that SetProjectConnection last stored; zero or a missing value
        /// gives None, and Reconnect uses this to choose which connection to rebuild.
        /// </summary>
        public EDMConnectionType PreviousConnectionType
        {
            get
            {
                var type = EDMConnectionType.None;
                var typeInt = project.ReadRegistryProjectIntPreference("IfcLastConnectionType");
                if (typeInt > 0)
                {
                    type = (EDMConnectionType)typeInt;
                }

                return type;
            }
        }

        public EDMIConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// The new connection has type None and an empty query. The caller must still run
        /// InitializeTCPConnection or InitializeLocalDatabase before querying.
        /// </summary>
        public static EDMConnectionManager CreateWithNewConnection(Project project)
        {
            var manager = new EDMConnectionManager(project);

            manager.InitEDMIConnection();

            return manager;
        }

        /// <summary>
        /// Reuses the project's current connection when there is one, otherwise behaves like
        /// CreateWithNewConnection.
        /// </summary>
        public static EDMConnectionManager CreateWithExistingProjectConnection(Project project)
        {
            var manager = new EDMConnectionManager(project);

            if (project.EDM != null)
            {
                manager.connection = project.EDM;
                // The connection's settings must reach expressDataManager first, because
                // InitEdmManagers then copies expressDataManager's settings into the admin object.
                manager.expressDataManager.UseRemoteQuerySettings(manager.Connection.Query);
                manager.InitEdmManagers();
            }
            else
            {
                manager.InitEDMIConnection();
            }

            return manager;
        }

        /// <summary>
        /// Wraps a connection supplied by the caller and syncs both managers to it the same way
        /// CreateWithExistingProjectConnection does; a null connection throws EdmManagerException.
        /// </summary>
        public static EDMConnectionManager CreateWithExistingConnection(Project project, EDMIConnection connection)
        {
            if (connection == null)
            {
                throw new EdmManagerException(
                    "Can not create new manager for existing connection when this is null or not connected");
            }

            var manager = new EDMConnectionManager(project) { connection = connection };

            manager.expressDataManager.UseRemoteQuerySettings(manager.Connection.Query);
            manager.InitEdmManagers();

            return manager;
        }

        /// <summary>
        /// Logs in over TCP, records the connection type, selects the initial dummy model and then
        /// verifies the GALTENIX query schema. It returns false only when SetInitialParameters
        /// fails, and login or query errors throw.
        /// </summary>
        public bool InitializeTCPConnection(EDMConnectionParameters parameters)
        {
            expressDataManager.InitialiseForTCP(
                parameters.UserName, parameters.GroupName, parameters.Password, parameters.Port, parameters.HostName,
                "galteNix");
            // The password is kept on the connection because UpdateRemoteViewerModel opens a
            // second TCP session with it later.
            connection.RemotePassword = parameters.Password;
            expressDataManager.ServerObject.Password = parameters.Password;
            CheckForErrors(expressDataManager);

            // Model server parameters give ModelServer and any other parameter subtype gives
            // ModelStore. This must be set before SetInitialParameters, because SetModel chooses
            // user rights by connection type.
            if (parameters is EDMModelServerConnectionParameters)
            {
                connection.ConnectionType = EDMConnectionType.ModelServer;
            }
            else
            {
                connection.ConnectionType = EDMConnectionType.ModelStore;
            }

            if (!SetInitialParameters())
            {
                return false;
            }

            // The GALTENIX query schema for IFC2X3 must already be on the server. An empty result
            // means it was never loaded, and the connection attempt fails.
            var dbContents = expressDataManager.SelectInstances(
                "EDM_QUERY_SCHEMA", string.Empty, "(NAME='GALTENIX') AND (QUERY_SCHEMA_FOR.NAME='IFC2X3')", 0, 0);
            CheckForErrors(expressDataManager);

            if (dbContents.NumberOfRows == 0)
            {
                throw new EdmManagerException(Language.GetLang("LANG_EXPRESS_SCHEMA_NOT_LOADED"));
            }

            return true;
        }

        /// <summary>
        /// Closes the local database when one is open, replaces the query and admin objects and
        /// builds a new connection of type None. project.EDM keeps pointing at the old connection
        /// until SetProjectConnection runs again, and expressDataManager3D is left unchanged.
        /// </summary>
        public void ResetAll()
        {
            CloseConnection();

            expressDataManager = new edmiNET.edmiCOM.RemoteQuery();
            expressDataManagerAdmin = new edmiNET.edmiCOM.RemoteAdmin();

            InitEDMIConnection();
        }

        /// <summary>
        /// The public entry point always loads the query schema files. The overload that can skip
        /// them is private.
        /// </summary>
        public bool InitializeLocalDatabase(EDMLocalModelConnectionParameters localParmeters)
        {
            return InitializeLocalDatabase(localParmeters, true);
        }

        /// <summary>
        /// Attaches the configuration before persisting, so that its name is written to the
        /// registry.
        /// </summary>
        public void SetProjectConnection(IfcConfiguration config)
        {
            connection.Configuration = config;
            SetProjectConnection(connection);
        }

        /// <summary>
        /// Stores the connection on the project and writes the two registry values that Reconnect
        /// reads. When the configuration is null, the previously stored configuration name stays as
        /// it was.
        /// </summary>
        public void SetProjectConnection(EDMIConnection edmiConnection)
        {
            project.EDM = edmiConnection;
            project.WriteRegistryProjectIntPreference("IfcLastConnectionType", (int)edmiConnection.ConnectionType);

            if (edmiConnection.Configuration != null)
            {
                project.WriteRegistryProjectPreference("IfcLastUsedConfiguration", edmiConnection.Configuration.Name);
            }
        }

        /// <summary>
        /// Selects a workspace and model on connection.Query, checks the model's schema version
        /// range and derives the user's rights and the read-only flag. Returns false for blank
        /// input; every other failure throws.
        /// </summary>
        public bool SetModel(string workspace, string model)
        {
            // Null, empty or whitespace-only names return false without changing the current
            // selection.
            if (string.IsNullOrEmpty(workspace) || string.IsNullOrWhiteSpace(workspace) || string.IsNullOrWhiteSpace(model) || string.IsNullOrEmpty(model))
            {
                return false;
            }

            // The current selection is saved so that both parts can be restored if either setter
            // reports an error.
            string oldWorkspace = connection.Query.Repository;
            string oldModel = connection.Query.Model;

            connection.Query.Repository = workspace;
            // The setter reports failure only through GetLastError, so the check must follow the
            // assignment directly, before another call overwrites the error.
            if (connection.Query.GetLastError != 0)
            {
                string error = connection.Query.GetLastErrorText;
                connection.Query.Repository = oldWorkspace;
                connection.Query.Model = oldModel;

                throw new Torvoza.Galtenix.Library.EdmException(
                    connection.Query, string.Format(Language.GetLang("LANG_FAILED_TO_SET_WORKSPACE"), workspace, error));
            }

            connection.Query.Model = model;
            if (connection.Query.GetLastError != 0)
            {
                string error = connection.Query.GetLastErrorText;
                connection.Query.Repository = oldWorkspace;
                connection.Query.Model = oldModel;

                throw new Torvoza.Galtenix.Library.EdmException(
                    connection.Query, string.Format(Language.GetLang("LANG_FAILED_TO_SET_MODEL"), model, error));
            }

            edmiNET.edmiCOM.QueryResult version;
            try
            {
                // version_info lives in the query schema named by LOCAL_MODEL_FILENAME. If it
                // fails, the manager disconnects before rethrowing, so no half-selected model
                // stays active.
                version = ExecuteQuery(LOCAL_MODEL_FILENAME, "version_info", null);
            }
            catch (EdmException e)
            {
                Disconnect();
                throw e;
            }
           
            // Column 0 holds the maximum and column 1 the minimum supported version. For example,
            // max 11 and min 9 leave 13 outside the range, so the call disconnects and throws with
            // 9, 11 and 13 in the message.
            var modelMaxVersion = (int)version.Cell(0, 0).Value.intVal;
            var modelMinVersion = (int)version.Cell(0, 1).Value.intVal;
            if (!(REQUIRED_EXPRESS_SCHEMA_VERSION).IsBetween(modelMinVersion, modelMaxVersion))
            {
                if (REQUIRED_EXPRESS_SCHEMA_VERSION <= modelMinVersion)
                {
                    project.User.IfcRights = UserRightsExtension.OWNER;
                }

                // Disconnect runs before the throw and clears the project connection and the
                // user's rights.
                Disconnect();
                throw new EdmManagerException(
                    string.Format(
                        Language.GetLang("LANG_SCHEMA_VERSION_NOT_SUPPORTED"), modelMinVersion, modelMaxVersion,
                        REQUIRED_EXPRESS_SCHEMA_VERSION));
            }

            // Set readonly-dependend project data
            switch (connection.ConnectionType)
            {
                // Local databases give the user full ownership.
                case EDMConnectionType.Local:
                    project.User.IfcRights = UserRightsExtension.OWNER;
                    break;

                case EDMConnectionType.ModelServer:
                    // The query is run again and the error code it leaves is compared with one
                    // specific value; that value makes the user a reader, and any other code makes
                    // them an owner.
                    ExecuteQuery(LOCAL_MODEL_FILENAME, "version_info", null);
                    if (connection.Query.GetLastError == 11049)
                    {
                        project.User.IfcRights = UserRightsExtension.READER;
                    }
                    else
                    {
                        project.User.IfcRights = UserRightsExtension.OWNER;
                    }

                    break;

                // For a model store, the rights come from the user's model store rights.
                case EDMConnectionType.ModelStore:
                    project.User.IfcRights = project.User.ModelStoreRights;
                    break;

                case EDMConnectionType.None:
                    project.User.IfcRights = UserRightsExtension.NONE;
                    break;
            }

            // Any rights value ordered above OWNER marks the connection read-only; OWNER and
            // values below it stay writable.
            connection.ReadOnly = project.User.IfcRights > UserRightsExtension.OWNER;

            return true;
        }

        /// <summary>
        /// Lists every repository except the built-in system ones. The exclusion compares names
        /// exactly, including case.
        /// </summary>
        public List<string> GetAllWorkSpaces()
        {
            var systemWorkspaces = new[]
                                   {
                                       "SystemRepository", "DictionaryRepository", "EDMvisualExpress", "ModelServer",
                                       "DataRepository"
                                   };
            int i;
            var result = new List<string>();

            var resultTable = expressDataManager.SelectInstances("EDM_REPOSITORY", "NAME", "", 0, 0);
            CheckForErrors(expressDataManager);

            // An empty result table gives an empty list.
            for (i = 0; i <= resultTable.NumberOfRows - 1; i++)
            {
                string tipe = resultTable.CellByName(i, "NAME").Value.stringVal;
                if (!systemWorkspaces.Contains(tipe))
                {
                    result.Add(tipe);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for a null or empty workspace name, otherwise the names of its models,
        /// which may be an empty list.
        /// </summary>
        public List<string> GetWorkSpaceModels(string worksspaceName)
        {
            if (string.IsNullOrEmpty(worksspaceName))
            {
                return null;
            }

            int i;
            var result = new List<string>();

            // Single quotes are doubled so the name stays one string literal in the condition; for
            // example, Bob's becomes Bob''s. The match is case-sensitive.
            var resultTable = expressDataManager.SelectInstances(
                "EDM_MODEL", "NAME", "xpxLike(Repository.Name,'" + worksspaceName.Replace("'", "''") + "',XPXCASE_SENSITIVE)", 0, 0);
            CheckForErrors(expressDataManager);

            for (i = 0; i <= resultTable.NumberOfRows - 1; i++)
            {
                result.Add(resultTable.CellByName(i, "Name").Value.stringVal);
            }

            return result;
        }

        /// <summary>
        /// Throws for a blank name or for a name already used by a workspace, compared
        /// case-insensitively; otherwise it creates the repository and returns true.
        /// </summary>
        public bool CreateWorkspace(string worksspaceName)
        {
            if (string.IsNullOrWhiteSpace(worksspaceName))
            {
                throw new EdmManagerException(Language.GetLang("LANG_WORKSPACE_NAME_MUST_HAVE_A_VALUE"));
            }

            // For example, with Site already present, a request for SITE finds Site and throws
            // with Site in the message.
            var existingWorkspace =
                GetAllWorkSpaces().FirstOrDefault(s => s.ToLower().Equals(worksspaceName.ToLower()));
            if (!string.IsNullOrEmpty(existingWorkspace))
            {
                throw new EdmManagerException(
                    string.Format(Language.GetLang("LANG_WORKSPACE_WITH_SAME_NAME_ALREADY_EXISTS"), existingWorkspace));
            }

            expressDataManagerAdmin.CreateRepository(worksspaceName);
            CheckForErrors(expressDataManagerAdmin);

            return true;
        }

        /// <summary>
        /// The existence check here is case-sensitive. A name that differs only in case from an
        /// existing workspace falls through to CreateWorkspace, which throws the duplicate error.
        /// </summary>
        public bool CreateWorkspaceIfNotExists(string worksspaceName)
        {
            return GetAllWorkSpaces().Contains(worksspaceName) || CreateWorkspace(worksspaceName);
        }

        /// <summary>
        /// Each model is deleted first through DeleteModel, which also removes its viewer cache
        /// folder, and then the repository itself is deleted. A null or empty name returns false.
        /// </summary>
        public bool DeleteWorkspace(string worksspaceName)
        {
            if (string.IsNullOrEmpty(worksspaceName))
            {
                return false;
            }

            var models = GetWorkSpaceModels(worksspaceName);
            models.ForEach(m => DeleteModel(worksspaceName, m));

            expressDataManagerAdmin.DeleteRepository(worksspaceName);
            CheckForErrors(expressDataManagerAdmin);

            return true;
        }

        /// <summary>
        /// Matches the model name exactly, including case.
        /// </summary>
        public bool ModelExists(string worksspaceName, string modelName)
        {
            var models = GetWorkSpaceModels(worksspaceName);
            return models.Contains(modelName);
        }

        /// <summary>
        /// Deletes every model whose name equals modelName ignoring case. It returns true when
        /// nothing matches, and DeleteModel either returns true or throws.
        /// </summary>
        public bool DeleteModelsWithSimilarNames(string workspaceName, string modelName)
        {
            var models = GetWorkSpaceModels(workspaceName);
            var hasDeleted = true;
            foreach (
                var m in
                    models.Where(s => s.ToLower().Equals(modelName.ToLower())))
            {
                hasDeleted &= DeleteModel(workspaceName, m);
            }

            return hasDeleted;
        }

        /// <summary>
        /// Creates the model with the default schema after a case-insensitive duplicate check. The
        /// primary query's repository and model are restored before the error check, so the
        /// selection comes back even when creation fails.
        /// </summary>
        public bool CreateModel(string workspaceName, string modelName)
        {
            var oldWorkspace = expressDataManager.Repository;
            var oldModel = expressDataManager.Model;

            var existingModel =
                GetWorkSpaceModels(workspaceName).FirstOrDefault(s => s.ToLower().Equals(modelName.ToLower()));
            if (!string.IsNullOrEmpty(existingModel))
            {
                throw new EdmManagerException(
                    string.Format(Language.GetLang("LANG_MODEL_WITH_SAME_NAME_ALREADY_EXISTS"), existingModel));
            }

            expressDataManager.CreateModel(workspaceName, modelName, DEFAULTSCHEMA);
            expressDataManager.Repository = oldWorkspace;
            expressDataManager.Model = oldModel;
            CheckForErrors(expressDataManager);

            return true;
        }

        /// <summary>
        /// Blank input returns false. Existence is checked with exact case, so a name that differs
        /// only in case reaches CreateModel and throws the duplicate error.
        /// </summary>
        public bool CreateModelIfNotExists(string worksspaceName, string modelName)
        {
            if (string.IsNullOrEmpty(worksspaceName) || string.IsNullOrEmpty(modelName))
            {
                return false;
            }

            if (!ModelExists(worksspaceName, modelName))
            {
                CreateModel(worksspaceName, modelName);
            }

            return true;
        }

        /// <summary>
        /// Removes the model's local viewer cache folder and then the model itself.
        /// </summary>
        public bool DeleteModel(string worksspaceName, string modelName)
        {
            if (string.IsNullOrEmpty(worksspaceName) || string.IsNullOrEmpty(modelName))
            {
                throw new ArgumentNullException(Language.GetLang("LANG_MUST_SPECIFY_BOTH_WORKSPACE_AND_MODEL_NAME"));
            }

            // The cached viewer folder for the model being deleted is removed. It is built from
            // the given workspace and model names.
            var path = System.IO.Path.Combine(
                new EDMLocalModelConnectionParameters(project).DbPath, "local", worksspaceName, modelName);

            // Only IOException is wrapped with a localized message; other exceptions from
            // Directory.Delete propagate unchanged, and the model is then not deleted.
            if (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, true);
                }
                catch (IOException exception)
                {
                    throw new EdmManagerException(
                        Language.GetLang("LANG_UNABLE_TO_DELETE_VIEWER_MODEL"), exception);
                }
            }

            // The primary query's target selection is saved and restored around the admin delete,
            // and the restore happens before the error check.
            var oldWorkspace = expressDataManager.TargetRepository;
            var oldModel = expressDataManager.TargetModel;

            expressDataManagerAdmin.DeleteModel(worksspaceName, modelName);
            expressDataManager.TargetRepository = oldWorkspace;
            expressDataManager.TargetModel = oldModel;
            CheckForErrors(expressDataManagerAdmin);

            return true;
        }

        /// <summary>
        /// Removes the model's contents but keeps the model. Blank names return false.
        /// </summary>
        public bool ClearModel(string worksspaceName, string modelName)
        {
            if (string.IsNullOrEmpty(worksspaceName) || string.IsNullOrEmpty(modelName))
            {
                return false;
            }

            expressDataManagerAdmin.DeleteModelContents(worksspaceName, modelName);
            CheckForErrors(expressDataManagerAdmin);

            return true;
        }

        /// <summary>
        ///     Executes a query on the current connection
        /// </summary>
        /// <param name="querySchema">The schema in which the query  exist</param>
        /// <param name="queryFunction">The name of the query</param>
        /// <param name="arguments">The arguments for the query</param>
        /// <param name="targetModel">The model which the query should be excecuted on. If none given we use current connection</param>
        /// <param name="writeMode">If the query will make any changes to the critical model </param>
        /// <returns>The result from the query</returns>
        public edmiNET.edmiCOM.QueryResult ExecuteQuery(
            string querySchema, string queryFunction, List<object> arguments, edmiNET.edmiCOM.RemoteQuery targetModel = null,
            bool writeMode = false)
        {
            // With no target given, the query runs against connection.Query. A temporary
            // EDMIConnection shares the user's exec info and the project's exception handler, so
            // the main connection's settings are not changed.
            targetModel = targetModel ?? connection.Query;

            var otherConnection = new EDMIConnection(connection.QueryExecInfo)
                                  {
                                      Query = targetModel,
                                      ExceptionHandler = project.EdmExceptionHandler
                                  };

            return otherConnection.ExecuteQuerySimple2(
                querySchema, queryFunction, arguments != null ? arguments.ToArray() : null, writeMode);
        }

        /// <summary>
        ///     Disconnects all connections and sets the project conncetion to not connected
        /// </summary>
        public void Disconnect()
        {
            CloseConnection();

            project.User.IfcRights = UserRightsExtension.NONE;
            project.EDM = null;
            connection.ConnectionType = EDMConnectionType.None;
        }

        /// <summary>
        /// Maps the segment file for upload and merges it into the given model through the
        /// IFCSegmentFunctions query schema.
        /// </summary>
        public void AddSegment(string filePath, string workspaceName, string modelName)
        {
            connection.Query.SetFileMapping(filePath, "GetArchiveFile", true);

            var parameters = new List<object>
                             {
                                 workspaceName,
                                 modelName,
                                 filePath
                             };

            try
            {
                ExecuteQuery("IFCSegmentFunctions", "MergeSegments", parameters);
            }
            catch (EdmException e)
            {
                // Two server messages, matched by their exact text, are translated into localized
                // errors. Any other EdmException is rethrown with its original stack.
                if (e.EdmErrorMessage == "Too many instances in model.")
                {
                    throw new EdmManagerException(Language.GetLang("LANG_SEGMENT_SIZE_EXCEEDS_MAX_MODEL_SIZE"), e);
                }

                if (e.EdmErrorMessage == "Model does not exist.")
                {
                    throw new EdmManagerException(Language.GetLang("LANG_UNABLE_TO_FIND_MODEL_TO_ADD_SEGMENT_TO"), e);
                }

                throw;
            }
        }

        /// <summary>
        /// Removes one segment, identified by segment and container id, from the current model.
        /// </summary>
        public void DeleteSegment(long segmentId, long containerId)
        {
            var deleteParams = new List<object>
                               {
                                   segmentId,
                                   containerId
                               };

            ExecuteQuery("IFCSegmentFunctions", "DeleteSegment", deleteParams);
        }

        /// <summary>
        /// Maps the target file for download and exports the segment to it. The two trailing
        /// arguments are passed as empty strings.
        /// </summary>
        public void DownloadSegment(int segmentId, int containerId, string filename)
        {
            var parameters = new List<object>
                             {
                                 segmentId,
                                 containerId,
                                 string.Empty,
                                 string.Empty
                             };

            connection.Query.SetFileMapping(filename, "GetArchiveFile", false);

            ExecuteQuery("IFCSegmentFunctions", "ExportSegment", parameters);
        }

        public IList<EDMModelSegmentInfo> GetAllModelSegments()
        {
            var result = new List<EDMModelSegmentInfo>();

            var parameters = new List<object>
                             {
                             };
            // The query is run with an empty argument list against the current model.
            var testSelect = ExecuteQuery("IFCSegmentFunctions", "GetSegments", parameters);

            // result table size is 1x1 when there is no segments (or empty params are not allowed)
            if (testSelect == null || testSelect.NumberOfRows == 1 && testSelect.NumberOfColumns == 1)
            {
                return result;
            }

            // Integer values from the cells are widened to long for the ids.
            for (var i = 0; i < testSelect.NumberOfRows; i++)
            {
                result.Add(
                    new EDMModelSegmentInfo
                    {
                        Name = testSelect.Cell(i, 0).Value.stringVal,
                        SegmentId = testSelect.Cell(i, 1).Value.intVal,
                        ContainerId = testSelect.Cell(i, 2).Value.intVal,
                    }
                    );
            }

            return result;
        }

        /// <summary>
        /// Saves the current model as IFC or ifcXML. With confirmReplaceAndSuccess set, the user is
        /// warned about multiple segments, asked before overwriting and told when the save
        /// succeeds. Cancelling the segment warning returns true without saving, while declining
        /// the overwrite returns false.
        /// </summary>
        public bool DownloadModelAsFile(string filePath, bool saveAsXML, bool confirmReplaceAndSuccess)
        {
            if (confirmReplaceAndSuccess && GetAllModelSegments().Count > 1 && System.Windows.MessageBox.Show(
                Language.GetLang("LANG_MULTIPLE_SEGMENTS_SAVE_WARNING"),
                Language.GetLang("LANG_WARNING"),
                MessageBoxButton.OKCancel,
                MessageBoxImage.Warning) == MessageBoxResult.Cancel)
            {
                return true;
            }

            if (File.Exists(filePath) & confirmReplaceAndSuccess)
            {
                if (System.Windows.MessageBox.Show(
                    Language.GetLang("LANG_OVERWRITE_FILE").Replace("%1", System.IO.Path.GetFileName(filePath)),
                    Language.GetLang("LANG_FILE_EXISTS"), MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return false;
                }
            }

            // The format is chosen once from saveAsXML and passed straight to SaveModelToFile.
            var format = saveAsXML ? edmiNET.edmiCOM.FileFormat.FormatIFCXML : edmiNET.edmiCOM.FileFormat.FormatIFC;

            var sourceRepository = connection.Query.Repository;
            var sourceModel = connection.Query.Model;

            // Both encodings are set on connection.Query and are not reset afterwards, so later
            // calls on that query keep them.
            if (saveAsXML)
            {
                connection.Query.TargetEncoding = "ISO-8859-1";
                connection.Query.SourceEncoding = "ISO-8859-1";
            }

            // The i-ifc2x3 configuration name refers to the XML configuration that
            // InitializeLocalDatabase defines.
            connection.Query.SaveModelToFile(sourceRepository, sourceModel, 0, format, filePath, string.Empty, "i-ifc2x3", 8388608);
            // A nonzero error throws with the model, workspace, path and server text, and the
            // success dialog is skipped.
            if (connection.Query.GetLastError != 0)
            {
                throw new EdmManagerException(Language.GetLang("LANG_DOWNLOADING_MODEL_FAILED").FormatWith(sourceModel, sourceRepository, filePath, connection.Query.GetLastErrorText));
            }            

            if (confirmReplaceAndSuccess)
            {
                System.Windows.MessageBox.Show(string.Format(Language.GetLang("LANG_IFC_MODEL_SAVED_TO"), filePath),
                    Language.GetLang("LANG_IFC_MODEL_SAVED"));
            }

            return true;
        }

        /// <summary>
        /// Checks if it's possible to reconnect to ANY database
        /// </summary>
        /// <returns>True if[ a new connection can be made</returns>
        public bool CanReconnect()
        {
            // A stored previous connection type is enough. Otherwise the model store parameters
            // decide whether a new connection is possible.
            if (PreviousConnectionType != EDMConnectionType.None)
            {
                return true;
            }

            return new EDMModelStoreConnectionParameters(project).CanReconnect;
        }

        /// <summary>
        /// Reconnects to the database that where present at last disconnect
        /// </summary>
        /// <returns>True if the reconnection was sucessfull false if not</returns>
        public bool Reconnect()
        {
            if (!CanReconnect())
            {
                return false;
            }

            // Stays null when no connection can be opened, which makes the final check return
            // false.
            var parameters = (EDMConnectionParameters)null;

            // look for local model type
            var type = PreviousConnectionType;
            // The registry configuration name applies to local and model server connections; the
            // model store branch replaces it with the application preference.
            var databaseSetup = project.ReadRegistryProjectPreference("IfcLastUsedConfiguration");

            if (type == EDMConnectionType.Local)
            {
                var localParameters = new EDMLocalModelConnectionParameters(project);
                // A failed local initialisation leaves parameters null. Exceptions from it
                // propagate to the caller.
                if (InitializeLocalDatabase(localParameters))
                {
                    parameters = localParameters;
                }
            }
            else
            {
                // look for model server model type
                if (type == EDMConnectionType.ModelServer)
                {
                    parameters = new EDMModelServerConnectionParameters(project);
                }
                else if (project.User.ModelStoreRights != UserRightsExtension.NONE)
                {
                    // look for model store type if current user has any rights
                    parameters = new EDMModelStoreConnectionParameters(project);

                    databaseSetup = project.AppData.GetPreferenceValue("edm_ms_default_configuration");

                    if (!parameters.IsValid || string.IsNullOrEmpty(parameters.SelectModel))
                    {
                        parameters = null;
                    }
                }

                // A false result from the TCP login drops the parameters. Login errors throw
                // instead.
                if (parameters != null && !InitializeTCPConnection(parameters))
                {
                    parameters = null;
                }
            }

            // SetModel also sets the user's rights for the selected model. A configuration is
            // looked up only when the model was selected.
            if (parameters != null &&
                SetModel(parameters.SelectWorkSpace, parameters.SelectModel))
            {
                var config = IfcConfiguration.GetConfiguration(project.Connection, databaseSetup);
                if (config == null)
                {
                    // When no configuration matches, the method returns false with the connection
                    // still open and not stored on the project.
                    return false;
                }

                SetProjectConnection(config);
                // The viewer model is refreshed without forced regeneration, so existing cached or
                // server files are reused.
                UpdateViewerModel(false);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces every character other than ASCII letters, digits, underscore and hyphen with an
        /// underscore, then prefixes "a" unless the result starts with a letter. For example, "3D
        /// model#1" gives "3D_model_1" and then "a3D_model_1"; an empty string gives "a".
        /// </summary>
        public string GetValidNameForEDM(string originalName)
        {
            var characterSet = "A-Za-z0-9_\\-";

            originalName = Regex.Replace(originalName, $"[^{characterSet}]", "_");

            if (!Regex.IsMatch(originalName, "^[A-Za-z]"))
            {
                originalName = "a" + originalName;
            }

            return originalName;
        }

        #region ViewerGeneration

        /// <summary>
        /// Chooses local or remote viewer generation from the connection type. With type None it
        /// does nothing after creating the control.
        /// </summary>
        public void UpdateViewerModel(bool forceRegeneration = false)
        {
            if (connection == null)
            {
                throw new EdmManagerException(Language.GetLang("LANG_CONNECTION_TO_EDM_DB_IS_NULL"));
            }

            controlForBackgroundWorker = new Control();

            if (connection.ConnectionType == EDMConnectionType.Local)
            {
                UpdateLocalViewerModel(forceRegeneration);
            }
            else if (connection.ConnectionType == EDMConnectionType.ModelServer || connection.ConnectionType == EDMConnectionType.ModelStore)
            {
                UpdateRemoteViewerModel(forceRegeneration);
            }
        }

        #endregion

        #region Local database functions

        /// <summary>
        /// Only a local database needs closing here; for remote connections this does nothing.
        /// </summary>
        private void CloseConnection()
        {
            if (connection.ConnectionType == EDMConnectionType.Local)
            {
                expressDataManager.CloseDatabase(LOCAL_DB_PASSWORD);
                CheckForErrors(expressDataManager);
            }
        }

        #region Viewer local generation

        /// <summary>
        /// Reuses the cached local viewer file, or deletes the cache folder and converts the model
        /// asynchronously. The connection may refuse to start, which
        /// connection.CanStartLocalFileGeneration decides. Either way,
        /// LocalViewerModelGeneratingFinished reports the outcome.
        /// </summary>
        private void UpdateLocalViewerModel(bool forceRegeneration)
        {
            var cachePath = GetLocal3DModelFilename();
            if (!Connection.CanStartLocalFileGeneration(cachePath, forceRegeneration))
            {
                return;
            }

            // For example, an unforced call with the cache file present needs no regeneration and
            // completes at once with success.
            var needsRegeneration = forceRegeneration || !File.Exists(cachePath);
            // The current viewer model is invalidated before either path, so it becomes valid
            // again only through the finishing method.
            connection.InvalidateViewerModel();

            if (!needsRegeneration)
            {
                LocalViewerModelGeneratingFinished(true);
            }
            else
            {
                // Viewer file generation in progress
                connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.GenerationFileInProcess);

                // Clear any old service files for current model
                var servicePath = GetLocal3DModelFilePath();
                if (Directory.Exists(servicePath))
                {
                    try
                    {
                        Directory.Delete(servicePath, true);
                    }
                    catch (IOException exception)
                    {
                        throw new EdmManagerException(
                            Language.GetLang("LANG_UNABLE_TO_REMOVE_OLD_LOCAL_VIEWER_MODEL")
                                .FormatWith(exception.Message), exception);
                    }
                }

                // Start generating
                var converter = new clsViewerWrapper()
                                {
                                    GenerateWireFrame = clsViewerWrapper.WireFrame.WithoutWireFrame
                                };

                converter.ConversionFinished += LocalViewerModelGeneratingFinished;
                // The conversion writes into the folder that was just cleared and runs for the
                // current repository and model instance. ConversionFinished calls the finishing
                // method on completion.
                converter.ConvertModelFromDatabaseAsync(
                    servicePath, LOCAL_MODEL_FILENAME, Convert.ToInt32(connection.Query.ModelInstanceId), connection.Query.Repository);
            }
        }

        #endregion

        /// <summary>
        /// Cache layout is DbPath\local\&lt;repository&gt;\&lt;model&gt;. DeleteModel removes the
        /// same folder, so deleting a model also clears its cache.
        /// </summary>
        private string GetLocal3DModelFilePath()
        {
            var localParameters = new EDMLocalModelConnectionParameters(project);
            return System.IO.Path.Combine(localParameters.DbPath, "local", connection.Query.Repository, connection.Query.Model);
        }

        private string GetLocal3DModelFilename()
        {
            // The cache file is the folder above plus LOCAL_MODEL_FILENAME with the .omx
            // extension.
            return System.IO.Path.Combine(GetLocal3DModelFilePath(), LOCAL_MODEL_FILENAME + ".omx");
        }

        /// <summary>
        /// Reads and clears any generation request that arrived while this one ran. If one did,
        /// generation restarts with that request's force flag and this result is ignored; otherwise
        /// the viewer model is marked valid or invalid.
        /// </summary>
        private void LocalViewerModelGeneratingFinished(bool success)
        {
            var generatingInfo = Connection.GetAndClearLocalFileGenerationInfo();

            if (generatingInfo.NeedsRegeneration)
            {
                UpdateLocalViewerModel(generatingInfo.NeedsForceRegeneration);
                return;
            }

            if (success)
            {
                connection.ValidViewerModel(generatingInfo.ViewerPath);
            }
            else
            {
                connection.InvalidateViewerModel();
            }
        }

        #endregion

        #region Server database functions

        /// <summary>
        /// Opens a second TCP session with the main connection's user, group, port, host and saved
        /// password, then selects the same repository and model. It therefore depends on
        /// InitializeTCPConnection having stored RemotePassword.
        /// </summary>
        private bool UpdateRemoteViewerModel(bool regenerate)
        {
            var conn = connection.Query;

            expressDataManager3D = new edmiNET.edmiCOM.RemoteQuery();

            expressDataManager3D.InitialiseForTCP(
                conn.UserName, conn.GroupName, connection.RemotePassword, conn.PortNumber,
                conn.ServerObject.Hostname, "ViewerGeneration");
            CheckForErrors(expressDataManager3D);
            expressDataManager3D.Repository = connection.Query.Repository;
            CheckForErrors(expressDataManager3D);
            expressDataManager3D.Model = connection.Query.Model;
            CheckForErrors(expressDataManager3D);

            // A new wrapper is created for each call, so the event handlers attached below are
            // attached once per wrapper.
            var remoteWorker = new clsViewerWrapper { CurModel = expressDataManager3D };

            // Generate
            if (regenerate)
            {
                GenerateViewerModelRemote(remoteWorker);
            }
            else
            {
                // Check if model exist on server
                connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.ServerCheck);

                // A result of 2 generates and then downloads, 1 downloads only, and 0 completes at
                // once. Any other value matches no case and leaves the status at ServerCheck.
                switch (remoteWorker.CheckconvertionExistsOnServer())
                {
                    case 2:
                        // Generate model
                        GenerateViewerModelRemote(remoteWorker);

                        break;
                    case 1:
                        // Download model
                        DownlaodViewerModelRemote(remoteWorker);
                        break;
                    
                    case 0:
                        DownlaodViewerModelRemoteFinished(remoteWorker);
                        break;

                }
            }

            // Returns true whenever it reaches the end; errors while opening the session throw
            // first.
            return true;
        }

        #region Viewer Remote generation

        /// <summary>
        /// Starts server-side generation, and GenerateViewerModelRemoteFinished chains into the
        /// download when it completes.
        /// </summary>
        private void GenerateViewerModelRemote(clsViewerWrapper remoteWorker)
        {
            connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.GenerationFileInProcess);

            //Generate bin file and download when done
            remoteWorker.GenerateWireFrame = clsViewerWrapper.WireFrame.WithoutWireFrame;
            remoteWorker.Generate3DModelFinished += GenerateViewerModelRemoteFinished;
            remoteWorker.Generate3DModelAsync(true);
        }

        private void GenerateViewerModelRemoteFinished(object para)
        {
            // The event argument is expected to be the same wrapper that raised it.
            clsViewerWrapper remoteWorker = (clsViewerWrapper)para;

            DownlaodViewerModelRemote(remoteWorker);
        }

        /// <summary>
        /// Starts the asynchronous download of the converted model. Completion goes to
        /// DownlaodViewerModelRemoteFinished.
        /// </summary>
        private void DownlaodViewerModelRemote(clsViewerWrapper remoteWorker)
        {
            connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.DownloadFile);

            remoteWorker.Download3DModelFinished += DownlaodViewerModelRemoteFinished;
            remoteWorker.Download3DModelAsync(
                remoteWorker.ConversionModelName);
        }

        /// <summary>
        /// Clears the control created in UpdateViewerModel and marks the viewer model valid using
        /// the wrapper's ConversionModelName.
        /// </summary>
        private void DownlaodViewerModelRemoteFinished(object para)
        {
            if (controlForBackgroundWorker != null)
            {
                controlForBackgroundWorker = null;
            }

            clsViewerWrapper remoteWorker = (clsViewerWrapper)para;
            connection.ValidViewerModel(remoteWorker.ConversionModelName);
        }

        #endregion

        #endregion

        #region EDM creation

        /// <summary>
        ///     Inits or creates local database and initiates/loads schemas if new
        /// </summary>
        /// <param name="localParmeters">The local database to init</param>
        /// <param name="loadQuerySchema">If query schemas should be attempted loaded</param>
        /// <returns>True if sucess</returns>
        private bool InitializeLocalDatabase(EDMLocalModelConnectionParameters localParmeters, bool loadQuerySchema)
        {
            // The database password and the user password are both taken from
            // localParmeters.Password.
            var dbpath = localParmeters.DbPath;
            var dbname = localParmeters.TargetWorkSpace;
            var dbpassord = localParmeters.Password;
            var userName = localParmeters.UserName;
            var groupName = localParmeters.GroupName;
            var password = localParmeters.Password;

            // The license string must be set before InitialiseForLocalDB opens the database.
            expressDataManager.SetInternalDataString("EDM_LICENSE", string.Empty, string.Empty, LICENSE);

            // Create db if it does not exist
            if (!File.Exists(string.Format("{0}\\{1}.EDM", dbpath, dbname)))
            {
                if (!Directory.Exists(dbpath))
                {
                    Directory.CreateDirectory(dbpath);
                }

                if (!CreateDatabase(dbpath, dbname))
                {
                    return false;
                }
            }

            // Init database
            if (!InitializeLocalConnection(dbpath, dbname, dbpassord, userName, groupName, password))
            {
                CloseConnection();
                return false;
            }

            // Init admin
            expressDataManagerAdmin.UseRemoteQuerySettings(expressDataManager);
            // The type must be Local before SetInitialParameters, because SetModel gives owner
            // rights based on it and CloseConnection needs it to close the file.
            connection.ConnectionType = EDMConnectionType.Local;

            // Load query schemas
            if (loadQuerySchema)
            {
                // Query schemas must load before SetInitialParameters, because the SetModel call
                // inside runs version_info from one of them.
                LoadQuerySchemaFiles(dbpath);
            }

            if (!SetInitialParameters())
            {
                return false;
            }

            // Defines the i-ifc2x3 ifcXML configuration that DownloadModelAsFile uses for XML
            // export.
            expressDataManagerAdmin.CreateXMLConfiguration(
                DEFAULTSCHEMA,
                "<ex:configuration xsi:schemaLocation=\"urn:iso.org:standard:10303:part(28):version(2):xmlschema:common  http://www.iai-tech.org/ifcXML/IFC2x3/FINAL/configuration.xsd\" ex:id=\"i-ifc2x3\"> "
                + "<ex:option ex:inheritance=\"true\" ex:exp-type=\"unspecified\" ex:exp-attribute=\"double-tag\" ex:flatten=\"false\" ex:sparse=\"true\" ex:tagless=\"false\" ex:naming-convention=\"preserve-case\"/> "
                + "<ex:type ex:select=\"NUMBER\" ex:map=\"xs:double\"/> " + "</ex:configuration>", string.Empty,
                string.Empty, string.Empty, string.Empty);
            CheckForErrors(expressDataManagerAdmin);

            // The target workspace is created unless a workspace with exactly that name already
            // exists.
            CreateWorkspaceIfNotExists(localParmeters.TargetWorkSpace);

            return true;
        }

        /// <summary>
        /// Opens the local database. One specific error code causes the whole dblocation folder,
        /// including any other files in it, to be deleted and the database to be recreated and
        /// opened again. Any other nonzero error throws.
        /// </summary>
        private bool InitializeLocalConnection(
            string dblocation, string dbname, string dbpassord, string userName, string groupName, string password)
        {
            expressDataManager.InitialiseForLocalDB(
                dblocation, dbname, dbpassord, string.Empty, userName, groupName, password);

            if (expressDataManager.GetLastError == 11133)
            {
                // Remove db if assimilation failed
                Directory.Delete(dblocation, true);
                Directory.CreateDirectory(dblocation);

                if (CreateDatabase(dblocation, dbname))
                {
                    expressDataManager.InitialiseForLocalDB(
                        dblocation, dbname, dbpassord, string.Empty, userName, groupName, password);
                }
                else
                {
                    throw new EdmManagerException(Language.GetLang("LANG_FAILED_TO_CREATE_DB"));
                }
            }
            else
            {
                CheckForErrors(expressDataManager);
            }

            return true;
        }

        /// <summary>
        /// Syncs both managers and connection.Query to the primary session and selects the
        /// DataRepository/Dummy model, creating it if needed. SetModel throws on failure, so its
        /// return value is not needed here.
        /// </summary>
        private bool SetInitialParameters()
        {
            InitEdmManagers();
            connection.Query.UseRemoteQuerySettings(expressDataManager);
            connection.Query.Schema = DEFAULTSCHEMA;

            if (!CreateModelIfNotExists("DataRepository", "Dummy"))
            {
                return false;
            }
            
            SetModel("DataRepository", "Dummy");

            return true;
        }

        /// <summary>
        /// The primary query selects the system model so that repository and model listings can
        /// query EDM_REPOSITORY and EDM_MODEL. The admin object then copies that session.
        /// </summary>
        private void InitEdmManagers()
        {
            expressDataManager.Repository = "SystemRepository";
            expressDataManager.Model = "ExpressDataManager";

            expressDataManagerAdmin.UseRemoteQuerySettings(expressDataManager);
            expressDataManagerAdmin.Schema = DEFAULTSCHEMA;
            CheckForErrors(expressDataManagerAdmin);
        }

        #endregion

        #region Local database helper functions

        /// <summary>
        /// Creates the database file, then loads the IFC2X3 EXPRESS schema and the model server
        /// schema from the application folder. Any exception during loading deletes the new
        /// database before it is rethrown.
        /// </summary>
        private bool CreateDatabase(string dblocation, string dbname)
        {
            expressDataManagerAdmin.SetInternalDataString("EDM_LICENSE", string.Empty, string.Empty, LICENSE);

            expressDataManagerAdmin.CreateDatabase(dblocation, dbname, LOCAL_DB_PASSWORD);
            CheckForErrors(expressDataManagerAdmin);

            try
            {
                // Load final iai schema files
                if (!LoadSchema(workingdir + "\\IFC2X3_Final.exp"))
                {
                    DeleteDatabase(dblocation, dbname);
                    return false;
                }

                if (!LoadSchema(workingdir + "\\ModelServerSchema.expx"))
                {
                    DeleteDatabase(dblocation, dbname);
                    return false;
                }
            }
            catch (Exception)
            {
                DeleteDatabase(dblocation, dbname);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Closes the database before deleting it. Both steps use the local database password and
        /// throw on any error.
        /// </summary>
        private void DeleteDatabase(string dblocation, string dbname)
        {
            expressDataManagerAdmin.CloseDatabase(LOCAL_DB_PASSWORD);
            CheckForErrors(expressDataManagerAdmin);

            expressDataManagerAdmin.DeleteDatabase(dblocation, dbname, LOCAL_DB_PASSWORD);
            CheckForErrors(expressDataManagerAdmin);
        }

        /// <summary>
        /// Returns true or throws with the schema path and the server's error text.
        /// </summary>
        private bool LoadSchema(string schema)
        {
            expressDataManagerAdmin.DefineExpressSchema(schema, string.Empty, false, true);
            if (expressDataManagerAdmin.GetLastError != 0)
            {
                throw new EdmManagerException(
                    Language.GetLang("LANG_FAILED_TO_LOAD_SCHEMA")
                        .FormatWith(schema, expressDataManagerAdmin.GetLastErrorText));
            }

            return true;
        }

        /// <summary>
        /// Loads the fixed list of query schema files from the application folder in order. The
        /// first missing or failing file throws and stops the rest.
        /// </summary>
        private void LoadQuerySchemaFiles(string dblocation)
        {
            var schemeLoadedInDir = new List<string>
                                    {
                                        "galtenix_properties.qex",
                                        "galteNix.qex",
                                        "Check_01_RFPBUILDING.qex",
                                        "IFCEditFunctions.qex",
                                        "equipment_check.qexx",
                                        "torvoza_edm.qex",
                                        "IFCSegmentFunctions.qexx",
                                        "Setup.qexx"
                                    };

            foreach (var scheme in schemeLoadedInDir)
            {
                var filePath = System.IO.Path.Combine(workingdir, scheme);

                LoadQuerySchema(filePath);
            }
        }

        /// <summary>
        ///     Loads a query schema (*.qex - Query Express Schema)
        ///     Not compatible with how schemas are loaded on the model store/server
        /// </summary>
        /// <param name="querySchema">The full file path to the *.qex file</param>
        private void LoadQuerySchema(string querySchema)
        {
            if (!File.Exists(querySchema))
            {
                throw new EdmManagerException(
                    Language.GetLang("LANG_SCHEMA_FILE_DOES_NOT_EXIST").FormatWith(querySchema));
            }

            // Compiler output goes to a temporary log file, which is read into the exception
            // message when errors or warnings occur. Warnings stop the load just as errors do.
            var log = Utils.TempFile("log");
            var result = expressDataManagerAdmin.DefineQuerySchema(querySchema, log, false, false);
            if (result > 0)
            {
                throw new EdmManagerException(
                    Language.GetLang("LANG_FAILED_TO_LOAD_QUERY_SCHEMA")
                        .FormatWith(querySchema, expressDataManagerAdmin.GetLastErrorText));
            }

            if (expressDataManagerAdmin.CompilerErrors > 0)
            {
                throw new EdmManagerException(
                    Language.GetLang("LANG_ERRORS_COMPILING_QUERY_SCHEMA")
                        .FormatWith(querySchema, File.ReadAllText(log)));
            }

            if (expressDataManagerAdmin.CompilerWarnings > 0)
            {
                throw new EdmManagerException(
                    Language.GetLang("LANG_WARNINGS_COMPILING_QUERY_SCHEMA")
                        .FormatWith(querySchema, File.ReadAllText(log)));
            }
        }

        #endregion

        #region EDM Init

        /// <summary>
        /// Builds the connection's execution info from the current user and project. Its fresh
        /// query object stays separate from expressDataManager until SetInitialParameters syncs
        /// them.
        /// </summary>
        private void InitEDMIConnection()
        {
            var qexecInfo = new EDMIQueryExecInfo
                            {
                                Username = project.User.UserName,
                                Groupname = project.Constructor,
                                FirstName = project.User.FirstName,
                                LastName = project.User.LastName,
                                Email = project.User.Email,
                                Role = "34-21 17: Planner",
                                Organization = "galteNix AS"
                            };

            connection = new EDMIConnection(qexecInfo)
                         {
                             Query = new edmiNET.edmiCOM.RemoteQuery(),
                             ConnectionType = EDMConnectionType.None,
                             ExceptionHandler = project.EdmExceptionHandler
                         };
        }

        #endregion

        /// <summary>
        /// Any nonzero last error becomes an EdmException, with the supplied explanation when it is
        /// not blank.
        /// </summary>
        private void CheckForErrors(edmiNET.edmiCOM.edmiCOMapi source, string expectedErrorExplanation = null)
        {
            if (source.GetLastError != 0)
            {
                throw string.IsNullOrWhiteSpace(expectedErrorExplanation)
                    ? new EdmException(source)
                    : new EdmException(source, expectedErrorExplanation);
            }
        }

        #region LocalQuerySchemaHelper

        /// <summary>
        /// Serialised record of when a query schema file was last loaded.
        /// </summary>
        public class LocalQuerySchemaInfo
        {
            public string FilePath { get; set; }

            public DateTime LastLoaded { get; set; }
        }

        /// <summary>
        /// Tracks when each query schema file was last loaded, persisted as XML in the given
        /// folder, so that only changed files need reloading.
        /// </summary>
        private class LocalQuerySchemaHelper
        {
            private bool updated;

            /// <summary>
            /// LoadLoadedInfo replaces this whole list when the XML file exists; otherwise it stays
            /// empty.
            /// </summary>
            private List<LocalQuerySchemaInfo> loadedInfo = new List<LocalQuerySchemaInfo>();

            public LocalQuerySchemaHelper(string directoryPath)
            {
                FileName = System.IO.Path.Combine(directoryPath, "lastLoadedLocalQuerySchemaInfo.xml");
                LoadLoadedInfo();
            }

            public string FileName { get; private set; }

            /// <summary>
            /// Determines if the defined file must be reloaded in the database
            /// </summary>
            /// <param name="filePath">The full file path</param>
            /// <returns>True if to be reloaded, false if it should not be touched</returns>
            public bool MustReload(string filePath)
            {
                var lastAccess = File.GetLastWriteTime(filePath);
                var info = loadedInfo.FirstOrDefault(f => f.FilePath == filePath);

                // Reloads when the file was never recorded or was written after its recorded load
                // time. For example, a file edited after its last recorded load must be reloaded.
                return info == null || info.LastLoaded < lastAccess ? true : false;
            }

            /// <summary>
            /// Adds or updates the entry for the path and marks the list as changed, so that
            /// SaveLoadedInfo writes it.
            /// </summary>
            public void SetLoadedNow(string filePath)
            {
                var info = loadedInfo.FirstOrDefault(f => f.FilePath == filePath);
                if (info == null)
                {
                    info = new LocalQuerySchemaInfo() { FilePath = filePath };
                    loadedInfo.Add(info);
                }

                info.LastLoaded = DateTime.Now;
                updated = true;
            }

            /// <summary>
            /// Writes only after SetLoadedNow has run and overwrites the whole file.
            /// </summary>
            public void SaveLoadedInfo()
            {
                if (updated)
                {
                    var serializer = new XmlSerializer(typeof(List<LocalQuerySchemaInfo>));

                    using (var writer = new StreamWriter(FileName))
                    {
                        serializer.Serialize(writer, loadedInfo);
                    }
                }
            }

            /// <summary>
            /// A missing file leaves the list empty, so MustReload returns true for every path.
            /// </summary>
            private void LoadLoadedInfo()
            {
                if (File.Exists(FileName))
                {
                    var serializer = new XmlSerializer(typeof(List<LocalQuerySchemaInfo>));

                    using (var reader = new StreamReader(FileName))
                    {
                        loadedInfo = (List<LocalQuerySchemaInfo>)serializer.Deserialize(reader);
                    }
                }
            }
        }

        #endregion
    }
}
