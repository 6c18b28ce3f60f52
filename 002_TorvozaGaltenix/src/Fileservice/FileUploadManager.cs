/*
 * Uploads one local file. It gzip-compresses the whole file in memory, writes or updates the file
 * table row to get the file id, and opens an upload handle with create or replace. It then sends
 * the compressed bytes in blocks with append and ends with appendFinished. Once created, the
 * service channel is closed whether or not the transfer succeeds. Any exception becomes a reported
 * error and a return value of 0, after a row this call inserted is removed. The project supplies
 * the database connection, database name and current user.
 */
using System;
using System.IO;
using System.IO.Compression;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Fileservice.Upload;

namespace Torvoza.Galtenix.Fileservice
{
    /// <summary>
    /// Uploads a file through the file service. The content is sent gzip-compressed in blocks, and
    /// the row of the file table (name, type, size, compressed size, uploader, revision) is kept in
    /// the project database. Progress is reported in compressed bytes, errors through
    /// IFileProgress.ReportError.
    /// </summary>
    public class FileUploadManager
    {
        private readonly IProject project;
        /// <summary>
        /// May be null; every use checks it first.
        /// </summary>
        private readonly IFileProgress fileProgress;

        public FileUploadManager(IProject project, IFileProgress fileProgress)
        {
            this.project = project;
            this.fileProgress = fileProgress;
        }

        /// <summary>
        /// A file id above 0 replaces the content of that file (its revision goes up); 0 or below
        /// makes a new file row. Returns the file id, or 0 when the upload failed.
        /// </summary>
        public int Upload(int fileId, String name, String fileTable, String filePath)
        {
            // Decided before fileId is overwritten, so the catch block still knows whether this
            // call inserted the row.
            bool isNew = fileId <= 0;
            try
            {
                byte[] compressed;
                // The uncompressed length goes into the size column; progress and compressed_size
                // use the compressed length.
                long size = new FileInfo(filePath).Length;
                using (var buffer = new MemoryStream())
                {
                    using (var zip = new GZipStream(buffer, CompressionMode.Compress))
                    using (var file = File.OpenRead(filePath))
                    {
                        file.CopyTo(zip);
                    }
                    // The GZipStream is disposed before ToArray so its final bytes are flushed
                    // into the buffer; MemoryStream.ToArray still works after the stream is
                    // closed.
                    compressed = buffer.ToArray();
                }
                if (fileProgress != null)
                {
                    fileProgress.SetProgressRange(compressed.Length);
                }

                // The row is written before the transfer because create and replace both need the
                // file id.
                fileId = isNew ? InsertFileRow(name, fileTable, size, compressed.Length) : UpdateFileRow(fileId, name, fileTable, size, compressed.Length);
                FileUploadPortType service = FileServiceClient.CreateChannel<FileUploadPortType>(project, "FileUpload");
                using (FileServiceClient.WithoutSynchronizationContext())
                try
                {
                    string handle = isNew
                        ? service.create(new createRequest(project.DatabaseName, fileTable, fileId, name)).@return
                        : service.replace(new replaceRequest(project.DatabaseName, fileTable, fileId, name)).@return;
                    // With a block size of 4 and 10 compressed bytes, offsets 0, 4 and 8 send
                    // blocks of 4, 4 and 2 bytes; Math.Min shortens the last block to the bytes
                    // left.
                    for (int offset = 0; offset < compressed.Length; offset += FileServiceClient.BlockSize)
                    {
                        var block = new byte[Math.Min(FileServiceClient.BlockSize, compressed.Length - offset)];
                        Array.Copy(compressed, offset, block, 0, block.Length);
                        // The service's running count of received bytes, reported against the
                        // range set from compressed.Length.
                        long received = service.append(new appendRequest(handle, block)).@return;
                        if (fileProgress != null)
                        {
                            fileProgress.ProgressChanged((int)received);
                        }
                    }
                    // Reached only after every block was accepted; an exception from append skips
                    // it and goes to the catch block.
                    service.appendFinished(new appendFinishedRequest(handle));
                }
                finally
                {
                    FileServiceClient.Close(service);
                }
                return fileId;
            }
            catch (Exception ex)
            {
                // A new row whose content never arrived is removed again.
                if (isNew && fileId > 0)
                {
                    // Only reached when InsertFileRow returned an id, since a new upload enters
                    // with an id of 0 or below.
                    DeleteFileRow(fileId, fileTable);
                }
                if (fileProgress != null)
                {
                    fileProgress.ReportError(ex.Message);
                }
                return 0;
            }
        }

        private int InsertFileRow(String name, String fileTable, long size, long compressedSize)
        {
            var command = new NpgsqlCommand("INSERT INTO " + fileTable + " (document_name, document_type, size, compressed_size, uploaded, uploaded_by, revision) VALUES (:name, :type, :size, :compressed, now(), :user, 1) RETURNING fileid", project.RawConnection);
            command.Parameters.AddWithValue("name", name);
            // The type is the lowercased extension without its dot: "Plan.PDF" gives "pdf", and a
            // name without an extension gives an empty string.
            command.Parameters.AddWithValue("type", Path.GetExtension(name).TrimStart('.').ToLowerInvariant());
            command.Parameters.AddWithValue("size", (int)size);
            command.Parameters.AddWithValue("compressed", (int)compressedSize);
            command.Parameters.AddWithValue("user", project.CurrentUser.UserName);
            // ExecuteScalar returns the fileid from the RETURNING clause, the id of the new row.
            return Convert.ToInt32(command.ExecuteScalar());
        }

        private int UpdateFileRow(int fileId, String name, String fileTable, long size, long compressedSize)
        {
            // coalesce makes a null revision count as 0, so it becomes 1; document_type keeps its
            // stored value.
            var command = new NpgsqlCommand("UPDATE " + fileTable + " SET document_name = :name, size = :size, compressed_size = :compressed, uploaded = now(), uploaded_by = :user, revision = coalesce(revision, 0) + 1 WHERE fileid = :id", project.RawConnection);
            command.Parameters.AddWithValue("name", name);
            command.Parameters.AddWithValue("size", (int)size);
            command.Parameters.AddWithValue("compressed", (int)compressedSize);
            command.Parameters.AddWithValue("user", project.CurrentUser.UserName);
            command.Parameters.AddWithValue("id", fileId);
            // No updated row means no file with that id. The exception reaches Upload's catch,
            // which reports it and returns 0 without deleting anything, since isNew is false.
            if (command.ExecuteNonQuery() == 0)
            {
                throw new ApplicationException("File not found: " + fileId);
            }
            return fileId;
        }

        private void DeleteFileRow(int fileId, String fileTable)
        {
            var command = new NpgsqlCommand("DELETE FROM " + fileTable + " WHERE fileid = :id", project.RawConnection);
            command.Parameters.AddWithValue("id", fileId);
            command.ExecuteNonQuery();
        }
    }
}
