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

        __retval = (string)((__Usual)(this.oProject.AppData.ReportServerName + ":8180/") + cUrl);
        __retval += "&server=" + this.oProject.AppData.ServerName + "&username=" + this.oProject.User.UserName
                        + "&password=" + Torvoza.Galtenix.Utils.MD5(this.oProject.User.Password)
                        + "&project-id=" + this.oProject.Number
                        + "&database=" + this.oProject.AppData.DatabaseName
                        + "&report-id=" + "0"
                        + "&language=" + ci.TwoLetterISOLanguageName
                        + "&country=" + ri.TwoLetterISORegionName;
        
        __retval += "&" + VulcanRTFuncs.Functions.Time();

        return __retval;
    }
}
