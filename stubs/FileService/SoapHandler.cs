// Stand-in for the file service server: reads the SOAP 1.1 requests that the WCF clients of the
// port types send (BasicHttpBinding, text encoding, wrapped XmlSerializer message contracts) and
// writes the responses, or a SOAP fault with an Exception detail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace FileService
{
    public static class SoapHandler
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://files.service.example";

        private static readonly Dictionary<string, string[]> Operations = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "FileUpload", new[] { "create", "replace", "append", "appendBase64", "appendFinished" } },
            { "FileDownload", new[] { "start", "read" } },
            { "FileDelete", new[] { "delete" } },
        };

        public static void Handle(HttpListenerContext context, FileStore store)
        {
            string operation = "";
            try
            {
                string service = context.Request.Url.AbsolutePath.Trim('/');
                string[] allowed;
                if (context.Request.HttpMethod != "POST" || !Operations.TryGetValue(service, out allowed))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    return;
                }
                XDocument request;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    request = XDocument.Load(reader);
                }
                XElement body = request.Root.Element(Soap + "Body");
                XElement call = body == null ? null : body.Elements().FirstOrDefault();
                if (call == null || !allowed.Contains(call.Name.LocalName))
                {
                    throw new ServiceException("Unknown operation in " + service + ": " + (call == null ? "(none)" : call.Name.LocalName));
                }
                operation = call.Name.LocalName;
                XElement result = Dispatch(operation, call, store);
                var response = new XElement(Ns + operation + "Response");
                if (result != null)
                {
                    response.Add(result);
                }
                Send(context, 200, response);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("{0}: {1}", operation, ex.Message);
                // The fault carries its text in faultstring and no detail: Mono's WCF client reads
                // any fault detail as an ExceptionDetail and fails on the contracts' Exception
                // element, while a fault without detail arrives as a FaultException.
                var fault = new XElement(Soap + "Fault",
                    new XElement("faultcode", new XAttribute(XNamespace.Xmlns + "s", Soap), "s:Server"),
                    new XElement("faultstring", ex.Message));
                try
                {
                    Send(context, 500, fault);
                }
                catch (Exception)
                {
                }
            }
        }

        private static string Text(XElement call, string name)
        {
            XElement element = call.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            if (element == null)
            {
                throw new ServiceException("Missing element " + name + " in " + call.Name.LocalName);
            }
            return element.Value;
        }

        private static int Int(XElement call, string name)
        {
            return int.Parse(Text(call, name), System.Globalization.CultureInfo.InvariantCulture);
        }

        private static XElement Return(object value)
        {
            return new XElement(Ns + "return", value);
        }

        private static XElement Dispatch(string operation, XElement call, FileStore store)
        {
            switch (operation)
            {
                case "create":
                case "replace":
                    return Return(store.BeginUpload(Text(call, "database"), Text(call, "table"), Int(call, "fileid"), operation == "replace"));
                case "append":
                    return Return(store.Append(Text(call, "handle"), Convert.FromBase64String(Text(call, "data"))));
                case "appendBase64":
                    return Return(store.Append(Text(call, "handle"), Convert.FromBase64String(Text(call, "data"))));
                case "appendFinished":
                    store.Finish(Text(call, "handle"));
                    return null;
                case "start":
                    return Return(store.BeginDownload(Text(call, "database"), Text(call, "table"), Int(call, "fileid")));
                case "read":
                    return Return(Convert.ToBase64String(store.Read(Text(call, "handle"), Int(call, "length"))));
                case "delete":
                    return Return(store.Delete(Text(call, "database"), Text(call, "table"), Int(call, "fileid")) ? "true" : "false");
            }
            throw new ServiceException("Unknown operation: " + operation);
        }

        private static void Send(HttpListenerContext context, int status, XElement content)
        {
            var envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", content)));
            byte[] bytes = new UTF8Encoding(false).GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
