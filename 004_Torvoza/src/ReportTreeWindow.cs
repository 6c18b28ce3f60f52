/*
 * Builds and runs a report tree window. The window loads report levels, reports, Excel export
 * configurations and other exports from the project database, and arranges them under fixed root
 * nodes. A user's per-module rights, where a value below 4 grants access, decide which rows are
 * queried and which static Excel entries appear. Selection changes update the window's own edit
 * mode and are also forwarded to the owning report view window. BuildReportTreeView must run
 * before CustomPDFLevel holds a value.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Windows.Forms;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class ReportTreeWindow : LevelItemTreeWindow
{
	/// <summary>
	/// Owning report view window, taken from the first constructor argument; it is null when that
	/// argument is missing or is another type, and selection forwarding is then skipped.
	/// </summary>
	protected ReportViewWindow oReportViewWindow;
	/// <summary>
	/// Root node for non-built-in PDF reports, created in BuildReportTreeView and exposed through
	/// CustomPDFLevel; it stays null until that method runs.
	/// </summary>
	protected ReportLevel oCustomPDFLevel;

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
	public ReportTreeWindow(params __Usual[] a) : base(a)
	{
		// Only the first argument, oOwner, is read here; the whole array still goes to the base
		// constructor.
		oReportViewWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as ReportViewWindow : null;
	}

	/// <summary>A new selection: the tree's own edit state (LevelItemChanged) and the report window's right pane.</summary>
	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
	public override __Usual TreeViewSelectionChanged(params __Usual[] a)
	{
		// The base handler runs first, so GetSelectedLevelItem below sees the selection the base
		// class has just processed.
		base.TreeViewSelectionChanged(a);
		LevelItem oLevelItem = GetSelectedLevelItem();
		if (oLevelItem != null)
		{
			LevelItemChanged(oLevelItem);
			if (oReportViewWindow != null)
				oReportViewWindow.LevelItemChanged(oLevelItem);
		}
		return __Usual._NIL;
	}
	/// <summary>
	/// Fills the tree in a fixed order: built-in PDF, custom PDF, static Excel, custom Excel, then
	/// Word and Other exports. A failed query returns at once, so every group after it is left out.
	/// For example, if the export_configuration query fails, the PDF and static Excel groups have
	/// already been added, but custom Excel, Word and Other are not.
	/// </summary>
	public virtual void BuildReportTreeView()
	{
		bool oRoomEditing = false;
		Report oReport;
		ReportLevel oLevel;
		__Array aTopLevels = new __Array(new __Usual[0]);
		__Array aTopLevelsCustomReports = new __Array(new __Usual[0]);
		SQLQuery oSQL;
		User oUser;
		string oSQLWhere = "";
		string cSQLStatement = "";
		_Export oExport;
		ReportLevel oPDFReportLevel;
		oPDFReportLevel = new StaticReportLevel(Language.GetLang("LANG_PDF_REPORTS"), Language.GetLang("LANG_CHOOSE_PDF_REPORT_LONG"), "PDF");
           oPDFReportLevel.TreeImageIndex = 4;
		oCustomPDFLevel = new PdfStaticReportLevel(Language.GetLang("LANG_CUSTOM_PDF_REPORTS"), Language.GetLang("LANG_CUSTOM_PDF_REPORTS_LONG"), "PDFCUSTOM", oProject);
           oCustomPDFLevel.TreeImageIndex = 4;
		// Reads every report level ordered by name; each row becomes a ReportLevel that will hold
		// reports.
		oSQL = new SQLQuery(this.oProject.Connection, "SELECT * "+ "FROM report_level "+ "ORDER BY name", new __Array(new __Usual[] { (__Usual)this.oProject.Number }));
		if (!oSQL.Success)
		{
			oSQL.Close();
			return;
		}
		while (!oSQL.EOF)
		{
			oLevel = new ReportLevel(Library.Functions.FromDBToInt(oSQL.FieldGetByName("level_id")), Library.Functions.FromDBToString(oSQL.FieldGetByName("name")), this.oProject);
			oLevel.Load(oSQL);
               oLevel.TreeImageIndex = 1;
               oLevel.TreeSelectedImageIndex = 2;
			// Built-in levels go under the PDF root and the rest under the custom PDF root, and
			// the two lists are kept apart so each report below is matched only within its own
			// list.
			if (oLevel.BuiltIn)
			{
				Functions.AAdd(aTopLevels, oLevel);
			}
			else
			{
				Functions.AAdd(aTopLevelsCustomReports, oLevel);
			}
			oSQL.Skip(1);
		}
		oSQL.Close();
		// Each level list is given its static root before any report is attached, so the lookups
		// below search these same arrays.
		LevelItem.BuildParentChildRelations(aTopLevels, oPDFReportLevel);
		LevelItem.BuildParentChildRelations(aTopLevelsCustomReports, oCustomPDFLevel);
		oUser = this.oProject.User;
		oSQLWhere = "";
		// Collects one module term for each right below 4 and joins the terms with OR. The flag
		// records whether a term is already present. For example, RoomRights 2, EquipmentRights 5
		// and TenderRights 1 give "module = 'room' OR module = 'purchase'".
		if (oUser.RoomRights < 4)
		{
			oSQLWhere = oSQLWhere + "module = 'room'";
			oRoomEditing = true;
		}
		if (oUser.EquipmentRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'equipment'";
			oRoomEditing = true;
		}
		if (oUser.RoomSurfaceTreatmentRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'surface_treatment'";
			oRoomEditing = true;
		}
		if (oUser.TenderRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'purchase'";
			oRoomEditing = true;
		}
		if (oUser.TdbRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'tdb'";
			oRoomEditing = true;
		}
		if (oUser.ConsignationRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'consignation'";
			oRoomEditing = true;
		}
		if (oUser.ConditionRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'condition'";
			oRoomEditing = true;
		}
		if (oUser.ItsRights < 4)
		{
			if (oRoomEditing)
			{
				oSQLWhere = oSQLWhere + " OR ";
			}
			oSQLWhere = oSQLWhere + "module = 'its'";
			oRoomEditing = true;
		}
		// With no accessible module, WHERE FALSE keeps the statement valid while it returns no
		// rows.
		if (!Functions.Empty(oSQLWhere))
		{
			oSQLWhere = "WHERE (" + oSQLWhere + ")";
		}
		else
		{
			oSQLWhere = "WHERE FALSE";
		}
		// The plain module filter in oSQLWhere is kept for the export query further down. Only
		// this copy adds the limit to built-in, shared or own reports.
		string cWhereCustom = oSQLWhere;
		cWhereCustom = cWhereCustom + " AND (built_in IS TRUE OR shared IS TRUE OR created_by=current_user)";
		oSQL = new SQLQuery(this.oProject.Connection, "SELECT report_id, parent, name, flag_no, xsl_path, static_choices, module, created_by, created_at, shared, xsl_template_filename, design_template_filename, description, built_in, users.first_name || ' ' ||users.last_name as created_by_fullname " + "FROM report " + "LEFT JOIN users ON (report.created_by = users.username) " + cWhereCustom + " ORDER BY parent, name", (__Array)null);
		if (!oSQL.Success)
		{
			oSQL.Close();
			return;
		}
		// The custom root is appended after BuildParentChildRelations, so it was not passed to
		// that call but can still be matched by the AScan below.
		Functions.AAdd(aTopLevelsCustomReports, this.oCustomPDFLevel);
		int nParent;
		while (!oSQL.EOF)
		{
			oReport = new Report(Library.Functions.FromDBToInt(oSQL.FieldGetByName("report_id")), Library.Functions.FromDBToString(oSQL.FieldGetByName("name")), this.oProject);
			oReport.Load(oSQL);
			if (oReport.BuiltIn)
			{
				// AScan returns a 1-based position, or 0 when no level's ID equals the report's
				// ParentID. The report is then skipped, and Skip must come before continue or the
				// loop would reread the same row forever.
				oReport.ParentStrId = "PDF" + ((string)(Functions.AsString(oReport.ParentID)));
				nParent = checked((int)Functions.AScan(aTopLevels, new ParentIdCodeblock(oReport)));
				if (nParent <= 0)
				{
					oSQL.Skip(1);
					continue;
				}
				// __GetElement is zero-based, so the 1-based AScan result is reduced by one.
				oLevel = (ReportLevel)__Usual.ToObject(aTopLevels.__GetElement((int)(nParent - 1)));
			}
			else
			{
				// A custom report with an empty ParentID gets ParentStrId "PDFCUSTOM", the same
				// string given to the custom root's constructor.
				oReport.ParentStrId = "PDFCUSTOM" + (Functions.Empty(oReport.ParentID) ? "" : Functions.AsString(oReport.ParentID));
				nParent = checked((int)Functions.AScan(aTopLevelsCustomReports, new ParentIdCodeblock(oReport)));
				if (nParent <= 0)
				{
					oSQL.Skip(1);
					continue;
				}
				oLevel = (ReportLevel)__Usual.ToObject(aTopLevelsCustomReports.__GetElement((int)(nParent - 1)));
			}
			oLevel.AppendChild(oReport);
			oReport.TreeImageIndex = 4;
			oSQL.Skip(1);
		}
		this.AddTopItemWithChilds(oPDFReportLevel);
		this.AddTopItemWithChilds(this.oCustomPDFLevel);
		// Walks the built-in levels from last to first. Any level with no REPORT descendant has
		// its tree item removed. The Empty check covers a level whose StrId has no item in the
		// tree.
		for (int n = checked((int)Functions.ALen(aTopLevels)); n >= 1; n -= 1)
		{
			__Array aChildReports = new __Array(new __Usual[0]);
			oLevel = (ReportLevel)__Usual.ToObject(aTopLevels.__GetElement((int)(n - 1)));
			oLevel.RecursiveGetChildrenLevelsOfType(aChildReports, new __Symbol("REPORT"));
			if (Functions.Empty(aChildReports))
			{
				TreeViewItem oTreeViewItem;
				oTreeViewItem = (TreeViewItem)__Usual.ToObject(this.oTreeView.GetItemAttributes(Functions.String2Symbol(oLevel.StrId)));
				if (!Functions.Empty(oTreeViewItem))
				{
					this.oTreeView.DeleteItem(oTreeViewItem);
				}
			}
		}
		// The static Excel entries are chosen by the same per-module rights as the SQL filters.
		ReportLevel oExcelLevel = new StaticExcelExportLevel(Language.GetLang("LANG_EXCEL_REPORTS"), Language.GetLang("LANG_EXCEL_REPORTS"), "STATIC_EXCEL_EXPORT_LEVEL");
           oExcelLevel.TreeImageIndex = 5;
           ReportLevel oCustomExcelLevel = new ProjectExcelExportLevel(this.oProject, Language.GetLang("LANG_CUSTOM_EXCEL_EXPORTS"), Language.GetLang("LANG_CUSTOM_EXCEL_EXPORTS_LONG"), "PROJECT_EXCEL_EXPORT_LEVEL");
           oCustomExcelLevel.TreeImageIndex = 5;
           if (oUser.RoomRights < 4)
		{
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_ROOM_AND_RFP"), Torvoza.Galtenix.Classes.Excel.ExportType.Room2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_STANDARD_ROOM"), Torvoza.Galtenix.Classes.Excel.ExportType.StandardRoom2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_FUNCTIONS"), Torvoza.Galtenix.Classes.Excel.ExportType.RoomFunction2Excel));
		}
		if (oUser.EquipmentRights < 4)
		{
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_ARTICLES"), Torvoza.Galtenix.Classes.Excel.ExportType.Article2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), Torvoza.Galtenix.Classes.Excel.ExportType.RoomEquipment2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_EQUIPMENT_IN_STANDARD_ROOM"), Torvoza.Galtenix.Classes.Excel.ExportType.RoomTemplateEquipment2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_EQUIPMENT_IN_ITEM_TEMPLATE"), Torvoza.Galtenix.Classes.Excel.ExportType.ItemTemplateEquipment2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_EXISTING_EQUIPMENT"), Torvoza.Galtenix.Classes.Excel.ExportType.ExistingArticle2Excel));
		}
		if (oUser.RoomSurfaceTreatmentRights < 4)
		{
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), Torvoza.Galtenix.Classes.Excel.ExportType.RoomSurfaceTreatment2Excel));
		}
		if (oUser.TenderRights < 4)
		{
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_TENDER"), Torvoza.Galtenix.Classes.Excel.ExportType.Tender2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_OFFER"), Torvoza.Galtenix.Classes.Excel.ExportType.Offer2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_AGREEMENT"), Torvoza.Galtenix.Classes.Excel.ExportType.Agreement2Excel));
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_ORDER"), Torvoza.Galtenix.Classes.Excel.ExportType.Order2Excel));
		}
		if (oUser.TdbRights < 4)
		{
			oExcelLevel.AppendChild(new Torvoza.Galtenix.Classes.Excel.ExcelExport(this.oProject, Language.GetLang("LANG_TIDA"), Torvoza.Galtenix.Classes.Excel.ExportType.Tida2Excel));
		}
		// The static Excel root is added only when at least one right allowed an entry, and it
		// starts collapsed.
		if (!Functions.Empty(oExcelLevel.Children))
		{
			this.AddTopItemWithChilds(oExcelLevel);
			this.oTreeView.Collapse(Functions.String2Symbol(oExcelLevel.StrId));
		}
		// Builds a second OR filter on excel_export_configuration.type, reusing the flag after
		// resetting it. Here ConsignationRights, not TenderRights, allows the Agreement, Offer and
		// Order types.
		cSQLStatement = "";
		oRoomEditing = false;
		if (oUser.RoomRights < 4)
		{
			cSQLStatement = cSQLStatement + "type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Room2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.StandardRoom2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.RoomFunction2Excel.ToString() + "'";
			oRoomEditing = true;
		}
		if (oUser.EquipmentRights < 4)
		{
			if (oRoomEditing)
			{
				cSQLStatement = cSQLStatement + " OR ";
			}
			cSQLStatement = cSQLStatement + "type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Article2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.RoomEquipment2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.RoomTemplateEquipment2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.ItemTemplateEquipment2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.ExistingArticle2Excel.ToString() + "'";
			oRoomEditing = true;
		}
		if (oUser.RoomSurfaceTreatmentRights < 4)
		{
			if (oRoomEditing)
			{
				cSQLStatement = cSQLStatement + " OR ";
			}
			cSQLStatement = cSQLStatement + "type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.RoomSurfaceTreatment2Excel.ToString() + "'";
			oRoomEditing = true;
		}
		if (oUser.TenderRights < 4)
		{
			if (oRoomEditing)
			{
				cSQLStatement = cSQLStatement + " OR ";
			}
			cSQLStatement = cSQLStatement + "type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Tender2Excel.ToString() + "'";
			oRoomEditing = true;
		}
		if (oUser.TdbRights < 4)
		{
			if (oRoomEditing)
			{
				cSQLStatement = cSQLStatement + " OR ";
			}
			cSQLStatement = cSQLStatement + "type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Tida2Excel.ToString() + "'";
			oRoomEditing = true;
		}
		if (oUser.ConsignationRights < 4)
		{
			if (oRoomEditing)
			{
				cSQLStatement = cSQLStatement + " OR ";
			}
			cSQLStatement = cSQLStatement + "type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Agreement2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Offer2Excel.ToString() + "' OR type = '" + Torvoza.Galtenix.Classes.Excel.ExportType.Order2Excel.ToString() + "'";
			oRoomEditing = true;
		}
		if (!Functions.Empty(cSQLStatement))
		{
			cSQLStatement = "WHERE (" + cSQLStatement + ")";
		}
		else
		{
			cSQLStatement = "WHERE FALSE";
		}
		// Custom Excel configurations are limited to shared ones or those created by the current
		// database user.
		cSQLStatement = cSQLStatement + " AND (shared IS TRUE OR created_by = current_user)";
		oSQL = new SQLQuery(this.oProject.Connection, "SELECT id, type, name, description, created_at, created_by, shared, filter, columns, template_file_name, sheet_no, data_start_cell, skip_writing_column_headers " + "FROM excel_export_configuration " + cSQLStatement + " ORDER BY name", (__Array)null);
		if (!oSQL.Success)
		{
			oSQL.Close();
			return;
		}
		Torvoza.Galtenix.Classes.Excel.ExportConfiguration oExportConfiguration;
		Torvoza.Galtenix.Classes.Excel.ExcelExport oExcelExport;
		while (!oSQL.EOF)
		{
			oExportConfiguration = new Torvoza.Galtenix.Classes.Excel.ExportConfiguration(this.oProject, false);
			oExportConfiguration.Load(oSQL);
			// Each loaded configuration becomes one child of the custom Excel root.
			oExcelExport = new Torvoza.Galtenix.Classes.Excel.ExcelExport(1, oExportConfiguration);
			oCustomExcelLevel.AppendChild(oExcelExport);
			oSQL.Skip(1);
		}
		// Unlike the static Excel, Word and Other roots, this root is added even when the query
		// returned no rows.
		this.AddTopItemWithChilds(oCustomExcelLevel);
		this.oTreeView.Collapse(Functions.String2Symbol(oCustomExcelLevel.StrId));
		ReportLevel oWordLevel;
		oWordLevel = new StaticReportLevel(Language.GetLang("LANG_WORD_REPORTS"), Language.GetLang("LANG_WORD_REPORTS"), "WORD");
		oWordLevel.TreeImageIndex = 6;
		ReportLevel oOtherLevel = new StaticReportLevel(Language.GetLang("LANG_OTHER_EXPORTS"), Language.GetLang("LANG_OTHER_EXPORTS"), "OTHER");
		oOtherLevel.TreeImageIndex = 1;
		oOtherLevel.TreeSelectedImageIndex = 2;
		// Reuses the module filter built for reports, without the built-in, shared or own
		// restriction.
		oSQL = new SQLQuery(this.oProject.Connection, "SELECT * FROM export " + oSQLWhere + " ORDER BY type, name", (__Array)null);
		if (!oSQL.Success)
		{
			oSQL.Close();
			return;
		}
		while (!oSQL.EOF)
		{
			oExport = new _Export(Library.Functions.FromDBToInt(oSQL.FieldGetByName("id")), Library.Functions.FromDBToString(oSQL.FieldGetByName("name")), this.oProject);
			oExport.Load(oSQL);
			oExport.ParentStrId = "PDF" + ((string)(Functions.AsString(oExport.ParentID)));
			// Only type WORDML goes under the Word root. Every other type goes under Other, and
			// ParentStrId is set to match the chosen root.
			if (oExport.cType == "WORDML")
			{
                   oExport.TreeImageIndex = 6;
				oExport.ParentStrId = "WORD";
				oWordLevel.AppendChild(oExport);
			}
			else
			{
                   oExport.TreeImageIndex = 3;
				oExport.ParentStrId = "OTHER";
				oOtherLevel.AppendChild(oExport);
			}
			oSQL.Skip(1);
		}
		// Word and Other roots are added only when they have children, and both start collapsed.
		if (!Functions.Empty(oWordLevel.Children))
		{
			this.AddTopItemWithChilds(oWordLevel);
			this.oTreeView.Collapse(Functions.String2Symbol(oWordLevel.StrId));
		}
		if (!Functions.Empty(oOtherLevel.Children))
		{
			this.AddTopItemWithChilds(oOtherLevel);
			this.oTreeView.Collapse(Functions.String2Symbol(oOtherLevel.StrId));
		}
	}
	public virtual Torvoza.Galtenix.Classes.ReportLevel CustomPDFLevel
	{
		get
		{
			return this.oCustomPDFLevel;
		}
	}
       /// <summary>
       /// Edit mode follows the selected item's Editable flag; the caller passes only a non-null
       /// item.
       /// </summary>
       public virtual void LevelItemChanged(Torvoza.Galtenix.Classes.LevelItem oLevelItem)
       {
           this.lUseEditMode = oLevelItem.Editable;
       }
	/// <summary>
	/// Match test used with AScan: it reads the "ID" instance variable of each candidate level and
	/// returns whether it equals the captured report's ParentID.
	/// </summary>
	private sealed class ParentIdCodeblock : Codeblock
	{
		private readonly Report oReport;
		internal ParentIdCodeblock(Report oReport) : base(1)
		{
			this.oReport = oReport;
		}
		public override __Usual Eval(params __Usual[] aArgs)
		{
			__Usual oParent = Codeblock._BlockArg(aArgs, 0);
			return (__Usual)(Functions.IVarGet(__Usual.ToObject(oParent), "ID") == (__Usual)oReport.ParentID);
		}
	}
}
