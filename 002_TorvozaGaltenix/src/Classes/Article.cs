/*
 * Wraps an article row of the article relation as a DbItem and reads each property from a named
 * attribute. Editability follows the article_permission attribute: the article is editable only
 * when that value is 1. The family-file methods treat the revitfamilyfile attribute as a file id.
 * Download looks up the file record to get its stored document name and compressed size, then
 * writes the file under the given folder. Upload either replaces the linked file or, on a first
 * upload, inserts an article_file_map row and caches the new id locally.
 */
using System;
using System.IO;
using Npgsql;
using Torvoza.Galtenix.Classes.Item;

using Torvoza.Galtenix.Fileservice;

namespace Torvoza.Galtenix.Classes.Item
{
    public class Article : DbItem, IIndexedItem
    {
        public bool HasFamilyFile
        {
            get
            {
                var revitFileId = GetAttribute("revitfamilyfile").Value;
                // The attribute is null when no file is linked. Only a positive id counts as a
                // linked file, so 0 or a negative id means none.
                return revitFileId != null && (int)revitFileId > 0;
            }
        }

        public String MainLevelName
        {
            get { return GetAttribute("article_level_0").StrValue; }
        }

        public int FamilyFileId
        {
            get
            {
                // Unboxing a null value throws, so callers check HasFamilyFile before reading
                // this.
                return (int)GetAttribute("revitfamilyfile").Value;
            }
        }
        
        public int Permission
        {
            get
            {
                return (int)GetAttribute("article_permission").Value;
            }
        }

        public String Responsibility
        {
            get
            {
                return GetAttribute("responsibility").StrValue;
            }
            set
            {
                GetAttribute("responsibility").Value = value;
            }
        }

        public int Id
        {
            get
            {
                // Returns -1 when the article_id attribute holds null.
                return (int)(GetAttribute("article_id").Value ?? -1);
            }
        }

        public String Number
        {
            get
            {
                return GetAttribute("article_func_no").StrValue;
            }
        }

        public String Name
        {
            get
            {
                return GetAttribute("name").StrValue;
            }
            set
            {
                this.SetValue("name", value);
            }
        }

        public DbItem Level
        {
            set
            {
                // Takes the level_id value from the given level item, so passing a null level
                // throws.
                this.LoadValue("level_id", value.GetValue("level_id"));
            }
        }

        public override bool IsEditable
        {
            get { return Permission == 1; }
        }

        protected override string DbRelationName
        {
            get
            {
                return "article";
            }
        }

        public bool DownloadFamilyFile(String filePath, out String filename, IFileProgress fileProgress)
        {
            // A missing file row is reported as an exception rather than as a false result.
            FileRecord fileRecord = new ArticleFileRecordBuilder().GetItem(FamilyFileId);
            if(fileRecord == null)
            {
                throw new ApplicationException("File not found: " + FamilyFileId);
            }
            String origFilename = fileRecord.GetAttribute("document_name").StrValue;
            filename = Path.Combine(filePath, origFilename);
            if(fileProgress != null)
            {
                // The progress range is taken from the record's compressed_size value.
                fileProgress.SetProgressRange((Int32)fileRecord.GetAttribute("compressed_size").Value);
            }
            FileDownloadManager downloadManager = new FileDownloadManager(CSProject.CurrentInstance, fileProgress);
            return downloadManager.Download(FamilyFileId, "article_file", filename);
        }

        public bool UploadFamilyFile(String filePath, String filename, IFileProgress fileProgress)
        {
            FileUploadManager uploadManager = new FileUploadManager(CSProject.CurrentInstance, fileProgress);
            // Passes the linked id, or 0 when no file is linked yet, and appends the .rfa
            // extension to the given name.
            int fileId = uploadManager.Upload(HasFamilyFile ? FamilyFileId : 0, filename + ".rfa", "article_file", filePath);
            // Returns true only for a first upload that produced a positive id. When a file was
            // already linked, the method returns false whatever the upload did.
            if(fileId > 0 && !HasFamilyFile)
            {
                NpgsqlCommand fileMapInsert = new NpgsqlCommand("INSERT INTO article_file_map (fileid, article_id) VALUES (:fileid, :articleid)", Project.RawConnection);
                fileMapInsert.Parameters.AddWithValue("fileid", fileId);
                fileMapInsert.Parameters.AddWithValue("articleid", Id);
                fileMapInsert.ExecuteNonQuery();
                // Caching the id lets HasFamilyFile and FamilyFileId see the new file without a
                // reload.
                LoadValue("revitfamilyfile", fileId);
                return true;
            }
            return false;
        }
    }


}
