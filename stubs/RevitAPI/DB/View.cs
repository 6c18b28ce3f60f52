// Stand-in for the Revit API (host program): views, view types, image export and analysis display results.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType
    {
        Undefined = 0, FloorPlan = 1, EngineeringPlan = 115, AreaPlan = 116, CeilingPlan = 2, Elevation = 3, Section = 117, Detail = 118,
        ThreeD = 4, Schedule = 5, DraftingView = 10, DrawingSheet = 6, Legend = 11, Report = 8, ProjectBrowser = 7, SystemBrowser = 12,
        CostReport = 13, LoadsReport = 14, PresureLossReport = 15, PanelSchedule = 123, ColumnSchedule = 122, Walkthrough = 124, Rendering = 125, Internal = 214
    }

    public enum ViewFamily
    {
        Invalid, ThreeDimensional, Walkthrough, ImageView, Schedule, CostReport, QuantityReport, LoadsReport, PressureLossReport,
        Drafting, Legend, Sheet, PanelSchedule, GraphicalColumnSchedule, StructuralPlan, Elevation, Section, Detail, CeilingPlan, FloorPlan, AreaPlan
    }

    public enum ViewPlanType { FloorPlan = 1, CeilingPlan = 2 }

    public enum ViewDuplicateOption { Duplicate, AsDependent, WithDetailing }

    public class View : Element
    {
        public View()
        {
            ViewTemplateId = ElementId.InvalidElementId; AnalysisDisplayStyleId = ElementId.InvalidElementId; CanBePrinted = true; CropBox = new BoundingBoxXYZ();
            AddParameter(Parameter.BuiltIn(BuiltInParameter.VIEW_PHASE, ParameterType.Invalid, BuiltInParameterGroup.PG_PHASING, StorageType.ElementId, ElementId.InvalidElementId));
            AddParameter(Parameter.BuiltIn(BuiltInParameter.VIEW_DETAIL_LEVEL, ParameterType.Integer, BuiltInParameterGroup.INVALID, StorageType.Integer, (int)ViewDetailLevel.Coarse));
            AddParameter(Parameter.BuiltIn(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP, ParameterType.Invalid, BuiltInParameterGroup.INVALID, StorageType.ElementId, ElementId.InvalidElementId));
            AddParameter(Parameter.BuiltIn(BuiltInParameter.VIEW_TEMPLATE_FOR_SCHEDULE, ParameterType.Invalid, BuiltInParameterGroup.INVALID, StorageType.ElementId, ElementId.InvalidElementId));
        }
        public ViewType ViewType { get; set; }
        public string ViewName { get { return Name; } set { Name = value; } }
        public bool IsTemplate { get; set; }
        public Level GenLevel { get; set; }
        public BoundingBoxXYZ CropBox { get; set; }
        public bool CropBoxActive { get; set; }
        public bool CropBoxVisible { get; set; }
        public ElementId ViewTemplateId { get; set; }
        public ElementId AnalysisDisplayStyleId { get; set; }
        public bool CanBePrinted { get; set; }

        /// <summary>
        /// The option is ignored, so dependent and with-detailing duplicates are the same plain
        /// copy, unlike Revit. MemberwiseClone also leaves the copy sharing reference fields, such
        /// as CropBox, with the original.
        /// </summary>
        public ElementId Duplicate(ViewDuplicateOption option)
        {
            if (Document == null || !Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            var copy = (View)MemberwiseClone();
            copy.UniqueId = Guid.NewGuid().ToString();
            copy.Name = Name + " Copy 1";
            copy.IsTemplate = false;
            return Document.AddElement(copy).Id;
        }

        /// <summary>
        /// Each call builds a new manager, and SetCropRegionShape stores the shape only on that
        /// manager. The view's crop is therefore unchanged and a later manager does not see the
        /// shape, unlike Revit.
        /// </summary>
        public ViewCropRegionShapeManager GetCropRegionShapeManager() { return new ViewCropRegionShapeManager(this); }
    }

    public class ViewPlan : View
    {
        public ViewPlan()
        {
            AddParameter(Parameter.BuiltIn(BuiltInParameter.PLAN_VIEW_ELEMENT_AVOVE_CUT_HALFTONE, ParameterType.YesNo, BuiltInParameterGroup.INVALID, StorageType.Integer, 0));
        }

        public static ViewPlan Create(Document document, ElementId viewFamilyTypeId, ElementId levelId)
        {
            var type = document.GetElement(viewFamilyTypeId) as ViewFamilyType;
            var level = document.GetElement(levelId) as Level;
            if (type == null || level == null) throw new Autodesk.Revit.Exceptions.ArgumentException("Invalid view family type or level.");
            if (!document.IsModifiable) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return document.AddElement(new ViewPlan
            {
                Name = level.Name, GenLevel = level, TypeId = type.Id,
                ViewType = type.ViewFamily == ViewFamily.CeilingPlan ? ViewType.CeilingPlan : ViewType.FloorPlan
            });
        }
    }

    public class View3D : View
    {
        /// <summary>
        /// The view family type is neither looked up nor checked, whereas Revit throws
        /// ArgumentException for an id that is not a 3D view family type.
        /// </summary>
        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            if (!document.IsModifiable) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return document.AddElement(new View3D { Name = "{3D}", ViewType = ViewType.ThreeD, TypeId = viewFamilyTypeId });
        }
    }

    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily { get; set; }
    }

    public class ViewCropRegionShapeManager
    {
        readonly View view;
        internal ViewCropRegionShapeManager(View view) { this.view = view; }
        internal CurveLoop Shape { get; private set; }

        /// <summary>A crop shape is valid when it is a closed loop of at least three lines.</summary>
        public bool IsCropRegionShapeValid(CurveLoop boundary)
        {
            var curves = boundary.ToList();
            if (curves.Count < 3) return false;
            for (int i = 0; i < curves.Count; i++)
                if (!curves[i].GetEndPoint(1).IsAlmostEqualTo(curves[(i + 1) % curves.Count].GetEndPoint(0))) return false;
            return true;
        }

        public void SetCropRegionShape(CurveLoop boundary)
        {
            if (!IsCropRegionShapeValid(boundary)) throw new Autodesk.Revit.Exceptions.ArgumentException("The crop shape is not valid.");
            Shape = boundary;
        }

    }

    public enum ExportRange { CurrentView, VisibleRegionOfCurrentView, SetOfViews }
    public enum ImageFileType { BMP, JPEGLossless, JPEGMedium, JPEGSmallest, PNG, TARGA, TIFF }
    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }

    public class ImageExportOptions
    {
        readonly List<ElementId> views = new List<ElementId>();
        public ImageExportOptions() { PixelSize = 512; }
        public int PixelSize { get; set; }
        public ExportRange ExportRange { get; set; }
        public string FilePath { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public void SetViewsAndSheets(IList<ElementId> viewsAndSheets) { views.Clear(); views.AddRange(viewsAndSheets); }
        internal IList<ElementId> GetViewsAndSheets() { return views.ToList(); }
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    using Autodesk.Revit.DB;

    public class AnalysisResultSchema
    {
        public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public abstract class FieldDomainPoints { }
    public class FieldDomainPointsByUV : FieldDomainPoints
    {
        public FieldDomainPointsByUV(IList<UV> points) { Points = points.ToList(); }
        internal IList<UV> Points { get; private set; }
    }

    public class ValueAtPoint
    {
        public ValueAtPoint(IList<double> values) { Values = values.ToList(); }
        public IList<double> Values { get; private set; }
    }

    public class FieldValues
    {
        public FieldValues(IList<ValueAtPoint> values) { Values = values.ToList(); }
        public IList<ValueAtPoint> Values { get; private set; }
    }

    /// <summary>Analysis results shown in one view: registered result schemas and primitives with their values.</summary>
    public class SpatialFieldManager : Element
    {
        readonly List<AnalysisResultSchema> schemas = new List<AnalysisResultSchema>();
        readonly Dictionary<int, FieldValues> primitives = new Dictionary<int, FieldValues>();
        int nextPrimitive;

        internal View View { get; private set; }

        public static SpatialFieldManager GetSpatialFieldManager(View view)
        {
            return view.Document.Elements.OfType<SpatialFieldManager>().FirstOrDefault(m => m.View == view);
        }

        /// <summary>
        /// numberOfMeasurements is ignored here, while Revit keeps it as the number of values each
        /// point must carry.
        /// </summary>
        public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements)
        {
            if (GetSpatialFieldManager(view) != null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The view already has a SpatialFieldManager.");
            return view.Document.AddElement(new SpatialFieldManager { View = view });
        }

        public IList<int> GetRegisteredResults() { return Enumerable.Range(0, schemas.Count).ToList(); }
        public AnalysisResultSchema GetResultSchema(int resultIndex) { return schemas[resultIndex]; }
        /// <summary>
        /// Duplicate schema names are accepted here; Revit rejects a schema whose name is already
        /// registered.
        /// </summary>
        public int RegisterResult(AnalysisResultSchema resultSchema) { schemas.Add(resultSchema); return schemas.Count - 1; }
        public int AddSpatialFieldPrimitive(Face face, Transform transform) { primitives[nextPrimitive] = null; return nextPrimitive++; }

        /// <summary>
        /// Domain points are ignored and never compared with the values; Revit checks that points
        /// and values match in count.
        /// </summary>
        public void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints fieldDomainPoints, FieldValues fieldValues, int resultIndex)
        {
            if (!primitives.ContainsKey(idx)) throw new Autodesk.Revit.Exceptions.ArgumentException("No such primitive.");
            if (resultIndex < 0 || resultIndex >= schemas.Count) throw new Autodesk.Revit.Exceptions.ArgumentException("No such result.");
            primitives[idx] = fieldValues;
        }
    }

    public enum AnalysisDisplayStyleColorSettingsType { GradientColor, SolidColorRanges }

    public class AnalysisDisplayColoredSurfaceSettings { public bool ShowGridLines { get; set; } }

    public class AnalysisDisplayColorSettings
    {
        public Color MaxColor { get; set; }
        public Color MinColor { get; set; }
        public AnalysisDisplayStyleColorSettingsType ColorSettingsType { get; set; }
    }

    public class AnalysisDisplayLegendSettings
    {
        public int NumberOfSteps { get; set; }
        public double Rounding { get; set; }
        public bool ShowDataDescription { get; set; }
        public bool ShowLegend { get; set; }
    }

    public class AnalysisDisplayStyle : Element
    {
        internal AnalysisDisplayColoredSurfaceSettings SurfaceSettings { get; private set; }
        internal AnalysisDisplayColorSettings ColorSettings { get; private set; }
        internal AnalysisDisplayLegendSettings LegendSettings { get; private set; }

        /// <summary>
        /// Nothing here checks for an open transaction, while Revit refuses to create the style
        /// outside one.
        /// </summary>
        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayColoredSurfaceSettings coloredSurfaceSettings,
            AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            if (document.Elements.OfType<AnalysisDisplayStyle>().Any(s => s.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An analysis display style with this name already exists.");
            return document.AddElement(new AnalysisDisplayStyle { Name = name, SurfaceSettings = coloredSurfaceSettings, ColorSettings = colorSettings, LegendSettings = legendSettings });
        }
    }
}
