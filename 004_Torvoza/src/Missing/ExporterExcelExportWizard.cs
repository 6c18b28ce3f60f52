/*
 * Couples an Excel export wizard to one exporter per kind of data. The constructor builds an
 * exporter only to read its attribute list for the column page, then adds two pages in fixed
 * order: ExcelExportOptionWindow for restrictions, then the column grid. Generate copies the
 * chosen filter and columns into oConfig, starts Excel, builds a second exporter for the actual
 * run, marks its attributes by matching column names, and exports. Each sealed subclass only
 * chooses the ExportType, the exporter class with the window cache it reads, and optionally a
 * specification choose method; without that method the restriction page draws no controls and the
 * filter stays empty.
 */
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Wpf.Controls;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Lang = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// The restriction page of an export wizard: the options chosen on it go into the export's
    /// filter (CreateItemExportOptions keeps the labels the exporters read). (oOwner, oProject,
    /// cHeader, cDescription)
    /// </summary>
    public class ExcelExportOptionWindow : ExportOptionWindow
    {
        /// <summary>
        /// Never null after construction: the constructor turns a null argument into "", so the
        /// Length tests below are safe.
        /// </summary>
        protected string cSpecificationMethod;

        /// <summary>
        /// cSpecificationMethod: the choose method of the export's specification restriction
        /// (CHOOSEARTICLESPESEFICATION, CHOOSERFPSPESEFICATION, CHOOSEROOMSURFACETREATMENTSPESEFICATION) —
        /// its search result becomes option "Specification", which the dynamic-data exporters restrict
        /// by; "" for an export without one.
        /// </summary>
        public ExcelExportOptionWindow(Window oOwner, Project oProject, string cHeader, string cDescription, string cSpecificationMethod)
            : base(oOwner, oProject, null, new TabWindowDrawerProperties())
        {
            this.cHeader = cHeader;
            this.cDescription = cDescription;
            // Coalescing null to "" lets every caller pass null for a wizard without a
            // specification restriction.
            this.cSpecificationMethod = cSpecificationMethod ?? "";
            // Controls are drawn only when there is a choose method; otherwise the page stays
            // blank and GetFilter sees ControlsDrawn as it was left.
            if (this.cSpecificationMethod.Length > 0)
                DrawControls();
        }

        /// <summary>The specification row: its text (set by the choose method) and the button that runs the search.</summary>
        [ClipperCallingConvention(new string[] { })]
        public override void DrawControls(params __Usual[] a)
        {
            // The same guard is repeated here because DrawControls is a public override that can
            // be called from outside the constructor.
            if (cSpecificationMethod.Length == 0)
                return;
            FieldCache oField = new FieldCache();
            // The label "Specification" becomes the option name that the filter extraction reports
            // for this row.
            oField.Label = "Specification";
            // The field's calculate function is the choose method, so the button and the field
            // refer to the same search.
            oField.CalculateFunction = cSpecificationMethod;
            GUIElementText oText = new GUIElementText();
            oText.FieldCache = oField;
            GUIElementButton oButton = new GUIElementButton(new __Usual[] { cSpecificationMethod, 1, Lang.GetLang("LANG_CHOOSE"), "" });
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            oDrawer.Add(new __Usual[] { Lang.GetLang("LANG_SPECIFICATION"), new __Array(new __Usual[] { new __Usual(oText), new __Usual(oButton) }) });
            oDrawer.Draw(this, new Point(new __Usual[] { 10, (int)VulcanRTFuncs.Functions.IVarGet(this.CanvasArea, "Height") - 10 }));
            // Only the text element is registered in oGUIElementCollection; the button is drawn
            // but not collected, so the text's value is what the page contributes.
            oGUIElementCollection = new GUIElementCollection(new __Array(new __Usual[] { new __Usual(oText) }));
        }
    }

    /// <summary>
    /// An export wizard over one of the 014 Excel exporters (the kind makes it: _CreateExporter):
    /// page 1 the restrictions, page 2 the columns (the exporter's attributes, ExcelExportGridListViewDialog);
    /// Generate runs the export with the chosen columns and options into Excel, as the exporters
    /// are joined (StartExcel, BuildExportAttributes, PerformExport, ShowExcel).
    /// </summary>
    public abstract class ExporterExcelExportWizard : ExcelExportWizard
    {
        /// <summary>
        /// This exporter is built once in the constructor and is used only for the column list,
        /// ExporterCanNotRun and ExporterType; Generate does not run it.
        /// </summary>
        protected ExcelExporter oExporter;
        protected ExportOptionWindow oRestrictionWin;
        protected ExcelExportGridListViewDialog oListView;

        /// <summary>
        /// Calls the virtual _CreateExporter and _SpecificationMethod while the object is still
        /// being constructed, so their overrides must not rely on fields that subclasses set in
        /// their own constructors.
        /// </summary>
        protected ExporterExcelExportWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow, ExportType oExportType)
            : base(oOwner, oProject, oReportWindow)
        {
            // oConfig must exist before the pages are built; Generate later fills in its Filter
            // and IncludedColumns.
            oConfig = new ExportConfiguration(oProject, true, oExportType);
            // oExcel comes from the base wizard, which has already been constructed; Excel itself
            // is not started until Generate.
            oExporter = _CreateExporter(oProject, oExcel);
            oExporter.BuildExportAttributes();
            var aColumns = new ObservableCollection<IAttributeDefinition>();
            // The column page gets a new collection filled from this exporter's attributes, so the
            // page and the exporter do not share a list.
            oExporter.FillExportAttributeCollection(aColumns);
            oRestrictionWin = new ExcelExportOptionWindow(this, oProject, Lang.GetLang("LANG_RESTRICTIONS"), Lang.GetLang("LANG_EXPORT_RESTRICTIONS_DESC"), _SpecificationMethod);
            oListView = new ExcelExportGridListViewDialog(this, oProject, aColumns);
            oListView.Header = Lang.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE");
            oListView.Description = Lang.GetLang("LANG_CHOOSE_FIELDS_TO_INCLUDE_DESC");
            // Page order matters: restrictions are page 1 and columns page 2, matching the two
            // pages described for the wizard.
            BuildWizard(new __Array(new __Usual[] { new __Usual(oRestrictionWin), new __Usual(oListView) }));
        }

        /// <summary>The choose method of the kind's specification restriction ("" for none; see ExcelExportOptionWindow).</summary>
        protected virtual string _SpecificationMethod
        {
            // With "" the restriction page draws no specification row.
            get { return ""; }
        }

        /// <summary>The exporter of the kind, writing into oExcel.</summary>
        protected abstract ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel);

        public override ExportOptionWindow RestrictionWin
        {
            get { return oRestrictionWin; }
        }

        public override ExcelExportGridListViewDialog ListView
        {
            get { return oListView; }
        }

        public override bool ExporterCanNotRun
        {
            // Asks the exporter built in the constructor, not the one Generate creates.
            get { return oExporter.ExporterCanNotRun; }
        }

        /// <summary>The options chosen on the restriction page ("&amp;label=value" …; "" when it shows none).</summary>
        protected override string GetFilter()
        {
            // The filter stays "" when the project's ReportManager is not a ReportManager, because
            // the as-cast then yields null.
            ReportManager oManager = oProject.ReportManager as ReportManager;
            return oManager == null || !oRestrictionWin.ControlsDrawn ? "" : oManager.ExtractOptionsFromFlagWindow(oRestrictionWin);
        }

        protected override string[] GetIncludedColumns()
        {
            // The column names returned here are compared with each attribute's SelectName in
            // Generate.
            return oListView.GetIncludedColumns();
        }

        public override void Generate()
        {
            // The filter and the columns are read from the pages before Excel starts, so the run
            // works from a snapshot of the user's choices.
            oConfig.Filter = GetFilter();
            oConfig.IncludedColumns = GetIncludedColumns();
            // Stores the restriction page's labelled options under the exporter's type, where the
            // exporters read them during the run.
            CreateItemExportOptions(oRestrictionWin, oExporter.ExporterType);
            oExcel.StartExcel();
            // Runs only after StartExcel, so the template file check happens with Excel already
            // open.
            CheckTemplateFileProperties();
            // The run uses a fresh exporter on the started oExcel. Its attributes are separate
            // objects from those shown on the column page, so inclusion is copied over by name in
            // the loop below.
            ExcelExporter oRun = _CreateExporter(oProject, oExcel);
            oRun.BuildExportAttributes();
            var aRunColumns = new ObservableCollection<IAttributeDefinition>();
            // Example: IncludedColumns {"A","B"}. An attribute with SelectName "B" gets IndexOf 1,
            // which is ≥ 0, so it is included. One named "C" gets -1 and keeps whatever IsIncluded
            // value BuildExportAttributes gave it.
            oRun.FillExportAttributeCollection(aRunColumns);
            // The chosen columns are included, as the column chooser ticks them on the exporter's
            // attributes: a chosen item column is selected into the item table.
            foreach (ExportAttribute oColumn in aRunColumns)
                if (System.Array.IndexOf(oConfig.IncludedColumns, oColumn.SelectName) >= 0) oColumn.IsIncluded = true;
            // The second argument is null. Export settings come only from oConfig, which now
            // carries the filter and the columns.
            oRun.PerformExport(oConfig, null);
            // Called with true only after PerformExport returns. If an exception is thrown
            // earlier, this line is never reached.
            EndGenerate(true);
        }
    }

    public class Agreement2ExcelWizard : ExporterExcelExportWizard
    {
        public Agreement2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Agreement2Excel) { }
        /// <summary>
        /// Agreements, offers, orders and tenders all pass the project's TenderWindowCache to their
        /// exporter.
        /// </summary>
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new AgreementExcelExporter(oProject, oExcel, oProject.TenderWindowCache); }
    }

    public class Article2ExcelWizard : ExporterExcelExportWizard
    {
        public Article2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Article2Excel) { }
        /// <summary>
        /// Articles are the first of the three kinds that pass a choose method, so their
        /// restriction page shows a specification row.
        /// </summary>
        protected override string _SpecificationMethod { get { return "CHOOSEARTICLESPESEFICATION"; } }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new ArticleExcelExporter(oProject, oExcel); }
    }

    public class ExistingArticle2ExcelWizard : ExporterExcelExportWizard
    {
        public ExistingArticle2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.ExistingArticle2Excel) { }
        /// <summary>
        /// No specification method and no window cache: the restriction page stays blank and
        /// GetFilter returns "".
        /// </summary>
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new ExistingArticleExcelExporter(oProject, oExcel); }
    }

    public class ItemTemplateEquipment2ExcelWizard : ExporterExcelExportWizard
    {
        public ItemTemplateEquipment2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.ItemTemplateEquipment2Excel) { }
        /// <summary>
        /// Template and room equipment exporters read the project's ArticleInstanceWindowCache.
        /// </summary>
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new ItemTemplateEquipmentExcelExporter(oProject, oExcel, oProject.ArticleInstanceWindowCache); }
    }

    public class Offer2ExcelWizard : ExporterExcelExportWizard
    {
        public Offer2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Offer2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new OfferExcelExporter(oProject, oExcel, oProject.TenderWindowCache); }
    }

    public class Order2ExcelWizard : ExporterExcelExportWizard
    {
        public Order2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Order2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new OrderExcelExporter(oProject, oExcel, oProject.TenderWindowCache); }
    }

    public class Room2ExcelWizard : ExporterExcelExportWizard
    {
        public Room2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Room2Excel) { }
        /// <summary>
        /// Rooms pair the RFP specification search with the project's RFPWindowCache.
        /// </summary>
        protected override string _SpecificationMethod { get { return "CHOOSERFPSPESEFICATION"; } }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new RoomExcelExporter(oProject, oExcel, oProject.RFPWindowCache); }
    }

    public class RoomEquipment2ExcelWizard : ExporterExcelExportWizard
    {
        public RoomEquipment2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.RoomEquipment2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new RoomEquipmentExcelExporter(oProject, oExcel, oProject.ArticleInstanceWindowCache); }
    }

    public class RoomFunction2ExcelWizard : ExporterExcelExportWizard
    {
        public RoomFunction2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.RoomFunction2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new RoomFunctionExcelExporter(oProject, oExcel); }
    }

    public class RoomSurfaceTreatment2ExcelWizard : ExporterExcelExportWizard
    {
        public RoomSurfaceTreatment2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.RoomSurfaceTreatment2Excel) { }
        /// <summary>
        /// Surface treatments draw a specification row but pass no window cache to their exporter.
        /// </summary>
        protected override string _SpecificationMethod { get { return "CHOOSEROOMSURFACETREATMENTSPESEFICATION"; } }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new RoomSurfaceTreatmentExcelExporter(oProject, oExcel); }
    }

    public class RoomTemplateEquipment2ExcelWizard : ExporterExcelExportWizard
    {
        public RoomTemplateEquipment2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.RoomTemplateEquipment2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new RoomTemplateEquipmentExcelExporter(oProject, oExcel, oProject.ArticleInstanceWindowCache); }
    }

    public class StandardRoom2ExcelWizard : ExporterExcelExportWizard
    {
        public StandardRoom2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.StandardRoom2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new StandardRoomExcelExporter(oProject, oExcel); }
    }

    public class Tender2ExcelWizard : ExporterExcelExportWizard
    {
        public Tender2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Tender2Excel) { }
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new TenderExcelExporter(oProject, oExcel, oProject.TenderWindowCache); }
    }

    public class Tida2ExcelWizard : ExporterExcelExportWizard
    {
        public Tida2ExcelWizard(Window oOwner, Project oProject, ReportViewWindow oReportWindow) : base(oOwner, oProject, oReportWindow, ExportType.Tida2Excel) { }
        /// <summary>
        /// Like most kinds, no override of _SpecificationMethod, so the restriction page draws
        /// nothing.
        /// </summary>
        protected override ExcelExporter _CreateExporter(Project oProject, IExcelWrapper oExcel) { return new TidaExcelExporter(oProject, oExcel); }
    }
}
