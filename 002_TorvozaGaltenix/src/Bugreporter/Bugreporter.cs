/*
 * Files bug reports as issues through a JIRA REST client, either from a caught exception or from a
 * user-written summary and message. Both report kinds end in the private CreateIssue, which builds
 * the issue in the fixed project and adds an environment string, the matching project version when
 * one exists, and custom fields for reporter, host and database. The result is then handed to
 * JiraClient.CreateIssue. Exception reports differ from user reports only in how the summary and
 * description are derived and in their issue type and priority constants.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AnotherJiraRestClient;
using AnotherJiraRestClient.JiraModel;
using Npgsql;
using ProductionStackTrace;
using Version = AnotherJiraRestClient.JiraModel.Version;

namespace Torvoza.Galtenix.Bugreporter
{
    public class Bugreporter
    {
        private const string BUG_PROJECT = "GALTENIX";
        private const string CUSTOMFIELD_REPORTER = "customfield_10000";
        private const string CUSTOMFIELD_DATABASE = "customfield_10001";
        private const string CUSTOMFIELD_HOST = "customfield_10010";
        private const string BUG_TYPE_AUTOREPORTED = "6";
        private const string BUG_TYPE_USERREPORTED = "7";
        private const string AutoReportedExceptionPriority = "4";
        private const string UserReportedIssuePriority = "3";
        /// <summary>
        /// Created once in the constructor and shared by every report; CreateIssue also uses it to
        /// read the project's versions before the issue is sent.
        /// </summary>
        private readonly JiraClient client;

        public Bugreporter()
        {

            JiraAccount developmentAccount = new JiraAccount()
            {
                ServerUrl = "https://issues.example/jira/",
                User = "<jira-user>",
                Password = "<jira-password>"
            };

            client = new JiraClient(developmentAccount);
        }
        #region Public methods

        public BasicIssue ReportException(Exception exception, string info, string extraEnvironmentInfo, string comment, string host, string database, string email, string fullName)
        {
            // Passes the same exception as both original and inner, so the summary comes from its
            // own message and the description from its own full report.
            return ReportException(exception, exception, info, extraEnvironmentInfo, comment, host, database, email, fullName);
        }

        public BasicIssue ReportException(Exception originalException, Exception innerException,
                                           string info, string extraEnvironmentInfo, string comment, string host, string database, string email, string fullname)
        {
            // Summary and description may come from different exceptions: the title uses
            // innerException's message, while the body reports originalException.
            string summary = CreateSingleLineSummary(innerException);
            string description = CreateDescription(originalException, info);
            string issueTypeId = BUG_TYPE_AUTOREPORTED;

            CreateIssue unsavedIssue = CreateIssue(summary, description, issueTypeId, extraEnvironmentInfo, host, database, email, fullname, AutoReportedExceptionPriority);

            return client.CreateIssue(unsavedIssue);
        }

        public BasicIssue ReportUserIssue(string summary, string message, string host, string database, string email, string fullname)
        {
            string issueTypeId = BUG_TYPE_USERREPORTED;
            // User reports pass null extra environment info, so the environment holds only OS,
            // client version and deployment kind; the message becomes the description unchanged.
            CreateIssue unsavedIssue = CreateIssue(summary, message, issueTypeId, null, host, database, email, fullname, UserReportedIssuePriority);
            return client.CreateIssue(unsavedIssue);
        }
        #endregion Public methods

        #region Private methods
        private static string CreateDescription(Exception originalException, string info)
        {
            string description;
            // Npgsql exceptions get their server-side fields listed before the general report; all
            // others use the general report alone.
            if (originalException is NpgsqlException)
            {
                description = NpgsqlExceptionToString((NpgsqlException)originalException);
            }
            else
            {
                description = ExceptionReporting.GetExceptionReport(originalException);
            }

            // Caller info goes first, on its own line; a null or empty info leaves the description
            // as built.
            if (!String.IsNullOrEmpty(info))
                description = info + "\n" + description;
            return description;
        }

        private static string CreateSingleLineSummary(Exception innerException)
        {
            // Cuts the message to its first 200 characters, then turns line breaks into spaces so
            // the summary fits on one line. Environment.NewLine is replaced first, so where it is
            // \r\n a break becomes one space rather than two; e.g. "Timeout\r\nretry" becomes
            // "Timeout retry". Cutting happens before replacing, so the result never exceeds 200
            // characters.
            return (innerException.Message.Length > 200 ? innerException.Message.Substring(0, 200) : innerException.Message).Replace(System.Environment.NewLine, " ").Replace("\n", " ").Replace("\r", " ");
        }

        private static string DetermineEnvironment(string extraEnvironmentInfo)
        {
            string environment = System.Environment.OSVersion.VersionString + " Client: " + GaltenixInfo.GetFullVersion();
            // Tells ClickOnce installs apart from all others by whether the running application
            // was network deployed.
            environment += " " + (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed ? "ClickOnce" : "MSI / Other");

            if (!String.IsNullOrEmpty(extraEnvironmentInfo))
                environment += " - " + extraEnvironmentInfo;
            return environment;
        }

        private static CreateIssue CreateUnsavedIssue(string summary, string description, string issueTypeId, string priority, IEnumerable<string> labels)
        {
            return new CreateIssue(BUG_PROJECT, summary, description, issueTypeId, priority, labels);

        }

        private static string NpgsqlExceptionToString(NpgsqlException npge)
        {
            StringWriter exClone = new StringWriter();
            exClone.WriteLine("{0}:", npge.GetType().FullName);
            // Only PostgresException carries the server fields; other Npgsql exceptions get just
            // the type header and the general report.
            if (npge is PostgresException err)
            {
                AppendString(exClone, "{0}", err.MessageText);
                AppendString(exClone, "Severity: {0}", err.Severity);
                AppendString(exClone, "Code: {0}", err.SqlState);
                // Detail, statement SQL and hint may be absent; coalescing them to empty makes
                // AppendString drop their lines instead of writing a bare label.
                AppendString(exClone, "Detail: {0}", err.Detail ?? string.Empty);
                AppendString(exClone, "ErrorSql: {0}", err.Statement?.SQL ?? string.Empty);
                AppendString(exClone, "Hint: {0}", err.Hint ?? string.Empty);
            }
            exClone.Write(ExceptionReporting.GetExceptionReport(npge));
            return exClone.ToString();
        }

        private static void AppendString(StringWriter stream, string format, string str)
        {
            if (str.Length > 0)
            {
                stream.WriteLine(format, str);
            }
        }


        private CreateIssue CreateIssue(string summary, string description, string type, string extraEnvironmentInfo, string host, string database, string email, string fullname, string priority)
        {
            // Labels start empty; the caller's type and priority go into the fixed project.
            CreateIssue unsavedIssue = CreateUnsavedIssue(summary, description, type, priority, new List<string>());
            unsavedIssue.AddField("environment", DetermineEnvironment(extraEnvironmentInfo));

            // Versions are fetched from the server on every report. The first version whose name
            // equals the running client's version is attached; if none match, no versions field is
            // added.
            foreach (Version currentVersion in client.GetVersions(BUG_PROJECT))
            {
                if (currentVersion.name.Equals(GaltenixInfo.GetVersion()))
                {
                    unsavedIssue.AddField("versions", new Version[] { currentVersion });
                    break;
                }
            }

            // string.Format writes a null name or email as empty text, e.g. a name with a null
            // email gives "Name <>".
            unsavedIssue.AddField(CUSTOMFIELD_REPORTER, string.Format("{0} <{1}>", fullname, email));
            unsavedIssue.AddField(CUSTOMFIELD_HOST, host);
            unsavedIssue.AddField(CUSTOMFIELD_DATABASE, database);
            return unsavedIssue;
        }
        #endregion Private methods
    }
}
