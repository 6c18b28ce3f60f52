// Stand-in for the Revit API (host program): points, transforms, boxes, locations and simple geometry objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        internal static readonly XYZ BasisX = new XYZ(1, 0, 0);
        internal static readonly XYZ BasisY = new XYZ(0, 1, 0);
        internal static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public XYZ Add(XYZ o) { return new XYZ(X + o.X, Y + o.Y, Z + o.Z); }
        /// <summary>
        /// Subtract, Multiply, DistanceTo, IsAlmostEqualTo and the basis vectors are internal here
        /// but public in Revit, so add-in code cannot call them against this stub.
        /// </summary>
        internal XYZ Subtract(XYZ o) { return new XYZ(X - o.X, Y - o.Y, Z - o.Z); }
        internal XYZ Multiply(double f) { return new XYZ(X * f, Y * f, Z * f); }
        public XYZ Divide(double f) { return new XYZ(X / f, Y / f, Z / f); }
        internal double DistanceTo(XYZ o) { var d = Subtract(o); return Math.Sqrt(d.X * d.X + d.Y * d.Y + d.Z * d.Z); }
        internal bool IsAlmostEqualTo(XYZ o) { return DistanceTo(o) < 1e-9; }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z); }
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; private set; }
        public double V { get; private set; }
    }

    /// <summary>Rotation about Z plus translation (enough for linked model placements).</summary>
    public class Transform
    {
        Transform(XYZ origin, XYZ bx, XYZ by, XYZ bz) { Origin = origin; BasisX = bx; BasisY = by; BasisZ = bz; }

        public static Transform Identity { get { return new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ); } }

        /// <summary>A linked model's placement: turned by angle (radians) about Z, then moved by offset (the host's part).</summary>
        public static Transform Placement(XYZ offset, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Transform(offset, new XYZ(c, s, 0), new XYZ(-s, c, 0), XYZ.BasisZ);
        }

        /// <summary>
        /// Origin, the basis vectors and OfVector are public in Revit but internal or private here.
        /// </summary>
        internal XYZ Origin { get; set; }
        internal XYZ BasisX { get; set; }
        internal XYZ BasisY { get; set; }
        internal XYZ BasisZ { get; set; }

        XYZ OfVector(XYZ v) { return BasisX.Multiply(v.X).Add(BasisY.Multiply(v.Y)).Add(BasisZ.Multiply(v.Z)); }
        public XYZ OfPoint(XYZ p) { return Origin.Add(OfVector(p)); }

        public Transform Inverse
        {
            get
            {
                // The basis is orthonormal: the inverse rotation is the transpose.
                var bx = new XYZ(BasisX.X, BasisY.X, BasisZ.X);
                var by = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y);
                var bz = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z);
                var inv = new Transform(XYZ.Zero, bx, by, bz);
                inv.Origin = inv.OfVector(Origin).Multiply(-1);
                return inv;
            }
        }
    }

    public class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { Min = XYZ.Zero; Max = XYZ.Zero; Transform = Transform.Identity; }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; }
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; set; }
        public UV Max { get; set; }
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        /// <summary>
        /// MinimumPoint and MaximumPoint are public properties in Revit, and Contains and
        /// Intersects are public methods there; here they are private or internal.
        /// </summary>
        XYZ MinimumPoint { get; set; }
        XYZ MaximumPoint { get; set; }
        public bool IsEmpty { get { return MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z; } }
        internal bool Contains(XYZ p, double tolerance)
        {
            return p.X >= MinimumPoint.X - tolerance && p.Y >= MinimumPoint.Y - tolerance && p.Z >= MinimumPoint.Z - tolerance
                && p.X <= MaximumPoint.X + tolerance && p.Y <= MaximumPoint.Y + tolerance && p.Z <= MaximumPoint.Z + tolerance;
        }
        internal bool Intersects(Outline o, double tolerance)
        {
            return MinimumPoint.X <= o.MaximumPoint.X + tolerance && o.MinimumPoint.X <= MaximumPoint.X + tolerance
                && MinimumPoint.Y <= o.MaximumPoint.Y + tolerance && o.MinimumPoint.Y <= MaximumPoint.Y + tolerance
                && MinimumPoint.Z <= o.MaximumPoint.Z + tolerance && o.MinimumPoint.Z <= MaximumPoint.Z + tolerance;
        }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
    }

    public abstract class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; set; }
        public double Rotation { get; set; }
    }

    public abstract class GeometryObject { }

    public abstract class Curve : GeometryObject
    {
        /// <summary>
        /// GetEndPoint is public in Revit but internal here.
        /// </summary>
        internal abstract XYZ GetEndPoint(int index);
        /// <summary>Points along the curve; a line gives its two end points.</summary>
        public IList<XYZ> Tessellate() { return new List<XYZ> { GetEndPoint(0), GetEndPoint(1) }; }
    }

    public class Line : Curve
    {
        readonly XYZ start, end;
        Line(XYZ start, XYZ end) { this.start = start; this.end = end; }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // The stub rejects only near-zero lengths (below 1e-9 feet); Revit also rejects lines
            // shorter than its short curve tolerance.
            if (endpoint1.DistanceTo(endpoint2) < 1e-9) throw new Autodesk.Revit.Exceptions.ArgumentException("Curve length is too small.");
            return new Line(endpoint1, endpoint2);
        }
        internal override XYZ GetEndPoint(int index) { return index == 0 ? start : end; }
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> curves = new List<Curve>();
        /// <summary>
        /// Appends without checks; Revit's CurveLoop.Append throws when the curve does not start
        /// where the previous one ends.
        /// </summary>
        public void Append(Curve curve) { curves.Add(curve); }
        public static CurveLoop Create(IList<Curve> curves) { var l = new CurveLoop(); l.curves.AddRange(curves); return l; }
        public IEnumerator<Curve> GetEnumerator() { return curves.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A planar face with a known area, its UV box and the boundary elements it lies on.</summary>
    public class Face : GeometryObject
    {
        public Face(double area) { Area = area; BoundingBoxUV = new BoundingBoxUV(0, 0, Math.Sqrt(area), Math.Sqrt(area)); Subfaces = new List<SpatialElementBoundarySubface>(); }
        public double Area { get; private set; }
        internal BoundingBoxUV BoundingBoxUV { get; set; }
        public BoundingBoxUV GetBoundingBox() { return BoundingBoxUV; }
        /// <summary>The parts of this face that lie on boundary elements (walls, floors, ceilings).</summary>
        public List<SpatialElementBoundarySubface> Subfaces { get; private set; }
    }

    public class Solid : GeometryObject
    {
        public Solid() { Faces = new List<Face>(); }
        /// <summary>The faces of the solid (FaceArray in the host).</summary>
        public List<Face> Faces { get; private set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        readonly List<GeometryObject> objects;
        public GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() { return objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

}
