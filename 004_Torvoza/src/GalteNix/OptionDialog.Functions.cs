/*
 * Hosts a report's option page in a resizable dialog titled with the report name. The constructor
 * builds the page at once through DrawCache, which can be called again to rebuild it.
 * SetMethodResult passes a symbol-named result on to whichever page is current.
 */
using System;
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix;

namespace galteNix
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ReportOptionDialog : ResizableDialog
	{
		protected PDFOptionWindow oOptionWindow;
		protected Project oProject;
		protected Report oReport;

		/// <summary>The options of one report in a dialog of its own (JrxmlReportManager.RunReportShowDialog): its option page, which ends the dialog with 1 once the report is run.</summary>
		public ReportOptionDialog(Window oOwner, Project oProject, Report oReport) : base(new __Usual[] { oOwner })
		{
			this.oProject = oProject;
			this.oReport = oReport;
			this.Caption = oReport.Name;
			DrawCache(false);
		}

		public virtual void DrawCache(bool lShowOption)
		{
			// Any earlier page is hidden and dropped first, so repeated calls leave only one page
			// in the dialog.
			if (!Functions.Empty((object)oOptionWindow))
			{
				oOptionWindow.Hide();
				oOptionWindow = null;
			}
			oOptionWindow = new PDFOptionWindow((Object)this, (Object)oProject, (Object)oReport, null, lShowOption);
			// Links the page back to this dialog so it can close it after generating.
			oOptionWindow.DialogToCloseAfterGenerate = this;
			oOptionWindow.Origin = new Point(-5, -5);
			oOptionWindow.OwnerAlignment = 10;
			oOptionWindow.Show();
		}

		public virtual void SetMethodResult(string symName, string cText, string cValue)
		{
			((ReportOptionWindow)(oOptionWindow)).SetMethodResult((Vulcan.__Symbol)symName, cText, cValue);
		}
	}
}
