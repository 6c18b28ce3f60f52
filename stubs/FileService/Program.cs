// Stand-in for the file service server (SOAP 1.1 over HTTP, namespace http://files.service.example):
// serves the FileUpload, FileDownload and FileDelete port types of 002 (src/Fileservice) on
// http://localhost:<port>/ and keeps the stored files in a local folder.
// Usage: mono FileService.exe [--port 8099] [--folder <dir>]   (default folder: ./filestore)
using System;
using System.IO;
using System.Net;

namespace FileService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8099;
            string folder = Path.Combine(Environment.CurrentDirectory, "filestore");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length)
                {
                    port = int.Parse(args[++i]);
                }
                else if (args[i] == "--folder" && i + 1 < args.Length)
                {
                    folder = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: FileService.exe [--port 8099] [--folder <dir>]");
                    return 1;
                }
            }

            var store = new FileStore(folder);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("File service listening on http://localhost:{0}/ (FileUpload, FileDownload, FileDelete), folder {1}", port, store.Folder);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => SoapHandler.Handle(context, store));
            }
        }
    }
}
