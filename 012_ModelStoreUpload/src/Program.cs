/*
 * Logs in to a project database, uploads every file matched by a pattern to the model store, runs
 * a server-side 3D conversion, and returns 0 on success or 1 on any failure. Main checks the
 * arguments, logs in through LoginViewModel and picks a project. It then builds the model store
 * connection data, opens the model, expands the file pattern with Glob and uploads each file as a
 * segment. The conversion runs asynchronously: Main blocks on a static event that the completion
 * callback sets, and the result passes back through a static flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ViewModel;

using OctagaViewerInterface;

using edmiNET;

namespace ModelStoreUpload
{
    public class Program
    {
        public static int Main(string[] args)
        {
            string message = null;
            try
            {
                // Any argument that was not given reads as null and fails the check below.
                Arguments parsedArgs = new Arguments(args);
                string username = parsedArgs["username"];
                string password = parsedArgs["password"];
                string server = parsedArgs["server"];
                string database = parsedArgs["database"];

                if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password) ||
                    String.IsNullOrEmpty(server) || String.IsNullOrEmpty(username) ||
                    String.IsNullOrEmpty(database))
                {
                    PrintUsage();
                    PrintError("Wrong parameters");

                    return 1;
                }

                //Login
                LoginViewModel viewModel = new LoginViewModel("ModelServerUpload")
                {
                    Username = username,
                    Password = password,
                    SelectedServer = server,
                    SelectedDatabase = database
                };
                // A failed login shows up in ErrorText rather than as an exception, so ErrorText
                // is checked right after.
                viewModel.PerformLogin(null);


                if (!String.IsNullOrEmpty(viewModel.ErrorText))
                {
                    PrintError("Error login to modelserver: " + viewModel.ErrorText);
                    return 1;
                }

                if (viewModel.Projects == null && viewModel.SelectedProject == null)
                {
                    PrintError("Unable to login - no projects in database");
                    return 1;
                }
                // The project chosen at login wins; otherwise the first project in the list is
                // used.
                CSProject csProject = viewModel.SelectedProject ?? viewModel.Projects[0];
                Console.WriteLine("Connected to project '{0}', database '{1}' on server '{2}'", csProject.Name, csProject.DatabaseName, csProject.ServerName);


                //loop thrue files
                string files = parsedArgs["files"];

                // The file pattern is checked only after login, so a login error is reported first
                // even when --files is missing.
                if (String.IsNullOrEmpty(files))
                {
                    PrintUsage();
                    PrintError("No file pattern to uplaod");
                    return 1;
                }

                EDMModelStoreConnectionParameters connectionData = new EDMModelStoreConnectionParameters(csProject);

                // When IsValid is false, the run stops before any model connection is attempted.
                if (!connectionData.IsValid)
                {
                    PrintError("Database not properly set up for modelstore or you don't have modelstore permission");
                    return 1;
                }


                edmiNET.Model model = EdmSegmentHelper.GetConnection(connectionData);

                string[] filelist = Glob.GetFiles(files);

                // Zero matches ends the run with exit code 1 before anything is uploaded.
                if (filelist.Length == 0)
                {
                    PrintError(String.Format("Files not found. No ifc files to upload found. Pattern: '{0}'", files));
                    return 1;
                }

                Console.WriteLine("Uploading {0} file(s) to model: '{1}' ('{2}:{3}')", filelist.Length, model.ModelName, connectionData.HostName, connectionData.Port);

                foreach (string part in filelist)
                {
                    // Each segment is named after its file without the extension, so "floor2.ifc"
                    // becomes "floor2". The helper's status text comes back through message and is
                    // printed after each file.
                    EdmSegmentHelper.UploadIfcSegment(model, part, Path.GetFileNameWithoutExtension(part), "Model", ref message);
                    Console.WriteLine(message);
                }

                Console.WriteLine("Done uploading file(s)");

                //Do convertion
               
                csProject.CsAppData.Connection.Close();
                Console.WriteLine("Starting 3D convertion serverside");
                clsViewerWrapper remoteWorker = new clsViewerWrapper();
                remoteWorker.CurModel = new edmiNET.edmiCOM.RemoteQuery() {ModelObject = model};
                remoteWorker.ConversionFinished += RemoteWorkerOnConversionFinished;
                remoteWorker.GenerateWireFrame = clsViewerWrapper.WireFrame.GenerateFullData; 
                // Reset clears any earlier signal, so WaitOne below waits for this conversion's
                // own callback.
                conversionDone.Reset();
                remoteWorker.Generate3DModelAsync(true);
                // Blocks with no timeout until RemoteWorkerOnConversionFinished sets the event.
                conversionDone.WaitOne();
                if (!conversionStatus)
                {
                    PrintError("3D convertion failed");
                    return 1;
                }
                Console.WriteLine("Done generating 3D");
                return 0;
            }
            catch (Exception ex)
            {
                // Any exception from login, upload or conversion ends with exit code 1, with the
                // message and stack trace on standard error.
                PrintError("Unknown Error: " + ex.Message + Environment.NewLine + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Main and the conversion callback share this event, and the callback may run on another
        /// thread.
        /// </summary>
        private static readonly ManualResetEvent conversionDone = new ManualResetEvent(false);
        /// <summary>
        /// volatile, so Main sees the status that the callback wrote.
        /// </summary>
        private static volatile bool conversionStatus;

        /// <summary>
        /// Stores the result before setting the event, so the status is already in place when Main
        /// wakes.
        /// </summary>
        private static void RemoteWorkerOnConversionFinished(bool status)
        {
            Console.WriteLine("3D convertion finished");
            conversionStatus = status;
            conversionDone.Set();
        }



        private static void PrintError(string msg)
        {
            Console.Error.WriteLine(msg);
        }

        public static class Glob
        {
            /// <summary>
            /// Expands each pattern list in turn and joins the results in order, keeping
            /// duplicates.
            /// </summary>
            public static string[] GetFiles(string[] patterns)
            {
                List<string> filenameList = new List<string>();

                foreach (string pattern in patterns)
                {
                    filenameList.AddRange(GetFiles(pattern));
                }

                string[] filenames = new string[filenameList.Count];
                filenameList.CopyTo(filenames, 0);

                return filenames;
            }

            /// <summary>
            /// One string may hold several patterns, separated by any character in
            /// Path.GetInvalidPathChars. For each pattern, the directory part is made absolute, or
            /// the current directory is used when that part is absent. The file name part then
            /// serves as a Directory.GetFiles search pattern in that directory only, not its
            /// subdirectories. For example, "models\*.ifc" lists the .ifc files in models under the
            /// current directory.
            /// </summary>
            public static string[] GetFiles(string patternlist)
            {
                List<string> filenameList = new List<string>();

                foreach (string pattern in patternlist.Split(Path.GetInvalidPathChars()))
                {
                    string path = Path.GetDirectoryName(pattern);
                    if (String.IsNullOrEmpty(path))
                    {
                        path = Directory.GetCurrentDirectory();
                    }

                    filenameList.AddRange(Directory.GetFiles(Path.GetFullPath(path),
                                                             Path.GetFileName(pattern)));
                }

                string[] filenames = new string[filenameList.Count];
                filenameList.CopyTo(filenames, 0);

                return filenames;
            }
        }


        /// <summary>
        /// Written to standard output, ahead of the error line, when a required argument is
        /// missing.
        /// </summary>
        public static void PrintUsage()
        {
            Console.WriteLine(String.Format("ModelServer uploader - galteNix v.{0}", GaltenixInfo.GetFullVersion()));
            Console.WriteLine("");
            Console.WriteLine("Uploads a IFC files to galteNix model store. You have to have write permission to model store to use it.");
            Console.WriteLine("The files is uploaded to the default model and added as segments. If the segment exists, it will replace it.");
            Console.WriteLine("Usage:");
            Console.WriteLine("\t  --username=[username to galteNix]");
            Console.WriteLine("\t  --password=[password to galteNix]");
            Console.WriteLine("\t  --server=[galteNix server address]");
            Console.WriteLine("\t  --database=[galteNix database]");
            Console.WriteLine("\t  --files=[file or file pattern to upload]");
        }

    }


}
