// Stand-in for the report server (a renderer): the client (004 JrxmlReportManager, XmlExportManager)
// builds http://<ReportServerName>:8180/jrxml/<format>?server=…&report-id=…&… and hands it to the
// browser. This program listens on http://localhost:<port>/ and answers every such request with an
// HTML page that names the report (report-id, output format) and lists the parameters it was given;
// it renders no report.
// Usage: mono ReportServer.exe [--port 8180]
using System;
using System.Net;
using System.Text;

namespace ReportServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8180;
            if (args.Length == 2 && args[0] == "--port")
            {
                port = int.Parse(args[1]);
            }
            else if (args.Length != 0)
            {
                Console.Error.WriteLine("usage: ReportServer.exe [--port 8180]");
                return 1;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("Report server stand-in listening on http://localhost:{0}/jrxml/", port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        /// <summary>The page of one request: the report id and format, then each parameter as name = value.</summary>
        private static void Answer(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            var page = new StringBuilder("<html><head><title>Report ");
            page.Append(WebUtility.HtmlEncode(query["report-id"])).Append("</title></head><body>");
            page.AppendFormat("<h1>Report {0}</h1><p>Output: {1}</p><table>", WebUtility.HtmlEncode(query["report-id"]), WebUtility.HtmlEncode(path[path.Length - 1]));
            foreach (string name in query.AllKeys)
            {
                page.AppendFormat("<tr><td>{0}</td><td>{1}</td></tr>", WebUtility.HtmlEncode(name ?? ""), WebUtility.HtmlEncode(query[name]));
            }
            page.Append("</table></body></html>");
            byte[] body = Encoding.UTF8.GetBytes(page.ToString());
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
