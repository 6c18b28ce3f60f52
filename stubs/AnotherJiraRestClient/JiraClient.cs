// Stand-in for AnotherJiraRestClient (outside library): creates issues and reads project versions
// through the JIRA REST API v2 over HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using AnotherJiraRestClient.JiraModel;

namespace AnotherJiraRestClient
{
    public class JiraAccount
    {
        public string ServerUrl { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }

    public class JiraClient
    {
        private readonly JiraAccount account;

        public JiraClient(JiraAccount account)
        {
            this.account = account;
        }

        public BasicIssue CreateIssue(CreateIssue newIssue)
        {
            var reply = Send("POST", "rest/api/2/issue", new Dictionary<string, object> { { "fields", newIssue.fields } });
            var result = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(reply);
            return new BasicIssue { id = Convert.ToString(result["id"]), key = Convert.ToString(result["key"]), self = Convert.ToString(result["self"]) };
        }

        public List<JiraModel.Version> GetVersions(string projectKey)
        {
            var reply = Send("GET", "rest/api/2/project/" + Uri.EscapeDataString(projectKey) + "/versions", null);
            var list = (object[])new JavaScriptSerializer().DeserializeObject(reply);
            return list.Cast<Dictionary<string, object>>().Select(v => new JiraModel.Version { id = Convert.ToString(v["id"]), name = Convert.ToString(v["name"]) }).ToList();
        }

        private string Send(string method, string path, object body)
        {
            var request = (HttpWebRequest)WebRequest.Create(account.ServerUrl.TrimEnd('/') + "/" + path);
            request.Method = method;
            request.ContentType = "application/json";
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(account.User + ":" + account.Password));
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(body));
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}

namespace AnotherJiraRestClient.JiraModel
{
    public class BasicIssue
    {
        public string id { get; set; }
        public string key { get; set; }
        public string self { get; set; }
    }

    public class Version
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>Fields of an issue to be created; AddField adds custom or standard fields.</summary>
    public class CreateIssue
    {
        public CreateIssue(string projectKey, string summary, string description, string issueTypeId, string priorityId, IEnumerable<string> labels)
        {
            fields = new Dictionary<string, object>
            {
                { "project", new Dictionary<string, object> { { "key", projectKey } } },
                { "summary", summary },
                { "description", description },
                { "issuetype", new Dictionary<string, object> { { "id", issueTypeId } } },
                { "priority", new Dictionary<string, object> { { "id", priorityId } } },
                { "labels", labels.ToArray() }
            };
        }

        public Dictionary<string, object> fields { get; private set; }

        public void AddField(string name, object value)
        {
            fields[name] = value;
        }
    }
}
