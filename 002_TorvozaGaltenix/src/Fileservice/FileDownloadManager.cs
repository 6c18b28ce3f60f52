/*
 * Fetches a file's gzip content from the file service into memory, then unpacks it to a local
 * path. Download opens a channel through FileServiceClient, starts a transfer to get a handle,
 * reads blocks with that handle until none come, and closes the channel before decompressing. Any
 * exception is caught, so callers only see the boolean result.
 */
using System;
using System.IO;
using System.IO.Compression;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Fileservice.Download;

namespace Torvoza.Galtenix.Fileservice
{
    /// <summary>
    /// Downloads a file through the file service: the gzip-compressed content is read in blocks
    /// and unpacked to the target path. Progress is reported in compressed bytes, errors through
    /// IFileProgress.ReportError.
    /// </summary>
    public class FileDownloadManager
    {
        private readonly IProject project;
        private readonly IFileProgress fileProgress;

        public FileDownloadManager(IProject project, IFileProgress fileProgress)
        {
            this.project = project;
            this.fileProgress = fileProgress;
        }

        /// <summary>
        /// Writes the file to saveAs; false (and no file left there) when the download failed.
        /// </summary>
        public bool Download(int fileId, String fileTable, String saveAs)
        {
            try
            {
                var compressed = new MemoryStream();
                FileDownloadPortType service = FileServiceClient.CreateChannel<FileDownloadPortType>(project, "FileDownload");
                // Clears the synchronization context for the service calls and the channel close;
                // it is restored before decompression starts.
                using (FileServiceClient.WithoutSynchronizationContext())
                try
                {
                    string handle = service.start(new startRequest(project.DatabaseName, fileTable, fileId)).@return;
                    byte[] block;
                    // The loop ends on a null or zero-length block; each read asks for at most
                    // BlockSize bytes of the transfer named by handle.
                    while ((block = service.read(new readRequest(handle, FileServiceClient.BlockSize)).@return) != null && block.Length > 0)
                    {
                        compressed.Write(block, 0, block.Length);
                        if (fileProgress != null)
                        {
                            // Reports the running compressed total, e.g. 65536 after one full
                            // block and 131072 after two.
                            fileProgress.ProgressChanged((int)compressed.Length);
                        }
                    }
                }
                finally
                {
                    FileServiceClient.Close(service);
                }
                // Rewinds the buffer so decompression reads from its first byte; left at the end,
                // the GZipStream would read nothing.
                compressed.Position = 0;
                using (var zip = new GZipStream(compressed, CompressionMode.Decompress))
                using (var file = File.Create(saveAs))
                {
                    zip.CopyTo(file);
                }
                return true;
            }
            catch (Exception ex)
            {
                // A failure during decompression or writing can leave a partly written file, so it
                // is removed before the error is reported.
                if (File.Exists(saveAs))
                {
                    File.Delete(saveAs);
                }
                if (fileProgress != null)
                {
                    fileProgress.ReportError(ex.Message);
                }
                return false;
            }
        }
    }
}
