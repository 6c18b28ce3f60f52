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
	/// <summary>
	/// Base for report option windows; subclasses override Choose to run the report for
	/// oCurrentReport.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ReportViewOptionWindow : ReportOptionWindow
	{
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
			// Placeholder body: a subclass that does not override Choose only writes a debug line
			// and runs nothing.
			global::Library.Functions.DebugOutput("Please overwrite");
			return;
		}
		public virtual void ShowChooseButton(Boolean lShow)
		{
			// Only stores the flag; nothing in this class shows or hides a button from it.
			this.lChooseButton = lShow;
			return;
		}
	}
	/// <summary>
	/// Option window whose Choose runs the current report through an XML export for the project.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ReportViewExportOptionWindow : Torvoza.Galtenix.Reporting.ReportViewOptionWindow
	{
		// Methods
		[ClipperCallingConvention(new string[] { })]
		public override void Choose(params __Usual[] a)
		{
			__Usual[] aManagerArgs;
			// The export manager is built per call with the project as its only argument.
			aManagerArgs = new __Usual[1]{(__Usual)oProject};
			XmlExportManager oExportManager;
			oExportManager = new XmlExportManager(aManagerArgs);
			__Usual[] aReportArgs;
			// Passes this window and the report's static choices; oCurrentReport must be set
			// before Choose runs.
			aReportArgs = new __Usual[2]{(__Usual)this, oCurrentReport.StaticChoices};
			oExportManager.RunReport(aReportArgs);
			return;
		}
	}
}
