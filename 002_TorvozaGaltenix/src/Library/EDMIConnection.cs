using System;
using System.Collections.Generic;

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
    }
}
