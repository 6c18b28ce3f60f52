using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// A connection to an EDM model database: the query object set on the chosen workspace and
    /// model, its kind, the IFC configuration used with it and the state of the model's 3D viewer
    /// file, which subscribers are told about.
    /// </summary>
    public class EDMIConnection
    {
        private readonly object generationLock = new object();
        private readonly List<ViewerModelFileGenerationCallback> viewerModelSubscribers = new List<ViewerModelFileGenerationCallback>();
        private LocalFileGenerationInfo generation;

        public EDMIConnection(EDMIQueryExecInfo queryExecInfo)
        {
            QueryExecInfo = queryExecInfo;
            ConnectionType = EDMConnectionType.None;
        }

        public EDMIQueryExecInfo QueryExecInfo { get; private set; }

        public edmiNET.edmiCOM.RemoteQuery Query { get; set; }

        public EDMConnectionType ConnectionType { get; set; }

        public IEdmExceptionHandler ExceptionHandler { get; set; }

        public IfcConfiguration Configuration { get; set; }

        /// <summary>
        /// Password of a TCP connection, kept for the second session the viewer file download
        /// opens.
        /// </summary>
        public string RemotePassword { get; set; }

        /// <summary>
        /// The user may only read the model; write queries are refused.
        /// </summary>
        public bool ReadOnly { get; set; }

        public ViewerModelFileGenerationStatus ViewerModelFileGenerationStatus { get; private set; }

        /// <summary>
        /// The current viewer file, null while there is none.
        /// </summary>
        public string ViewerModelPath { get; private set; }

        public void SubscribeViewerModelStatus(ViewerModelFileGenerationCallback callback)
        {
            lock (viewerModelSubscribers)
            {
                viewerModelSubscribers.Add(callback);
            }
        }

        /// <summary>
        /// Removes the callback; delegates are compared by target and method, so a new delegate of
        /// the same method removes the subscribed one.
        /// </summary>
        public void UnSubscribeViewerModelStatus(ViewerModelFileGenerationCallback callback)
        {
            lock (viewerModelSubscribers)
            {
                viewerModelSubscribers.Remove(callback);
            }
        }

        public void NotifyViewerModelStatus(ViewerModelFileGenerationStatus status)
        {
            ViewerModelFileGenerationStatus = status;
            ViewerModelFileGenerationCallback[] subscribers;
            lock (viewerModelSubscribers)
            {
                subscribers = viewerModelSubscribers.ToArray();
            }
            foreach (var subscriber in subscribers)
            {
                subscriber(status);
            }
        }

        /// <summary>
        /// The viewer file at path is current: reported as Successful.
        /// </summary>
        public void ValidViewerModel(string path)
        {
            ViewerModelPath = path;
            NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Successful);
        }

        /// <summary>
        /// There is no usable viewer file: reported as Failed.
        /// </summary>
        public void InvalidateViewerModel()
        {
            ViewerModelPath = null;
            NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Failed);
        }

        /// <summary>
        /// True when no local generation runs, and this one (writing cachePath) may start. While one
        /// runs the request is remembered (forced if any request was forced) and false returned.
        /// </summary>
        public bool CanStartLocalFileGeneration(string cachePath, bool forceRegeneration)
        {
            lock (generationLock)
            {
                if (generation != null)
                {
                    generation.NeedsRegeneration = true;
                    generation.NeedsForceRegeneration |= forceRegeneration;
                    return false;
                }
                generation = new LocalFileGenerationInfo { ViewerPath = cachePath };
                return true;
            }
        }

        /// <summary>
        /// Ends the running local generation and tells what it wrote and whether it was asked for
        /// again meanwhile.
        /// </summary>
        public LocalFileGenerationInfo GetAndClearLocalFileGenerationInfo()
        {
            lock (generationLock)
            {
                var info = generation ?? new LocalFileGenerationInfo();
                generation = null;
                return info;
            }
        }

        /// <summary>
        /// Runs a query function of a query schema on Query with the arguments (strings, whole
        /// numbers and reals); an EDM error is given to ExceptionHandler and thrown as EdmException.
        /// A write query on a read-only connection is refused.
        /// </summary>
        public edmiNET.edmiCOM.QueryResult ExecuteQuerySimple2(string querySchema, string queryFunction, object[] arguments, bool writeMode)
        {
            if (writeMode && ReadOnly)
            {
                throw new InvalidOperationException(Language.Language.GetLang("LANG_READ_ONLY"));
            }

            if (arguments != null)
            {
                for (var i = 0; i < arguments.Length; i++)
                {
                    var argument = arguments[i];
                    if (argument is int || argument is long || argument is short)
                    {
                        Query.SetQueryArgumentInteger(i + 1, Convert.ToInt64(argument), edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiINTEGER);
                    }
                    else if (argument is double || argument is float || argument is decimal)
                    {
                        Query.SetQueryArgumentReal(i + 1, Convert.ToDouble(argument), edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiREAL);
                    }
                    else
                    {
                        Query.SetQueryArgumentString(i + 1, argument == null ? string.Empty : argument.ToString(), edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING);
                    }
                }
            }

            var result = Query.ExecuteQuery(querySchema, queryFunction, string.Empty, 0, string.Empty, 0, 0);
            if (Query.GetLastError != 0)
            {
                var exception = new EdmException(Query);
                if (ExceptionHandler != null)
                {
                    ExceptionHandler.HandleEdmException(exception);
                }
                throw exception;
            }
            return result;
        }

        public class LocalFileGenerationInfo
        {
            public string ViewerPath { get; set; }

            /// <summary>
            /// The viewer file was asked for again while it was generated.
            /// </summary>
            public bool NeedsRegeneration { get; set; }

            public bool NeedsForceRegeneration { get; set; }
        }
            private readonly List<KeyValuePair<string, string>> sessionOptions = new List<KeyValuePair<string, string>>();
        private int lastError;

        /// <summary>
        /// Spaces and other geometry may be created in the model: only on a writable model server
        /// connection (a model store holds uploaded files).
        /// </summary>
        public bool CanModifyGeometryInModel
        {
            get { return ConnectionType == EDMConnectionType.ModelServer && !ReadOnly; }
        }

        /// <summary>
        /// Sets an option sent with the session queries that follow (until ClearSessionOptions);
        /// with replace an earlier value of the name is replaced, else an earlier one is kept.
        /// </summary>
        public void AddSessionOption(string name, string value, bool replace = true)
        {
            var index = sessionOptions.FindIndex(o => o.Key == name);
            if (index >= 0 && !replace)
            {
                return;
            }
            if (index >= 0)
            {
                sessionOptions.RemoveAt(index);
            }
            sessionOptions.Add(new KeyValuePair<string, string>(name, value));
        }

        public void ClearSessionOptions()
        {
            sessionOptions.Clear();
        }

        /// <summary>The session options as "name=value" pairs separated by ';'.</summary>
        public string SessionOptions
        {
            get { return string.Join(";", sessionOptions.Select(o => o.Key + "=" + o.Value)); }
        }

        /// <summary>True when the last query run through this connection (or on its Query) had no error.</summary>
        public bool Success()
        {
            return lastError == 0 && (Query == null || Query.GetLastError == 0);
        }

        /// <summary>
        /// Runs a query function with the arguments (strings, whole numbers and reals) and, with
        /// withSession, the session options as last argument. Errors are not thrown: Success() and
        /// DebugQueryResult tell them. A write query on a read-only connection is refused.
        /// </summary>
        public edmiNET.edmiCOM.QueryResult ExecuteQueryWithArguments(string querySchema, string queryFunction, object[] arguments, bool writeMode, bool withSession)
        {
            if (writeMode && ReadOnly)
            {
                lastError = -1;
                System.Diagnostics.Debug.WriteLine("EDM " + queryFunction + ": " + Language.Language.GetLang("LANG_READ_ONLY"));
                return null;
            }
            lastError = 0;
            var list = new List<object>(arguments ?? new object[0]);
            if (withSession)
            {
                list.Add(SessionOptions);
            }
            for (var i = 0; i < list.Count; i++)
            {
                var argument = list[i];
                if (argument is int || argument is long || argument is short)
                {
                    Query.SetQueryArgumentInteger(i + 1, Convert.ToInt64(argument), edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiINTEGER);
                }
                else if (argument is double || argument is float || argument is decimal)
                {
                    Query.SetQueryArgumentReal(i + 1, Convert.ToDouble(argument), edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiREAL);
                }
                else
                {
                    Query.SetQueryArgumentString(i + 1, argument == null ? string.Empty : argument.ToString(), edmiNET.EDMIVBLib.tagSdaiPrimitiveType.eSdaiSTRING);
                }
            }
            var result = Query.ExecuteQuery(querySchema, queryFunction, string.Empty, 0, string.Empty, 0, 0);
            lastError = Query.GetLastError;
            if (lastError != 0 && ExceptionHandler != null)
            {
                ExceptionHandler.HandleEdmException(new EdmException(Query));
            }
            return result;
        }

        /// <summary>
        /// Runs a query function that takes its data as one XML parameter (made by BuildXMLParams),
        /// followed by the session options.
        /// </summary>
        public edmiNET.edmiCOM.QueryResult ExecuteQueryXmlParam(string querySchema, string queryFunction, string xmlParams, bool writeMode)
        {
            return ExecuteQueryWithArguments(querySchema, queryFunction, new object[] { xmlParams }, writeMode, true);
        }

        /// <summary>
        /// True when the query of result had no error; an error is written to the debug output.
        /// </summary>
        public bool DebugQueryResult(edmiNET.edmiCOM.QueryResult result)
        {
            var error = lastError != 0 ? lastError : (result == null ? -1 : result.GetLastError);
            if (error == 0)
            {
                return true;
            }
            lastError = error;
            System.Diagnostics.Debug.WriteLine("EDM query error " + error + ": " + (result != null ? result.GetLastErrorText : Query != null ? Query.GetLastErrorText : string.Empty));
            return false;
        }
    }
}
