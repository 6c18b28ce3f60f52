// Stand-in for the file service server: the local folder that holds the stored files, one file
// per <folder>/<database>/<file table>/<file id>, and the open upload and download transfers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace FileService
{
    public class FileStore
    {
        private static readonly Regex NamePart = new Regex("^[A-Za-z0-9_.-]+$");
        private readonly Dictionary<string, Upload> uploads = new Dictionary<string, Upload>();
        private readonly Dictionary<string, FileStream> downloads = new Dictionary<string, FileStream>();

        private class Upload
        {
            public string TempPath;
            public string TargetPath;
            public long Length;
        }

        public string Folder { get; private set; }

        public FileStore(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Path.Combine(Folder, ".upload"));
        }

        private string PathOf(string database, string table, int fileId)
        {
            if (database == null || table == null || !NamePart.IsMatch(database) || !NamePart.IsMatch(table) || database.StartsWith(".") || table.StartsWith("."))
            {
                throw new ServiceException("Invalid database or file table name");
            }
            if (fileId <= 0)
            {
                throw new ServiceException("Invalid file id: " + fileId);
            }
            return Path.Combine(Folder, database, table, fileId.ToString());
        }

        /// <summary>Opens an upload of a new file (create) or of new content for a stored file (replace).</summary>
        public string BeginUpload(string database, string table, int fileId, bool replace)
        {
            string target = PathOf(database, table, fileId);
            if (replace && !File.Exists(target))
            {
                throw new ServiceException("File not found: " + table + " " + fileId);
            }
            if (!replace && File.Exists(target))
            {
                throw new ServiceException("File already exists: " + table + " " + fileId);
            }
            string handle = Guid.NewGuid().ToString("N");
            var upload = new Upload { TempPath = Path.Combine(Folder, ".upload", handle), TargetPath = target };
            File.WriteAllBytes(upload.TempPath, new byte[0]);
            lock (uploads)
            {
                uploads.Add(handle, upload);
            }
            return handle;
        }

        private Upload GetUpload(string handle)
        {
            lock (uploads)
            {
                Upload upload;
                if (handle == null || !uploads.TryGetValue(handle, out upload))
                {
                    throw new ServiceException("Unknown upload: " + handle);
                }
                return upload;
            }
        }

        /// <summary>Appends a block to an open upload; returns the bytes received so far.</summary>
        public long Append(string handle, byte[] data)
        {
            Upload upload = GetUpload(handle);
            lock (upload)
            {
                using (var stream = new FileStream(upload.TempPath, FileMode.Append, FileAccess.Write))
                {
                    stream.Write(data, 0, data.Length);
                }
                upload.Length += data.Length;
                return upload.Length;
            }
        }

        /// <summary>Closes an upload and puts its content in place of the stored file.</summary>
        public void Finish(string handle)
        {
            Upload upload = GetUpload(handle);
            lock (uploads)
            {
                uploads.Remove(handle);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(upload.TargetPath));
            if (File.Exists(upload.TargetPath))
            {
                File.Delete(upload.TargetPath);
            }
            File.Move(upload.TempPath, upload.TargetPath);
        }

        /// <summary>Opens a stored file for reading; returns the handle for read.</summary>
        public string BeginDownload(string database, string table, int fileId)
        {
            string path = PathOf(database, table, fileId);
            if (!File.Exists(path))
            {
                throw new ServiceException("File not found: " + table + " " + fileId);
            }
            string handle = Guid.NewGuid().ToString("N");
            lock (downloads)
            {
                downloads.Add(handle, new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read));
            }
            return handle;
        }

        /// <summary>Reads the next block of an open download; an empty block ends it.</summary>
        public byte[] Read(string handle, int length)
        {
            if (length <= 0 || length > 4 * 1024 * 1024)
            {
                throw new ServiceException("Invalid block length: " + length);
            }
            FileStream stream;
            lock (downloads)
            {
                if (handle == null || !downloads.TryGetValue(handle, out stream))
                {
                    throw new ServiceException("Unknown download: " + handle);
                }
            }
            var buffer = new byte[length];
            int read;
            lock (stream)
            {
                read = stream.Read(buffer, 0, length);
            }
            if (read == 0)
            {
                lock (downloads)
                {
                    downloads.Remove(handle);
                }
                stream.Dispose();
            }
            Array.Resize(ref buffer, read);
            return buffer;
        }

        /// <summary>Deletes a stored file; false when there is none.</summary>
        public bool Delete(string database, string table, int fileId)
        {
            string path = PathOf(database, table, fileId);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }
    }

    /// <summary>An error sent back to the client as a SOAP fault.</summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }
}
