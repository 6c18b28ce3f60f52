using System;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Fileservice.Delete;

namespace Torvoza.Galtenix.Fileservice
{
    /// <summary>
    /// Deletes a file: its row in the file table and its content in the file service. Service
    /// errors are thrown (TimeoutException, FaultException, CommunicationException) for the
    /// caller to report.
    /// </summary>
    public class FileDeleteManager
    {
        private readonly IProject project;

        public FileDeleteManager(IProject project)
        {
            this.project = project;
        }

        /// <summary>
        /// True when the file row was deleted and the service held the content.
        /// </summary>
        public bool Delete(int fileId, String fileTable)
        {
            var command = new NpgsqlCommand("DELETE FROM " + fileTable + " WHERE fileid = :id", project.RawConnection);
            command.Parameters.AddWithValue("id", fileId);
            if (command.ExecuteNonQuery() == 0)
            {
                return false;
            }
            FileDeletePortType service = FileServiceClient.CreateChannel<FileDeletePortType>(project, "FileDelete");
            using (FileServiceClient.WithoutSynchronizationContext())
            try
            {
                return service.delete(new deleteRequest(project.DatabaseName, fileTable, fileId)).@return;
            }
            finally
            {
                FileServiceClient.Close(service);
            }
        }
    }
}
