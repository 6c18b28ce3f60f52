using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// A search over the dynamic data (specification) of a module, for the report and Excel export
    /// option pages: one search attribute per shown field of the module's window cache (a
    /// separator before each flag); the kind names the window cache and makes the attribute
    /// (_NewAttribute: DynReportSearchAttribute for the report server's data tables,
    /// DynExcelSearchAttribute for the data columns of the Excel exporter's query). (oOwner, oProject)
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class DynFieldSearchViewWindow : AbstractSearchViewWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        protected DynFieldSearchViewWindow(params __Usual[] a) : base(a)
        {
        }

        /// <summary>The window cache whose fields are searched.</summary>
        protected abstract WindowCache _WindowCache { get; }

        /// <summary>A new attribute of the kind (its FieldCache is set afterwards).</summary>
        protected abstract DynamicFieldSearchAttribute _NewAttribute();

        [ClipperCallingConvention(new string[] { })]
        public override void BuildSearchFields(params __Usual[] a)
        {
            aSearchFields = new __Array();
            WindowCache oCache = oProject == null ? null : _WindowCache;
            if (oCache == null)
                return;
            foreach (__Usual uFlag in oCache.Flags)
            {
                FlagCache oFlag = (FlagCache)__Usual.ToObject(uFlag);
                Functions.AAdd(aSearchFields, new SearchSeparatorAttribute());
                foreach (__Usual uGroup in oFlag.Groups)
                {
                    foreach (__Usual uElement in ((GroupCache)__Usual.ToObject(uGroup)).Elements)
                    {
                        __Array aFields = ((GroupElementCache)__Usual.ToObject(uElement)).Fields;
                        if (aFields == null)
                            continue;
                        foreach (__Usual uField in aFields)
                        {
                            FieldCache oField = (FieldCache)__Usual.ToObject(uField);
                            if (!oField.IsGui)
                                continue;
                            DynamicFieldSearchAttribute oAttribute = _NewAttribute();
                            oAttribute.FieldCache = oField;
                            Functions.AAdd(aSearchFields, oAttribute);
                        }
                    }
                }
            }
        }
    }

    /// <summary>Article specification search of a PDF report's options (article data on the report server).</summary>
    public class ArticleReportSearchViewWindow : DynFieldSearchViewWindow
    {
        public ArticleReportSearchViewWindow(params __Usual[] a) : base(a) { }
        protected override WindowCache _WindowCache { get { return oProject.ArticleWindowCache; } }
        protected override DynamicFieldSearchAttribute _NewAttribute() { return new DynReportSearchAttribute(oProject, ""); }
    }

    /// <summary>Room requirement (RFP) search of a PDF report's options.</summary>
    public class RfpReportSearchViewWindow : DynFieldSearchViewWindow
    {
        public RfpReportSearchViewWindow(params __Usual[] a) : base(a) { }
        protected override WindowCache _WindowCache { get { return oProject.RFPWindowCache; } }
        protected override DynamicFieldSearchAttribute _NewAttribute() { return new DynReportSearchAttribute(oProject, ""); }
    }

    /// <summary>Surface treatment (finishes) search of a PDF report's options.</summary>
    public class RoomSurfaceTreatmentReportSearchViewWindow : DynFieldSearchViewWindow
    {
        public RoomSurfaceTreatmentReportSearchViewWindow(params __Usual[] a) : base(a) { }
        protected override WindowCache _WindowCache { get { return oProject.RoomSurfaceTreatmentWindowCache; } }
        protected override DynamicFieldSearchAttribute _NewAttribute() { return new DynReportSearchAttribute(oProject, ""); }
    }

    /// <summary>Article specification restriction of an Excel export (data columns "a…" of ArticleExcelExporter).</summary>
    public class ArticleExcelSearchViewWindow : DynFieldSearchViewWindow
    {
        public ArticleExcelSearchViewWindow(Vulcan.VO.Window oOwner, Project oProject) : base(new __Usual[] { oOwner, new __Usual(oProject) }) { }
        protected override WindowCache _WindowCache { get { return oProject.ArticleWindowCache; } }
        protected override DynamicFieldSearchAttribute _NewAttribute() { return new DynExcelSearchAttribute(oProject, "", "a"); }
    }

    /// <summary>Room requirement (RFP) restriction of an Excel export (data columns "f…" of the room exporters).</summary>
    public class RfpExcelSearchViewWindow : DynFieldSearchViewWindow
    {
        public RfpExcelSearchViewWindow(Vulcan.VO.Window oOwner, Project oProject) : base(new __Usual[] { oOwner, new __Usual(oProject) }) { }
        protected override WindowCache _WindowCache { get { return oProject.RFPWindowCache; } }
        protected override DynamicFieldSearchAttribute _NewAttribute() { return new DynExcelSearchAttribute(oProject, "", "f"); }
    }

    /// <summary>Surface treatment restriction of an Excel export (data columns "f…" of RoomSurfaceTreatmentExcelExporter).</summary>
    public class RoomSurfaceTreatmentExcelSearchViewWindow : DynFieldSearchViewWindow
    {
        public RoomSurfaceTreatmentExcelSearchViewWindow(Vulcan.VO.Window oOwner, Project oProject) : base(new __Usual[] { oOwner, new __Usual(oProject) }) { }
        protected override WindowCache _WindowCache { get { return oProject.RoomSurfaceTreatmentWindowCache; } }
        protected override DynamicFieldSearchAttribute _NewAttribute() { return new DynExcelSearchAttribute(oProject, "", "f"); }
    }
}
