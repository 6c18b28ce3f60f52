/*
 * Sets up a scratch EDM model "temp" in repository "DataRepository" where files can be loaded,
 * swapped, cleared and saved back to disk. OpenTemporaryModel must run first, because it assigns
 * the connection manager and the model names that every other method uses. When the project
 * already holds a local database connection, that connection is reused and its current repository
 * and model are recorded. Otherwise a fresh local database is initialized. CloseTemporaryModel
 * then either points the reused connection back at the recorded repository and model, or closes
 * the database it opened.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.ProjectLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using edmiNET.edmiCOM;

    /// <summary>
    /// Raised when the temporary model's local database cannot be opened or closed.
    /// </summary>
    public class EdmManagerException : ApplicationException
    {
        public EdmManagerException(string message) : base(message)
        {
        }

        public EdmManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class EDMTempConnectionManager
    {
        private readonly Project project;
        private string tmpWorkspaceName;
        private string tmpModelName;
        private EDMConnectionManager connectionManager;
        /// <summary>
        /// Stays null unless the project's own local connection was reused; CloseTemporaryModel
        /// checks this to choose between restoring and closing.
        /// </summary>
        private string oldWorkSpace;
        private string oldModel;

        public EDMTempConnectionManager(Project project)
        {
            this.project = project;
        }

        public EDMIConnection OpenTemporaryModel()
        {
            var mainConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(this.project);
            var localConnectionParameters = new EDMLocalModelConnectionParameters(this.project);
            // A new connection manager is created up front, but the project's own manager replaces
            // it in the local-database branch.
            this.connectionManager = EDMConnectionManager.CreateWithNewConnection(this.project);

            if (mainConnectionManager.ConnectionType == Library.EDMConnectionType.LocalDatabase)
            {
                // Recorded before SetModel below switches the shared connection over to the temp
                // model.
                this.oldWorkSpace = ((edmiCOMapi)mainConnectionManager.Connection.Query).Repository;
                this.oldModel = ((edmiCOMapi)mainConnectionManager.Connection.Query).Model;
                this.connectionManager = mainConnectionManager;
            }
            else
            {
                if (!this.connectionManager.InitializeLocalDatabase(localConnectionParameters))
                {
                    throw new EdmManagerException("Unable to create local connection for tmp epm model!");
                }
            }

            this.tmpWorkspaceName = "DataRepository";
            this.tmpModelName = "temp";

            // Creating first and then clearing leaves an empty model, whether the model is new or
            // left over from an earlier use.
            this.connectionManager.CreateModelIfNotExists(this.tmpWorkspaceName, this.tmpModelName);
            this.connectionManager.ClearModel(this.tmpWorkspaceName, this.tmpModelName);

            this.connectionManager.SetModel(this.tmpWorkspaceName, this.tmpModelName);

            return this.connectionManager.Connection;
        }

        public void LoadFileToTemporaryModel(string filePath)
        {
            this.connectionManager.AddSegment(filePath, this.tmpWorkspaceName, this.tmpModelName);
        }

        public void ReplaceFileInTemporaryModel(string filePath)
        {
            // Segments are listed before the new file is added, so the loop removes only the old
            // content and the model is never empty in between.
            IList<EDMConnectionManager.EDMModelSegmentInfo> toReplace = this.connectionManager.GetAllModelSegments();
            this.connectionManager.AddSegment(filePath, this.tmpWorkspaceName, this.tmpModelName);

            foreach (EDMConnectionManager.EDMModelSegmentInfo seg in toReplace)
            {
                this.connectionManager.DeleteSegment(seg.SegmentId, seg.ContainerId);
            }
        }

        public void CleanTemporaryModel()
        {
            // Removes all content but keeps the model, so later loads need no new
            // OpenTemporaryModel call.
            foreach (EDMConnectionManager.EDMModelSegmentInfo seg in this.connectionManager.GetAllModelSegments())
            {
                this.connectionManager.DeleteSegment(seg.SegmentId, seg.ContainerId);
            }
        }

        public bool DownloadTemporaryModelToFile(string filePath, bool saveAsXML)
        {
            return this.DownloadTemporaryModelToFile(filePath, saveAsXML, false);
        }

        public bool DownloadTemporaryModelToFile(string filePath, bool saveAsXML, bool confirmReplaceAndSuccess)
        {
            return this.connectionManager.DownloadModelAsFile(filePath, saveAsXML, confirmReplaceAndSuccess);
        }

        public void CloseTemporaryModel()
        {
            if (this.oldWorkSpace != null)
            {
                ((edmiCOMapi)this.connectionManager.Connection.Query).Repository = this.oldWorkSpace;
                ((edmiCOMapi)this.connectionManager.Connection.Query).Model = this.oldModel;
            }
            else
            {
                ((edmiCOMapi)this.connectionManager.Connection.Query).CloseDatabase("db1");
                // A nonzero last-error code after closing becomes an EdmManagerException that
                // carries the error text.
                if (((edmiCOMapi)this.connectionManager.Connection.Query).GetLastError != 0)
                {
                    throw new EdmManagerException("Unable to close EDM database: {0}".FormatWith(((edmiCOMapi)this.connectionManager.Connection.Query).GetLastErrorText));
                }
            }
        }
    }
}
