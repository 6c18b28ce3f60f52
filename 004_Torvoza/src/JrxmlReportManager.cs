/*
 * Builds report-server URLs from the project's connection settings and opens them through the
 * shell. It also lists the saved specification reports the current user may see. RunReport and the
 * RunReport...ShowDialog methods are thin entry points. The dialog variants load the report row
 * and open a ReportOptionDialog, optionally preset with a room or article choice. RunReport goes
 * straight to DoRunReport with an option string, given directly or taken from a flag window.
 * DoRunReport picks an output path from the options, assembles the query string, refuses URLs over
 * 2080 characters and hands the rest to the shell; the get...SpecificationReports methods differ
 * only in the type letter they pass.
 */
using System;
using System.Threading;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

using Vulcan;
using Vulcan.Internal;

using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using galteNix;

public class JrxmlReportManager : ReportManager
{
    /// <summary>The project's report manager (GaltenixAppControl.InitManagers): runs the jrxml reports on the report server.</summary>
    public JrxmlReportManager(Project oProject) : base(new __Usual(oProject))
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Array getSavedArticleSpecificationReports(params __Usual[] uParameters)
    {
        return GetSavedSpecificationReports("A");
    }

    public virtual bool RunReport(int nReportID,
                                  string cExtraOptions)
    {
        return DoRunReport(nReportID, cExtraOptions);
    }

    public virtual bool RunReport(int nReportID,
                                  DynamicFlagWindow oDynFlagWin)
    {
        bool __retval;
        string cExtraOptions = "";

        // The flag window's current choices are turned into the same kind of option string that
        // the other overload receives directly.
        cExtraOptions = this.ExtractOptionsFromFlagWindow(oDynFlagWin);

        __retval = this.DoRunReport(nReportID, cExtraOptions);

        return __retval;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Array getSavedRFPSpecificationReports(params __Usual[] uParameters)
    {
        return GetSavedSpecificationReports("R");
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Array getSavedRoomSurfaceTreatmentSpecificationReports(params __Usual[] uParameters)
    {
        return GetSavedSpecificationReports("S");
    }

    /// <summary>
    /// Builds each SavedReport from its id, then fills it from the current row. Returns an empty
    /// array both when nothing matches and when the query fails.
    /// </summary>
    public virtual __Array GetSavedSpecificationReports(string cPrefix)
    {
        __Array __retval;

        __Array aReports;
        aReports = new __Array();

        // Rows whose username is NULL belong to everyone, so the user gets the shared reports plus
        // their own, sorted by name.
        SQLQuery oSql =
                new SQLQuery(this.oProject.Connection,
                "SELECT * FROM report_saved WHERE type=? AND " +
                "(username IS NULL OR username = ?) " +
                "ORDER BY name", new __Array(new __Usual[] { cPrefix, this.oProject.User.UserName }));

        if (!oSql.Success)
        {
            VulcanRTFuncs.Functions.QOut("Unable to get saved report data");
            return __retval = aReports;
        }
        else
        {
            while (!oSql.EOF)
            {
                SavedReport SavedReport = new SavedReport((int)oSql.FieldGetByName("id"), this.oProject);
                SavedReport.Load(oSql);

                VulcanRTFuncs.Functions.AAdd(aReports, SavedReport);
                // Skip(1) advances to the next row; without it the loop would never reach EOF.
                oSql.Skip(1);
            }
            oSql.Close();
            return __retval = aReports;
        }
    }

    public virtual bool RunReportShowDialog(int nReportID)
    {
        return DoRunReportShowDialog(nReportID, String.Empty, String.Empty, String.Empty);
    }

    public virtual bool RunReportShowDialog(int nReportID,
                                            AbstractRoom oLimitRoom)
    {
        bool __retval;
        string cSetMethodResultType = "";

        // Only these report ids get a method-result name. Any other id leaves it empty, so
        // DoRunReportShowDialog sets no preset and the room is not used.
        if (nReportID == 4)
            cSetMethodResultType = "ChooseRoomItemWithRFPFuncNos";
        else if (nReportID == 5)
            cSetMethodResultType = "ChooseStandardRooms";
        else if (nReportID == 28)
            cSetMethodResultType = "ChooseRFPStandardRooms";
        else if (nReportID == 7)
            cSetMethodResultType = "ChooseRoomItemWithEquipmentFuncNos";
        else if (nReportID == 21)
            cSetMethodResultType = "ChooseStandardRooms";
        else if (nReportID == 25)
            cSetMethodResultType = "ChooseEquipmentStandardRooms";

        // The room's function number serves both as the preset's displayed text and as its stored
        // value.
        __retval = DoRunReportShowDialog(nReportID, cSetMethodResultType, oLimitRoom.RoomFunctionNumber, oLimitRoom.RoomFunctionNumber);

        return __retval;
    }

    public virtual bool RunReportArticleShowDialog(int nReportID,
                                                   Article oArticle)
    {
        bool __retval;

        __retval = DoRunReportShowDialog(nReportID, "ChooseArticleItems", oArticle.ArticleNumber, oArticle.ArticleNumber);

        return __retval;
    }

    private bool DoRunReportShowDialog(int nReportID,
                                       string cSetMethodResultType,
                                       string cResText,
                                       string cResValue)
    {
        bool __retval;
        ReportOptionDialog oWin;
        SQLQuery oSql;
        Report oReport;

        // The LEFT JOIN keeps reports whose creator has no users row; for those,
        // created_by_fullname is NULL instead of the report dropping out.
        oSql = new SQLQuery(this.oProject.Connection,
                            "SELECT report.*, users.first_name || ' ' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) WHERE report_id=?", new __Array(new __Usual[] { nReportID }), false);
        if (!oSql.Success)
        {
            oSql.Close();
            return __retval = false;
        }
        else
        {

            oReport = new Report(nReportID, (string)oSql.FieldGetByName("name"), this.oProject);
            oReport.Load(oSql);
            oWin = new ReportOptionDialog(this.oProject.ShellWindow, this.oProject, oReport);
            // The query is closed only after Report.Load and the dialog constructor have read from
            // it.
            oSql.Close();

            if (!VulcanRTFuncs.Functions.Empty(cSetMethodResultType))
                oWin.SetMethodResult(cSetMethodResultType, cResText, cResValue);

            oWin.Show(3);


            // True only when the dialog ends with Result 1; any other result gives false.
            return __retval = (oWin.Result == 1);
        }
    }

    private bool DoRunReport(int nReportID, string cExtraOptions)
    {
        bool __retval;

        CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
        RegionInfo ri = new RegionInfo(ci.Name);

        string output_format = "";

        // At returns a 1-based position or 0, so this is a substring test. text/xml is checked
        // first and wins if both markers are present.
        if (VulcanRTFuncs.Functions.At("output-format=text/xml", cExtraOptions) != 0)
        {
            output_format = "xml";
            cExtraOptions += "&download-as-file=galtenix.xml";
        }
        else if (VulcanRTFuncs.Functions.At("output-format=PDF-batch", cExtraOptions) != 0)
        {
            output_format = "batch";
            // The batch marker is rewritten to a MIME type, e.g. output-format=PDF-batch becomes
            // output-format=application/pdf, while the URL path becomes batch.
            cExtraOptions = cExtraOptions.Replace("PDF-batch", "application/pdf");
        }
        else
        {
            output_format = "jrxml";
        }
        StringBuilder urlBuilder = new StringBuilder();
        // Placeholder {8} comes first, so the output format is the path before the query, e.g.
        // xml?server=.... The password is inserted as returned by Utils.MD5.
        urlBuilder.AppendFormat("{8}?" +
                        "server={0}&" +
                        "username={1}&" +
                        "password={2}&" +
                        "project-id={3}&" +
                        "database={4}&" +
                        "report-id={5}&" +
                        "language={6}&" +
                        "country={7}",
                        this.oProject.AppData.ServerName,
                        this.oProject.User.UserName,
                        Torvoza.Galtenix.Utils.MD5(this.oProject.User.Password),
                        this.oProject.Number,
                        this.oProject.AppData.DatabaseName,
                        nReportID,
                        ci.TwoLetterISOLanguageName,
                        ri.TwoLetterISORegionName,
                        output_format);

        // The encoded extra options follow the country value directly; no separator is added here.
        urlBuilder.Append(UrlEncode(cExtraOptions));

        // The current time is the last query item, so requests made at different times produce
        // different URLs.
        urlBuilder.Append("&" + VulcanRTFuncs.Functions.Time());

        string cUrl = this.oProject.AppData.ReportServerName + ":8180/jrxml/" + urlBuilder.ToString();

        const int MAX_SIZE_URL = 2080;

        // Above 2080 characters the user gets an error box, nothing is opened and the method
        // returns false.
        if ( VulcanRTFuncs.Functions.Len(cUrl) > MAX_SIZE_URL )
        {
            Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), Torvoza.Galtenix.Language.Language.GetLang("LANG_REPORT_URL_TOO_LONG"), this.oProject.ShellWindow);
            return __retval = false;
        }
        else
        {

        try
        {
            // Process.Start hands the URL to the shell. A Win32Exception is caught, and the method
            // still returns true.
            System.Diagnostics.Process.Start(cUrl);
        }
        catch (Win32Exception)
        {
        }

        return __retval = true;
        }
    }
}
