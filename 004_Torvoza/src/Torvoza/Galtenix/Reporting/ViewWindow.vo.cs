/*
 * Implements the option pages for a single report. The constructor looks up the flag named by the
 * report's FlagNo in the project's report window cache and gives it to the base page. When a flag
 * is found, its controls are drawn and the report's static choices are filled in. The report's
 * name and description are shown to the right, and a generate button is bound to Choose. The base
 * Choose only writes a debug line; the export page overrides it to run the report through an XML
 * export manager.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Reporting;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Reporting
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ReportViewOptionWindow : ReportOptionWindow
	{
		/// <summary>
		/// The option page of one report in the report window (or in ReportOptionDialog, without a
		/// report window): the report's option flag (report flag_no in the report window cache)
		/// drawn with its fixed choices (static_choices) filled in and locked, the report's name
		/// and description beside it, and a button that runs it (Choose).
		/// </summary>
		public ReportViewOptionWindow(object oOwner, object oProject, object oReport, object oReportViewWindow)
			: base(new __Usual[] { new __Usual(oOwner), new __Usual(oProject), new __Usual(_ReportFlag(oProject, oReport)) })
		{
			// These are "as" casts, so an argument of another type becomes null and the heading,
			// description and static choices are skipped.
			oCurrentReport = oReport as Report;
			this.oReportViewWindow = oReportViewWindow as ReportViewWindow;
			// The description box spans y 120 to 290, the heading sits just below it at y 300 and
			// ends at x 720, and the icon follows at x 730.
			oHeading = new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 420, 300 }), new Dimension(new __Usual[] { 300, 24 }), "" });
			oMultiLine = new MultiLineEdit(new __Usual[] { this, -1, new Point(new __Usual[] { 420, 120 }), new Dimension(new __Usual[] { 300, 170 }) });
			oMultiLine.ReadOnly = true;
			oFixedIcon = new FixedIcon(new __Usual[] { this, -1, new Point(new __Usual[] { 730, 300 }), new Dimension(new __Usual[] { 20, 20 }) });
			if (oCurrentReport != null)
			{
				Heading = oCurrentReport.Name;
				Description = oCurrentReport.Description;
			}
			AppendButton(new HyperLabel(new __Usual[] { new __Symbol("CHOOSE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERATE") }), true);
			// Without a flag, the page shows only the heading, the description and the generate
			// button.
			if (oFlag != null)
			{
				DrawControls();
				// Static choices are filled only when the report has some and the project's report
				// manager is a ReportManager.
				if (oCurrentReport != null && !VulcanRTFuncs.Functions.Empty(oCurrentReport.StaticChoices) && this.oProject.ReportManager is ReportManager)
					((ReportManager)this.oProject.ReportManager).FillOptionToFlagWindow(this, oCurrentReport.StaticChoices, true);
			}
		}

		/// <summary>
		/// This is static because it runs as part of the base constructor call, before the instance
		/// is built. It returns null for a project or report of another type, a missing cache or an
		/// empty FlagNo.
		/// </summary>
		private static FlagCache _ReportFlag(object oProject, object oReport)
		{
			Project oPrj = oProject as Project;
			Report oRep = oReport as Report;
			if (oPrj == null || oRep == null || oPrj.ReportWindowCache == null || VulcanRTFuncs.Functions.Empty(oRep.FlagNo))
				return null;
			return oPrj.ReportWindowCache.GetFlag(oRep.FlagNo);
		}

		// Properties
		public virtual String Description { set{ oMultiLine.CurrentText = value; }  }
		public virtual String Heading { set{ oHeading.TextValue = value; }  }

		// Fields
		protected FixedIcon oFixedIcon;
		protected FixedText oHeading;
		protected MultiLineEdit oMultiLine;
		protected ReportViewWindow oReportViewWindow;
		protected Report oCurrentReport;
		protected Boolean lChooseButton;

		// Methods
		[ClipperCallingConvention(new string[] { })]
		public virtual void Choose(params __Usual[] a)
		{
			// This only writes a debug line; subclasses replace it to actually run the report.
			global::Library.Functions.DebugOutput("Please overwrite");
			return;
		}
		/// <summary>The report this page runs.</summary>
		public virtual Report CurrentReport
		{
			get { return oCurrentReport; }
		}
		public virtual void ShowChooseButton(Boolean lShow)
		{
			this.lChooseButton = lShow;
			return;
		}
	}
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ReportViewExportOptionWindow : Torvoza.Galtenix.Reporting.ReportViewOptionWindow
	{
		public ReportViewExportOptionWindow(object oOwner, object oProject, object oReport, object oReportViewWindow)
			: base(oOwner, oProject, oReport, oReportViewWindow)
		{
		}

		// Methods
		[ClipperCallingConvention(new string[] { })]
		public override void Choose(params __Usual[] a)
		{
			__Usual[] aManagerArgs;
			// Each click builds a new export manager for the project. The manager receives this
			// page and the report's static choices.
			aManagerArgs = new __Usual[1]{new __Usual(oProject)};
			XmlExportManager oExportManager;
			oExportManager = new XmlExportManager(aManagerArgs);
			__Usual[] aReportArgs;
			aReportArgs = new __Usual[2]{(__Usual)this, oCurrentReport.StaticChoices};
			oExportManager.RunReport(aReportArgs);
			return;
		}
	}
}
