// Stand-in for the Revit API (host program): rooms, spaces and areas (spatial elements) with a box-shaped extent.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A room, space or area. Its extent is the element's bounding box: a point is inside when it lies in the box.
    /// An unplaced element has no Location; Area is 0 when it is unplaced.
    /// </summary>
    public abstract class SpatialElement : Element
    {
        string number;
        double area;

        /// <summary>Number and Name are the ROOM_NUMBER and ROOM_NAME parameters when the element has them.</summary>
        public virtual string Number
        {
            get { var p = get_Parameter(BuiltInParameter.ROOM_NUMBER); return p != null ? p.AsString() : number; }
            set { var p = get_Parameter(BuiltInParameter.ROOM_NUMBER); if (p != null) p.Set(value); else number = value; }
        }
        public override string Name
        {
            get { var p = get_Parameter(BuiltInParameter.ROOM_NAME); return p != null ? p.AsString() : base.Name; }
            set { var p = get_Parameter(BuiltInParameter.ROOM_NAME); if (p != null) p.Set(value); else base.Name = value; }
        }
        public double Area
        {
            get { return Location == null ? 0 : area; }
            set { area = value; var p = get_Parameter(BuiltInParameter.ROOM_AREA); if (p != null) p.SetQuiet(value); }
        }
        /// <summary>Perimeter, Volume and UnboundedHeight as the model sets them; a room's or space's ROOM_PERIMETER,
        /// ROOM_VOLUME and ROOM_HEIGHT parameters give them.</summary>
        public double Perimeter { get; set; }
        public double Volume { get; set; }
        public double UnboundedHeight { get; set; }
        public Level Level { get { return Document == null ? null : Document.GetElement(LevelId) as Level; } }

        /// <summary>Boundary loops of the element (empty when unplaced).</summary>
        public List<IList<BoundarySegment>> Boundary { get; } = new List<IList<BoundarySegment>>();

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            // The options are ignored, so Finish and Center boundaries come out the same; Revit
            // measures the boundary at the location the options name.
            return Location == null ? new List<IList<BoundarySegment>>() : Boundary.ToList();
        }

        protected bool Contains(XYZ point)
        {
            if (Location == null || BoundingBox == null || point == null) return false;
            return new Outline(BoundingBox.Min, BoundingBox.Max).Contains(point, 1e-9);
        }

        /// <summary>Fills in the common built-in parameters of a new spatial element.</summary>
        internal static T Init<T>(T e, Document doc, Level level, XYZ point, Phase phase, BuiltInCategory category, string categoryName) where T : SpatialElement
        {
            e.Category = doc.Settings.Categories.get_Item(category) ?? new Category(categoryName, category);
            e.AddParameter(new Parameter(new InternalDefinition("Name", ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, BuiltInParameter.ROOM_NAME), StorageType.String, ""));
            e.AddParameter(new Parameter(new InternalDefinition("Number", ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, BuiltInParameter.ROOM_NUMBER), StorageType.String, ""));
            e.AddParameter(new Parameter(new InternalDefinition("Area", ParameterType.Area, BuiltInParameterGroup.PG_GEOMETRY, BuiltInParameter.ROOM_AREA), StorageType.Double, 0.0, true));
            e.AddParameter(new Parameter(new InternalDefinition("Comments", ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS), StorageType.String, null));
            e.AddParameter(new Parameter(new InternalDefinition("Phase", ParameterType.Invalid, BuiltInParameterGroup.PG_PHASING, BuiltInParameter.ROOM_PHASE), StorageType.ElementId, phase == null ? ElementId.InvalidElementId : phase.Id, true));
            e.AddParameter(new Parameter(new InternalDefinition("Level", ParameterType.Invalid, BuiltInParameterGroup.PG_CONSTRAINTS, BuiltInParameter.ROOM_LEVEL_ID), StorageType.ElementId, level == null ? ElementId.InvalidElementId : level.Id, true));
            if (category != BuiltInCategory.OST_Areas)
            {
                foreach (var id in new[] { BuiltInParameter.ROOM_DEPARTMENT, BuiltInParameter.ROOM_OCCUPANCY, BuiltInParameter.ROOM_FINISH_BASE,
                    BuiltInParameter.ROOM_FINISH_CEILING, BuiltInParameter.ROOM_FINISH_FLOOR, BuiltInParameter.ROOM_FINISH_WALL })
                    e.AddParameter(Parameter.BuiltIn(id, ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, StorageType.String));
                foreach (var id in new[] { BuiltInParameter.ROOM_PERIMETER, BuiltInParameter.ROOM_VOLUME, BuiltInParameter.ROOM_HEIGHT })
                    e.AddParameter(Parameter.BuiltIn(id, ParameterType.Length, BuiltInParameterGroup.PG_GEOMETRY, StorageType.Double, 0.0, true)).Computed =
                        () => id == BuiltInParameter.ROOM_PERIMETER ? e.Perimeter : id == BuiltInParameter.ROOM_VOLUME ? e.Volume : e.UnboundedHeight;
                foreach (var id in new[] { BuiltInParameter.ROOM_UPPER_OFFSET, BuiltInParameter.ROOM_LOWER_OFFSET })
                    e.AddParameter(Parameter.BuiltIn(id, ParameterType.Length, BuiltInParameterGroup.PG_CONSTRAINTS, StorageType.Double, 0.0));
                e.AddParameter(Parameter.BuiltIn(BuiltInParameter.ROOM_UPPER_LEVEL, ParameterType.Invalid, BuiltInParameterGroup.PG_CONSTRAINTS, StorageType.ElementId, level == null ? ElementId.InvalidElementId : level.Id));
            }
            if (level != null) e.LevelId = level.Id;
            if (point != null) e.Location = new LocationPoint(point);
            return e;
        }
    }

    public class Area : SpatialElement { }

    public class BoundarySegment
    {
        readonly Curve curve;
        public BoundarySegment(Curve curve, ElementId elementId) { this.curve = curve; ElementId = elementId; }
        public Curve Curve { get { return curve; } }
        public ElementId ElementId { get; private set; }
    }

    public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }

    public class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
    }

    public enum SubfaceType { Top, Bottom, Side }

    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }
        public ElementId HostElementId { get; private set; }
    }

    /// <summary>Part of a room face that lies on one bounding element.</summary>
    public class SpatialElementBoundarySubface
    {
        readonly Face subface;
        public SpatialElementBoundarySubface(Face subface, SubfaceType type, ElementId boundingElementId)
        {
            this.subface = subface; SubfaceType = type; SpatialBoundaryElement = new LinkElementId(boundingElementId);
        }
        public SubfaceType SubfaceType { get; private set; }
        public LinkElementId SpatialBoundaryElement { get; private set; }
        public Face GetSubface() { return subface; }
    }

    public class SpatialElementGeometryResults
    {
        readonly Solid solid;
        internal SpatialElementGeometryResults(Solid solid) { this.solid = solid; }
        public Solid GetGeometry() { return solid; }
        public IList<SpatialElementBoundarySubface> GetBoundaryFaceInfo(Face face) { return face.Subfaces.ToList(); }
    }

    /// <summary>Geometry of a room or space: the solid its ClosedShell holds.</summary>
    public class SpatialElementGeometryCalculator
    {
        /// <summary>
        /// Both constructors ignore their arguments, so boundary options have no effect on the
        /// geometry.
        /// </summary>
        public SpatialElementGeometryCalculator(Document document) { }
        public SpatialElementGeometryCalculator(Document document, SpatialElementBoundaryOptions options) { }

        public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement spatialElement)
        {
            GeometryElement shell = spatialElement is Room ? ((Room)spatialElement).ClosedShell
                : spatialElement is Space ? ((Space)spatialElement).ClosedShell : null;
            // The result is the first solid in ClosedShell as the model set it, not geometry
            // computed from the bounding elements as in Revit.
            var solid = shell == null ? null : shell.OfType<Solid>().FirstOrDefault();
            if (spatialElement.Location == null || solid == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The spatial element has no closed geometry.");
            return new SpatialElementGeometryResults(solid);
        }
    }

    /// <summary>Walls, floors, roofs, ceilings.</summary>
    public class HostObject : Element
    {
        /// <summary>HOST_AREA_COMPUTED: the gross area less the openings of the inserts still in the document.</summary>
        public HostObject()
        {
            var area = AddParameter(Parameter.BuiltIn(BuiltInParameter.HOST_AREA_COMPUTED, ParameterType.Area, BuiltInParameterGroup.PG_GEOMETRY, StorageType.Double, null, true));
            area.Computed = () => GrossArea - FindInserts(true, true, true, true).Select(id => Document.GetElement(id)).OfType<FamilyInstance>().Sum(i => i.OpeningArea);
        }

        /// <summary>Area of the host without openings (host data).</summary>
        public double GrossArea { get; set; }

        /// <summary>Doors, windows and openings cut into this host: the instances whose Host is this element.</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts)
        {
            // All four flags are ignored and every instance hosted by this element is returned,
            // while Revit uses them to filter openings, shadows and embedded walls.
            if (Document == null) return new List<ElementId>();
            return Document.Elements.OfType<FamilyInstance>().Where(i => i.Host == this).Select(i => i.Id).ToList();
        }
    }
    public class Wall : HostObject { }

    public class AreaVolumeSettings : Element
    {
        public bool ComputeVolumes { get; set; }
        public static AreaVolumeSettings GetAreaVolumeSettings(Document document)
        {
            // Creates the settings element when the document has none; in Revit every project
            // already holds one.
            return document.Elements.OfType<AreaVolumeSettings>().FirstOrDefault() ?? document.AddElement(new AreaVolumeSettings());
        }
    }

    public class PlanCircuit : Element
    {
        /// <summary>
        /// IsRoomLocated and GetPointInside are public in Revit but internal here; an unset
        /// PointInside gives (0, 0).
        /// </summary>
        internal bool IsRoomLocated { get; set; }
        /// <summary>A point inside the circuit (its center).</summary>
        public UV PointInside { get; set; }
        internal UV GetPointInside() { return PointInside ?? new UV(); }
    }

    /// <summary>The circuits of a plan topology (PlanCircuitSet in the host).</summary>
    public class PlanCircuitSet : List<PlanCircuit> { }

    public class PlanTopology
    {
        /// <summary>
        /// The level is ignored and Circuits starts empty, whereas Revit finds the circuits that
        /// the level's room-bounding elements enclose.
        /// </summary>
        internal PlanTopology(Level level) { Circuits = new PlanCircuitSet(); }
        public PlanCircuitSet Circuits { get; private set; }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        public Level UpperLimit { get; set; }
        public double LimitOffset { get; set; }
        public double BaseOffset { get; set; }
        public GeometryElement ClosedShell { get; set; }

        /// <summary>
        /// This is a box test, so a point in the empty corner of an L-shaped room's bounding box
        /// counts as inside here, while Revit tests the room's real volume.
        /// </summary>
        public bool IsPointInRoom(XYZ point) { return Contains(point); }

        internal static Room CreateIn(Document doc, Level level, XYZ point, Phase phase)
        {
            return Init(new Room(), doc, level, point, phase, BuiltInCategory.OST_Rooms, "Rooms");
        }
    }

    public class RoomFilter : ElementFilter
    {
        protected override bool Test(Element element) { return element is Room; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement
    {
        public Level UpperLimit { get; set; }
        public double LimitOffset { get; set; }
        public double BaseOffset { get; set; }
        public GeometryElement ClosedShell { get; set; }
        public Autodesk.Revit.DB.Architecture.Room Room { get; set; }
        public double ActualPowerLoad { get; set; }
        public bool Occupiable { get; set; }
        public OccupancyUnit OccupancyUnit { get; set; }
        public double AreaperPerson { get; set; }
        public double NumberofPeople { get; set; }

        public bool IsPointInSpace(XYZ point) { return Contains(point); }

        internal static Space CreateIn(Document doc, Level level, XYZ point, Phase phase)
        {
            var space = Init(new Space(), doc, level, point, phase, BuiltInCategory.OST_MEPSpaces, "Spaces");
            space.AddParameter(Parameter.BuiltIn(BuiltInParameter.SPACE_OCCUPIABLE, ParameterType.YesNo, BuiltInParameterGroup.INVALID, StorageType.Integer, 1));
            space.AddParameter(Parameter.BuiltIn(BuiltInParameter.SPACE_OCCUPIABLE_OVERRIDE, ParameterType.YesNo, BuiltInParameterGroup.INVALID, StorageType.Integer, 0));
            return space;
        }
    }

    public enum OccupancyUnit { Area, Number }

    public class SpaceFilter : ElementFilter
    {
        protected override bool Test(Element element) { return element is Space; }
    }
}

namespace Autodesk.Revit.DB
{
    public class AreaFilter : ElementFilter
    {
        protected override bool Test(Element element) { return element is Area; }
    }
}
