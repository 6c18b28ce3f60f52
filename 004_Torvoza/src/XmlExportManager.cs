/*
 * Builds XML-export URLs on the report server and opens them through the shell. GetURL puts the
 * report server and port 8180 in front of a given path and query. It then appends server, user,
 * database, project, culture and time parameters. RunReport is the caller, feeding it an option
 * window's fixed and chosen options.
 */
using System.Threading;
using System.Globalization;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

public class XmlExportManager : ReportManager
{

    [ClipperCallingConvention(new string[] { "cUrl" })]
    public virtual string GetURL(params __Usual[] uParameters)
    {

        string __retval = "";

        __Usual cUrl = default(__Usual);
        if (uParameters != null && uParameters.Length > 0)
            cUrl = uParameters[0];

        CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
        RegionInfo ri = new RegionInfo(ci.Name);

        // Every parameter below starts with &, so cUrl has to carry the path and the start of its
        // query itself.
        __retval = (string)((__Usual)(this.oProject.AppData.ReportServerName + ":8180/") + cUrl);
        // Server, user and database names are escaped with Uri.EscapeDataString. The MD5 output,
        // project number and culture codes go in unchanged, and report-id is always 0.
        __retval += "&server=" + System.Uri.EscapeDataString((string)this.oProject.AppData.ServerName) + "&username=" + System.Uri.EscapeDataString((string)this.oProject.User.UserName)
                        + "&password=" + Torvoza.Galtenix.Utils.MD5(this.oProject.User.Password)
                        + "&project-id=" + this.oProject.Number
                        + "&database=" + System.Uri.EscapeDataString((string)this.oProject.AppData.DatabaseName)
                        + "&report-id=" + "0"
                        + "&language=" + ci.TwoLetterISOLanguageName
                        + "&country=" + ri.TwoLetterISORegionName;
        
        // The current time ends the URL, so calls made at different times give different URLs.
        __retval += "&" + VulcanRTFuncs.Functions.Time();

        return __retval;
    }

    /// <summary>
    /// All arguments go straight to ReportManager; the calling convention names the single one
    /// oProject.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oProject" })]
    public XmlExportManager(params __Usual[] args) : base(args)
    {
    }

    /// <summary>
    /// Runs the export of an option page (ReportViewExportOptionWindow, its CurrentReport): its fixed choices (an
    /// export's uri, _Export.Load) are the export's address on the report server (GetURL), asked with the options
    /// chosen on the page; the address is opened (browser).
    /// </summary>
    [ClipperCallingConvention(new string[] { "oOptionWindow", "cStaticChoices" })]
    public virtual bool RunReport(params __Usual[] uParameters)
    {
        DynamicFlagWindow oWindow = uParameters != null && uParameters.Length > 0 ? __Usual.ToObject(uParameters[0]) as DynamicFlagWindow : null;
        string cStaticChoices = uParameters != null && uParameters.Length > 1 && !uParameters[1].IsNil ? VulcanRTFuncs.Functions.AsString(uParameters[1]) : "";
        // CurrentReport is read by name through IVarGet. With no window, or no Report in it, false
        // is returned and nothing is opened.
        Report oReport = oWindow == null ? null : __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oWindow, "CurrentReport")) as Report;
        if (oReport == null)
        {
            return false;
        }
        // The fixed choices come first, followed directly by the window's options, with no
        // separator added between them.
        string cUrl = GetURL(cStaticChoices + ExtractOptionsFromFlagWindow(oWindow));
        try
        {
            System.Diagnostics.Process.Start(cUrl);
        }
        catch (System.ComponentModel.Win32Exception)
        {
            // Unlike JrxmlReportManager.DoRunReport, a failing Process.Start is reported as false
            // here.
            return false;
        }
        return true;
    }
}
