/*
 * Runs the article family-file upload and download against a real file-service process on a local
 * port. FileServiceProcess starts that process with its own temp folder, waits until it accepts
 * connections and kills it on Dispose. The test inserts a level and an article, then points the
 * fileservice-url preference at the service. It uploads 70000 random bytes and compares them with
 * the downloaded file. The preference row is deleted in finally, so no later test sees the address
 * of a stopped service.
 */
extern alias Classes;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vulcan;
using Xunit;
using static Galtenix.Tests.Part002Tests;
using Torvoza.Galtenix.Classes.Item;
using FileServiceManager = Classes::Torvoza.Galtenix.Classes.FileServiceManager;
using Project = Classes::Torvoza.Galtenix.Classes.Project;
using Room = Classes::Torvoza.Galtenix.Classes.Room;
using RoomLevel = Classes::Torvoza.Galtenix.Classes.RoomLevel;

namespace Galtenix.Tests
{
    /// <summary>Runs alone: 002's Article and its file records use the static CSProject.CurrentInstance, which Part002Tests sets too.</summary>
    [CollectionDefinition("FileService", DisableParallelization = true)]
    public class FileServiceCollection
    {
    }

    /// <summary>Documents through the file service stand-in (bin/FileService.exe), started per test.</summary>
    [Collection("FileService")]
    public class FileServiceTests
    {
        /// <summary>
        /// Owns one service process and its folder for the length of a using block.
        /// </summary>
        internal sealed class FileServiceProcess : IDisposable
        {
            public readonly string Url;
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "galtenix-files-" + Guid.NewGuid().ToString("N"));
            private readonly Process process;

            public FileServiceProcess()
            {
                // Port 0 makes the OS pick a free loopback port, and the listener is stopped at
                // once so the service can bind that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                string exe = Path.Combine(Path.GetDirectoryName(typeof(FileServiceTests).Assembly.Location), "..", "..", "bin", "FileService.exe");
                // Runs the service under mono with the port and folder, quoting both paths so that
                // spaces in them survive.
                process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port + " --folder \"" + Folder + "\"") { UseShellExecute = false });
                Url = "http://localhost:" + port + "/";
                // Makes up to 100 connection attempts 100 ms apart, about ten seconds in all, and
                // the first successful connect returns from the constructor.
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("localhost", port)) return; }
                    catch (SocketException) { System.Threading.Thread.Sleep(100); }
                }
                throw new InvalidOperationException("file service did not start on port " + port);
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                // Waits up to five seconds for the exit, so the folder is no longer in use when it
                // is deleted.
                process.WaitForExit(5000);
                process.Dispose();
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void ArticleFamilyFileUploadedAndDownloaded()
        {
            // 002 Article: the first upload stores the family file (".rfa" added) and links it to
            // the item; the download gives back the same bytes under the stored name.
            using (var service = new FileServiceProcess())
            {
                var project = OpenProject();
                string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
                ArticleLevel level = new ArticleLevelBuilder().CreateNewItem();
                level.SetValue(ArticleLevelTableRow.Attribute.name, "level " + unique);
                Assert.True(level.Save(), "level");
                int articleId;
                // The article row is inserted with plain SQL, and RETURNING hands back the new id
                // that GetItem loads below.
                using (var cmd = new NpgsqlCommand("INSERT INTO article (article_func_no, name, level_id) VALUES (:f, :n, :l) RETURNING article_id", project.RawConnection))
                {
                    cmd.Parameters.AddWithValue("f", "F" + unique);
                    cmd.Parameters.AddWithValue("n", "Family " + unique);
                    cmd.Parameters.AddWithValue("l", (int)level.GetValue(ArticleLevelTableRow.Attribute.level_id));
                    articleId = (int)cmd.ExecuteScalar();
                }
                // Set before the upload and download run, and removed again by the finally block
                // below.
                project.CsAppData.SetPreferenceValue("fileservice-url", service.Url);
                try
                {
                    ArticleBuilder articles = project.ArticleBuilder;
                    // Only the id and family-file attributes are loaded for the article.
                    var attributes = new[] { articles.GetAttributeDefinition(ArticleBuilder.AttributeId), articles.GetAttributeDefinition(ArticleBuilder.RevitFamilyFile) };
                    Article article = articles.GetItem(articleId, attributes);
                    Assert.False(article.HasFamilyFile);
                    string source = Path.Combine(service.Folder, "chair.rfa");
                    byte[] content = new byte[70000];
                    // Seed 2 makes the bytes the same on every run.
                    new Random(2).NextBytes(content);
                    File.WriteAllBytes(source, content);

                    Assert.True(article.UploadFamilyFile(source, "Chair " + unique, null), "upload");
                    Assert.True(article.HasFamilyFile);
                    string folder = Directory.CreateDirectory(Path.Combine(service.Folder, "download")).FullName;
                    // A freshly loaded article is used, so the download depends on the link saved
                    // by the upload, not on in-memory state.
                    Assert.True(articles.GetItem(articleId, attributes).DownloadFamilyFile(folder, out string filename, null), "download");
                    // The stored name is the upload's name plus ".rfa", for example "Chair
                    // ab12cd34.rfa" in the download folder.
                    Assert.Equal(Path.Combine(folder, "Chair " + unique + ".rfa"), filename);
                    Assert.Equal(content, File.ReadAllBytes(filename));
                }
                finally
                {
                    using (var cmd = new NpgsqlCommand("DELETE FROM preferences WHERE name = 'fileservice-url'", project.RawConnection))
                        cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
