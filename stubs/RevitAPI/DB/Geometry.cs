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
        public static readonly XYZ BasisX = new XYZ(1, 0, 0);
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public double this[int index] { get { return index == 0 ? X : index == 1 ? Y : Z; } }

        public XYZ Add(XYZ o) { return new XYZ(X + o.X, Y + o.Y, Z + o.Z); }
        public XYZ Subtract(XYZ o) { return new XYZ(X - o.X, Y - o.Y, Z - o.Z); }
        public XYZ Multiply(double f) { return new XYZ(X * f, Y * f, Z * f); }
        public XYZ Divide(double f) { return new XYZ(X / f, Y / f, Z / f); }
        public double GetLength() { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        public double DistanceTo(XYZ o) { return Subtract(o).GetLength(); }
        public XYZ Normalize() { var l = GetLength(); return l == 0 ? this : Divide(l); }
        public bool IsAlmostEqualTo(XYZ o) { return DistanceTo(o) < 1e-9; }
        public static XYZ operator +(XYZ a, XYZ b) { return a.Add(b); }
        public static XYZ operator -(XYZ a, XYZ b) { return a.Subtract(b); }
        public static XYZ operator *(XYZ a, double f) { return a.Multiply(f); }
        public static XYZ operator /(XYZ a, double f) { return a.Divide(f); }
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
        public Transform() : this(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ) { }
        public Transform(Transform source) : this(source.Origin, source.BasisX, source.BasisY, source.BasisZ) { }
        Transform(XYZ origin, XYZ bx, XYZ by, XYZ bz) { Origin = origin; BasisX = bx; BasisY = by; BasisZ = bz; }

        public static Transform Identity { get { return new Transform(); } }
        public static Transform CreateTranslation(XYZ v) { return new Transform(v, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ); }
        public static Transform CreateRotation(XYZ axis, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Transform(XYZ.Zero, new XYZ(c, s, 0), new XYZ(-s, c, 0), XYZ.BasisZ);
        }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public bool IsIdentity { get { return Origin.IsAlmostEqualTo(XYZ.Zero) && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ); } }

        public XYZ OfVector(XYZ v) { return BasisX.Multiply(v.X).Add(BasisY.Multiply(v.Y)).Add(BasisZ.Multiply(v.Z)); }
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

        public Transform Multiply(Transform right)
        {
            return new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        }
        public static Transform operator *(Transform a, Transform b) { return a.Multiply(b); }
    }

    public class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { Min = XYZ.Zero; Max = XYZ.Zero; Transform = Transform.Identity; Enabled = true; }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; }
        public bool Enabled { get; set; }
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV() { Min = new UV(); Max = new UV(); }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; set; }
        public UV Max { get; set; }
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint) { MinimumPoint = minimumPoint; MaximumPoint = maximumPoint; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        public bool IsEmpty { get { return MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z; } }
        public bool Contains(XYZ p, double tolerance)
        {
            return p.X >= MinimumPoint.X - tolerance && p.Y >= MinimumPoint.Y - tolerance && p.Z >= MinimumPoint.Z - tolerance
                && p.X <= MaximumPoint.X + tolerance && p.Y <= MaximumPoint.Y + tolerance && p.Z <= MaximumPoint.Z + tolerance;
        }
        public bool Intersects(Outline o, double tolerance)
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
        public bool IsValid { get { return true; } }
    }

    public abstract class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; set; }
        public double Rotation { get; set; }
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; set; }
    }

    public abstract class GeometryObject { }

    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
        public double Length { get { return GetEndPoint(0).DistanceTo(GetEndPoint(1)); } }
        public bool IsBound { get { return true; } }
        public IList<XYZ> Tessellate() { return new List<XYZ> { GetEndPoint(0), GetEndPoint(1) }; }
    }

    public class Line : Curve
    {
        readonly XYZ start, end;
        Line(XYZ start, XYZ end) { this.start = start; this.end = end; }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            if (endpoint1.DistanceTo(endpoint2) < 1e-9) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Curve length is too small.");
            return new Line(endpoint1, endpoint2);
        }
        public override XYZ GetEndPoint(int index) { return index == 0 ? start : end; }
        public XYZ Direction { get { return end.Subtract(start).Normalize(); } }
        public XYZ Origin { get { return start; } }
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> curves = new List<Curve>();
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
        public BoundingBoxUV BoundingBoxUV { get; set; }
        public BoundingBoxUV GetBoundingBox() { return BoundingBoxUV; }
        /// <summary>The parts of this face that lie on boundary elements (walls, floors, ceilings).</summary>
        public List<SpatialElementBoundarySubface> Subfaces { get; private set; }
    }

    public class FaceArray : List<Face>
    {
        public int Size { get { return Count; } }
        public bool IsEmpty { get { return Count == 0; } }
        public Face get_Item(int index) { return this[index]; }
    }

    public class Solid : GeometryObject
    {
        public Solid() { Faces = new FaceArray(); }
        public FaceArray Faces { get; private set; }
        public double Volume { get; set; }
        public double SurfaceArea { get { return Faces.Sum(f => f.Area); } }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        readonly List<GeometryObject> objects;
        public GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() { return objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; }
        public View View { get; set; }
    }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }
}
