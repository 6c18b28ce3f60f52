using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Fileservice.Download;
using Torvoza.Galtenix.Fileservice.Upload;

namespace Torvoza.Galtenix.Fileservice
{
    /// <summary>
    /// Shared by the download and upload managers: the file service address (project preference
    /// "fileservice-url") and progress reporting.
    /// </summary>
    public abstract class FileTransferManagerBase
    {
        protected FileTransferManagerBase(IProject project, IFileProgress progress)
        {
            Project = project;
            Progress = progress;
        }

        protected IProject Project { get; private set; }

        protected IFileProgress Progress { get; private set; }

        protected ChannelFactory<TPort> CreateFactory<TPort>(string service)
        {
            string url = Project.GetPreferenceValue("fileservice-url");
            if (string.IsNullOrEmpty(url))
            {
                throw new GaltenixException("No file service is set up (preference 'fileservice-url').");
            }
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            return new ChannelFactory<TPort>(binding, new EndpointAddress(url.TrimEnd('/') + "/" + service));
        }

        protected void ReportError(Exception ex)
        {
            Progress?.ReportError(ex.Message);
        }
    }

    /// <summary>
    /// Downloads a stored file: the service sends the gzip-compressed content in blocks until an
    /// empty block; progress counts compressed bytes.
    /// </summary>
    public class FileDownloadManager : FileTransferManagerBase
    {
        public FileDownloadManager(IProject project, IFileProgress progress) : base(project, progress)
        {
        }

        public bool Download(int fileId, string fileTable, string saveAsFileName)
        {
            try
            {
                using (var factory = CreateFactory<FileDownloadPortType>("FileDownload"))
                {
                    FileDownloadPortType port = factory.CreateChannel();
                    string transferId = port.start(new startRequest { fileid = fileId, table = fileTable }).@return;
                    var compressed = new MemoryStream();
                    byte[] block;
                    while ((block = port.read(new readRequest { transferid = transferId }).@return) != null && block.Length > 0)
                    {
                        compressed.Write(block, 0, block.Length);
                        Progress?.ProgressChanged((int)compressed.Length);
                    }
                    compressed.Position = 0;
                    using (var gzip = new GZipStream(compressed, CompressionMode.Decompress))
                    using (var file = File.Create(saveAsFileName))
                    {
                        gzip.CopyTo(file);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Uploads a file gzip-compressed in blocks. File id 0 creates a new file, another id replaces
    /// that file's content. Returns the file id, or 0 on failure.
    /// </summary>
    public class FileUploadManager : FileTransferManagerBase
    {
        private const int BlockSize = 256 * 1024;

        public FileUploadManager(IProject project, IFileProgress progress) : base(project, progress)
        {
        }

        public int Upload(int fileId, string fileName, string fileTable, string uploadFilePath)
        {
            try
            {
                var compressed = new MemoryStream();
                using (var gzip = new GZipStream(compressed, CompressionMode.Compress, true))
                using (var file = File.OpenRead(uploadFilePath))
                {
                    file.CopyTo(gzip);
                }
                byte[] data = compressed.ToArray();
                Progress?.SetProgressRange(data.Length);

                using (var factory = CreateFactory<FileUploadPortType>("FileUpload"))
                {
                    FileUploadPortType port = factory.CreateChannel();
                    if (fileId == 0)
                    {
                        fileId = port.create(new createRequest { filename = fileName, table = fileTable }).@return;
                    }
                    else
                    {
                        port.replace(new replaceRequest { fileid = fileId, table = fileTable });
                    }
                    for (int offset = 0; offset < data.Length; offset += BlockSize)
                    {
                        var block = new byte[Math.Min(BlockSize, data.Length - offset)];
                        Array.Copy(data, offset, block, 0, block.Length);
                        port.append(new appendRequest { fileid = fileId, table = fileTable, data = block });
                        Progress?.ProgressChanged(offset + block.Length);
                    }
                    if (!port.appendFinished(new appendFinishedRequest { fileid = fileId, table = fileTable, size = data.Length }).@return)
                    {
                        return 0;
                    }
                }
                return fileId;
            }
            catch (Exception ex)
            {
                ReportError(ex);
                return 0;
            }
        }
    }
}
