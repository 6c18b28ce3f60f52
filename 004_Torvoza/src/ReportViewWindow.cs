/*
 * Shows the reports module as a split window, with a tree of reports on the left and a right pane
 * that depends on the tree item selected. An Excel export gets an export wizard, a report gets an
 * option window, and a plain level gets a heading and description window. Tree notifications
 * (LevelItemChanged, LevelItemUpdated) lead into SelectReport, which tears down the previous
 * right-pane client before it builds a new one. Copy and edit actions work on the tree's selected
 * item, open WPF modal dialogs or run SQL, and then add or update that item in the tree. Export
 * wizards are kept in a list so they can be destroyed when another item is selected and when this
 * window is destroyed.
 */
#pragma warning disable 105
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Windows.Forms;

using VulcanRTFuncs;
using PushButton = Vulcan.VO.PushButton;
using Array = System.Array;
using Usual = Vulcan.__Usual;

using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Library;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.MVVM;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Wpf;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.Excel;
using Excel = Torvoza.Galtenix.Excel;
using Torvoza.Galtenix.Reporting;
using Torvoza.Galtenix;
using Pointer = Vulcan.VO.Pointer;


[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ReportViewWindow : FixedSplitWindow {
	private Project oProject;

	private ImageList oImages;

	private ReportTreeWindow oTreeWindow;

	/// <summary>
	/// Right-pane client for Report items. It is null until a Report is first selected, and it is
	/// destroyed and rebuilt on each later Report selection.
	/// </summary>
	private ReportViewOptionWindow oOptionWindow;
	private DialogWindow oRootWindow;
	private ReportLevelWindow oReportLevelWindow;
	/// <summary>
	/// Read only when a PDFOptionWindow is built, so a change affects only the next Report
	/// selection.
	/// </summary>
	private bool lShowOption = false;
	/// <summary>
	/// Every Add is preceded by DestroyExportWizards, so after each add the list holds a single
	/// wizard.
	/// </summary>
	private IList<ExcelExportWizard> oExportWizards;

	/// <summary>The report module window: the report tree (PDF, Excel, Word and other reports) on the left, the selected report's options or export wizard on the right. (oOwner, oProject)</summary>
	[ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ReportViewWindow(params Usual[] a) : base(a)
	{
		// a[1] is the project, matching the second name in the calling convention.
		oProject = (Project)Usual.ToObject(a[1]);
		Caption = Language.GetLang("LANG_REPORTS");
		oExportWizards = new List<ExcelExportWizard>();
		oReportLevelWindow = new ReportLevelWindow(this);
		oTreeWindow = new ReportTreeWindow(this, new Usual(oProject));
		// The tree is filled before it is placed in the left pane.
		oTreeWindow.BuildReportTreeView();
		SetPaneClient(oTreeWindow, PANE.LEFT);
	}

public virtual void CreateReportCopy()
{
	var oReport = (Report)Vulcan.__Usual.ToObject(oTreeWindow.GetSelectedItem().Value);
	
	Report oReportCopy;
	
	// INSERT ... SELECT copies the selected report's row under a new id, with created_by set to
	// the current user name. The parameters bind in order: user name first, then the source
	// report_id. RETURNING yields the new id.
	SQLQuery oQuery = new SQLQuery(oProject.Connection, 
		  "INSERT INTO report (xsl_path, name, static_choices, parent, flag_no, " 
		+ "module, description, xsl_template, design_template, built_in, xsl_template_filename, "
		+ "design_template_filename, shared, created_by) "
		+ "(SELECT xsl_path, name, static_choices, parent, flag_no, module, description, "
		+ "xsl_template, design_template, built_in, xsl_template_filename, "
		+ "design_template_filename, shared, ? "
		+ "FROM report WHERE report_id = ?) RETURNING report_id", new Vulcan.__Array(new Vulcan.__Usual[] { oProject.User.UserName, oReport.ID }), false);
	
	// If the insert fails or returns no row, nothing is added to the tree.
	if(!(oQuery.Success) || oQuery.EOF)
	{
		oQuery.Close();
	}
	else
	{
		int iReportID = oQuery.FieldGetIntByName("report_id");
		
		oQuery.Close();
		
		// Re-reads the new row so the copy loads with the creator's full name joined from users.
		oQuery = new SQLQuery(oProject.Connection, "SELECT report.*, users.first_name || ' ' ||users.last_name as created_by_fullname FROM report LEFT JOIN users ON (report.created_by = users.username) WHERE report_id=?", new Vulcan.__Array(new Vulcan.__Usual[] { iReportID }), false);
		
		if(!oQuery.Success || oQuery.EOF)
		{
			oQuery.Close();
		}
		else
		{
			// Starts with the original name; Load then fills the remaining fields from the query
			// row.
			oReportCopy = new Report(iReportID, oReport.Name, oProject);
			
			oReportCopy.Load(oQuery);
			
			// Keeps the copy under the same tree parent as the original.
			oReportCopy.ParentStrId = oReport.ParentStrId;
			
			oReportCopy.TreeImageIndex = 4;
			
			oQuery.Close();
			oTreeWindow.AddLevelItem(oReportCopy);
		}
	}
}

public virtual void DeleteReport(Report oReport)
{
	// Removes whichever level item is currently selected in the tree.
	oTreeWindow.DeleteLevelItem();
}

public virtual void CreateExcelExportCopy()
{
	var oExport = (Torvoza.Galtenix.Classes.Excel.ExcelExport)Vulcan.__Usual.ToObject(oTreeWindow.GetSelectedItem().Value);
	
	// The copy goes through EditExcelExport, so it reaches the tree only through that method's
	// new-export branch.
	EditExcelExport(oExport.CreateCopy());
}

public virtual void EditExcelExport()
{
	EditExcelExport((Torvoza.Galtenix.Classes.Excel.ExcelExport)Vulcan.__Usual.ToObject(oTreeWindow.GetSelectedItem().Value));
}

public virtual void EditExcelExport(Torvoza.Galtenix.Classes.Excel.ExcelExport oExport)
{
	// Captured before the dialog so the later branches follow the state on entry.
	bool isNewExport = oExport.IsNew;
	
	// Only new exports need the save confirmation; existing ones go straight to the dialog.
	if (!isNewExport || Library.Functions.YesNoBox(Language.GetLang("LANG_NEW_SAVE_REPORT"), Language.GetLang("LANG_CREATE_NEW_EXCEL_EXPORT_WARNING"), this))
	{
		var viewModel = new NewExcelExportViewModel(oExport);
		
		if ( Torvoza.Wpf.WpfUtil.ShowModalDialog(new Torvoza.Galtenix.View.NewExcelExportWindow(), viewModel)) 
		{
			// Copies the name and description from the edited configuration onto the tree item.
			oExport.Name = oExport.ExportConfiguration.Name;
			oExport.Description = oExport.ExportConfiguration.Description;
			
			if(isNewExport)
			{
				oTreeWindow.AddLevelItem(oExport);
			}
			else
			{
				// Hourglass while the tree node is updated and the right pane is rebuilt for the
				// edited export.
				Pointer = new Pointer(SCREEN.ARROWHOURGLASS);
				oTreeWindow.UpdateLevelItem(oExport);
				SelectReport(oExport);
                Pointer = new Pointer(SCREEN.ARROW);
			
			}
		}
		else if (!isNewExport)
		{	// restore the configuration from database
			// When the dialog is cancelled for an existing export, the configuration is reloaded
			// and a fresh wizard is built from it, so edits made in the dialog do not stay on
			// screen.
			Torvoza.Galtenix.Excel.ExcelExportWizard oWizard;
			ExportConfiguration oExportConfig = oExport.ExportConfiguration;
			oExportConfig.Reload();
	
			// Wizards are destroyed here and removed from the list before a new one is made.
			DestroyExportWizards();
			
			oWizard = this.CreateExportWizard(oExportConfig.ExportType);
			oExportWizards.Add(oWizard);

			// An empty or null filter leaves the wizard's restriction window as it was created.
			if (!string.IsNullOrEmpty(oExportConfig.Filter)) 
			{
				((ReportManager)oProject.ReportManager).FillOptionToFlagWindow(oWizard.RestrictionWin, oExportConfig.Filter, false);
			}
			
			oWizard.ListView.RestoreIncludedColumns(oExportConfig.IncludedColumns);			
			
			SetPaneClient(oWizard, PANE.RIGHT);
		}
	}
}


	[ClipperCallingConvention]
	public override Usual Destroy(params Usual[] args)
	{
		// Wizards are destroyed before the base window so none outlive their host.
		this.DestroyExportWizards();
		
		Usual ret = base.Destroy();
		
	
		return ret;
	}
public virtual void EditCurrentReport()
{
	var oReport = (Report)Vulcan.__Usual.ToObject(oTreeWindow.GetSelectedItem().Value);

	EditReport(oReport);
}

public virtual void DeleteExcelExport()
{
	oTreeWindow.DeleteLevelItem();
}

/// <summary>
/// An edit in the tree rebuilds the right pane for that item.
/// </summary>
public virtual void LevelItemUpdated(LevelItem oLevelItem)
{
	SelectReport((ReportLevel) oLevelItem);
}

public virtual void EditReport(Report oReport)
{
	// For a new report, the option window's current choices are appended to StaticChoices. For an
	// existing one, they are saved in sNewCheckBoxData, because SelectReport later replaces
	// oOptionWindow and the saved choices are refilled into the new window.
	bool oIsNewReport = oReport.IsNew;
	string sNewCheckBoxData = "";
	LevelItem oParentTemp;
	
	if(!oIsNewReport || Library.Functions.YesNoBox(Language.GetLang("LANG_NEW_SAVE_REPORT"), Language.GetLang("LANG_CREATE_NEW_REPORT_WARNING"), this))
	{
		var _reportManager = (JrxmlReportManager)oProject.ReportManager;
		if(oIsNewReport)
		{
			oReport.StaticChoices += _reportManager.ExtractOptionsFromFlagWindow((DynamicFlagWindow)oOptionWindow);
		}
		else
		{
			sNewCheckBoxData = _reportManager.ExtractOptionsFromFlagWindow((DynamicFlagWindow)oOptionWindow);
		}
		
		//Parent before editing
		oParentTemp = oReport.Parent;
		
		var viewModel = new NewReportViewModel(oReport, oTreeWindow.CustomPDFLevel);
		
		if ( Torvoza.Wpf.WpfUtil.ShowModalDialog(new Torvoza.Galtenix.View.NewReportWindow(), viewModel)) 
		{
			// Custom reports get "PDFCUSTOM" plus the parent id. For example, ParentID 12 gives
			// "PDFCUSTOM12", and with no parent it is just "PDFCUSTOM".
			oReport.ParentStrId = "PDFCUSTOM" + (oReport.Parent != null ? VulcanRTFuncs.Functions.AsString(oReport.ParentID) : "");
			oReport.TreeImageIndex = 4;
            
            // Child lists change only when the dialog changed the parent: the old parent drops the
            // report and the new one, if any, appends it.
            if(oParentTemp != null && oParentTemp != oReport.Parent)
            {
                oParentTemp.RemoveChild(oReport);
            }
            
            if(oReport.Parent != null  &&  oParentTemp != oReport.Parent)
            {
                oReport.Parent.AppendChild(oReport);
            }
            
			if(oIsNewReport)
			{
				oTreeWindow.AddLevelItem(oReport);
			}
			else
			{
				Pointer = new Pointer(SCREEN.ARROWHOURGLASS);
				oTreeWindow.UpdateLevelItem(oReport);
                
				SelectReport(oReport);
				// Runs after SelectReport so the choices go into the freshly built option window.
				_reportManager.FillOptionToFlagWindow((DynamicFlagWindow)oOptionWindow, sNewCheckBoxData, false);
				Pointer = new Pointer(SCREEN.ARROW);
			}
		}
	}
}

/// <summary>
/// Write-only flag consumed by SelectReport when it builds a PDFOptionWindow.
/// </summary>
public virtual bool ShowOption
{
	set
	{
		lShowOption = value;
	}
}

public virtual ReportViewOptionWindow OptionWindow
{
	get
	{
		return oOptionWindow;
	}
}

public virtual void LevelItemChanged(LevelItem oLevelItem)
{
	ReportLevel oReport = (ReportLevel) oLevelItem;
	
	Pointer = new Pointer(SCREEN.ARROWHOURGLASS);

	SelectReport(oReport);

    // SelectReport has just swapped the right pane, so focus is sent back to the tree when there
    // is one.
    if(!VulcanRTFuncs.Functions.Empty(oTreeWindow))
    {
		oTreeWindow.TreeView.SetFocus();
    }
	
	Pointer = new Pointer(SCREEN.ARROW);
}

public virtual void SelectReport(ReportLevel oReport)
{
	// The order of tests matters: the ReportLevel branch is reached only when the item is neither
	// an ExcelExport nor a Report.
	if(oReport is ExcelExport)
	{
		Pointer = new Pointer(SCREEN.ARROWHOURGLASS);
		
		// The previous wizards are destroyed and cleared before the new one is created and added.
		DestroyExportWizards();
	
		Excel.ExcelExportWizard oWizard;
		ExcelExport oExport = (ExcelExport)oReport;
		oWizard = this.CreateExportWizard(oExport.ExportConfiguration.ExportType);
		oWizard.SetExportConfiguration(oExport.ExportConfiguration);
	
		oExportWizards.Add(oWizard);
			
		SetPaneClient(oWizard, PANE.RIGHT);
	
		Pointer = new Pointer(SCREEN.ARROW);
	}
	else if(oReport is Report)
	{
		
		// The old option window is destroyed before a new one takes the right pane.
		if(oOptionWindow != null)
		{
			oOptionWindow.Destroy();
			oOptionWindow = null;
		}

		// Items implementing IReportInfo get the export option window; other reports get the PDF
		// option window, which also receives lShowOption.
		if(oReport is IReportInfo)
		{
			oOptionWindow = new ReportViewExportOptionWindow(this, oProject, oReport, this);
		}
		else
		{
			oOptionWindow = new PDFOptionWindow(this, oProject, oReport, this, this.lShowOption);
		}

		
		
		SetPaneClient(OptionWindow, PANE.RIGHT);
	}
	else if(oReport is ReportLevel)
	{
		// Plain levels reuse one window built in the constructor, updating only its heading and
		// description.
		oReportLevelWindow.Heading = (oReport).Name;
		oReportLevelWindow.Description = oReport.Description;
		
		SetPaneClient(oReportLevelWindow, PANE.RIGHT);
	}
	else
	{
		Library.Functions.DebugOutput("Unknown input");
	
	}
}


/// <summary>
/// Maps each ExportType to its wizard class, built with the owner window, the project and this
/// window; any other type returns null.
/// </summary>
private Excel.ExcelExportWizard CreateExportWizard(ExportType oExportType)
{
	if (oExportType == ExportType.Agreement2Excel)
	{
		return new Excel.Agreement2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.Article2Excel)
	{
		return new Excel.Article2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.ExistingArticle2Excel)
	{
		return new Excel.ExistingArticle2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.ItemTemplateEquipment2Excel)
	{
		return new Excel.ItemTemplateEquipment2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.Offer2Excel)
	{
		return new Excel.Offer2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.Order2Excel)
	{
		return new Excel.Order2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.Room2Excel)
	{
		return new Excel.Room2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.RoomEquipment2Excel)
	{
		return new Excel.RoomEquipment2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.RoomFunction2Excel)
	{
		return new Excel.RoomFunction2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.RoomSurfaceTreatment2Excel)
	{
		return new Excel.RoomSurfaceTreatment2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.RoomTemplateEquipment2Excel)
	{
		return new Excel.RoomTemplateEquipment2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.StandardRoom2Excel)
	{
		return new Excel.StandardRoom2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}	
	else if (oExportType == ExportType.Tender2Excel)
	{
		return new Excel.Tender2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else if (oExportType == ExportType.Tida2Excel)
	{
		return new Excel.Tida2ExcelWizard((Vulcan.VO.Window)Vulcan.__Usual.ToObject(this.Owner), this.oProject, this);
	}
	else
	{
		return null;
	}
}

private void DestroyExportWizards()
{
	// Destroys each tracked wizard, then empties the list so the next add starts from zero.
	if (oExportWizards.Count > 0) 
	{
		foreach(Excel.ExcelExportWizard oWizard in oExportWizards)
		{
			oWizard.Destroy();
		}
		oExportWizards.Clear();
	}
}

}
