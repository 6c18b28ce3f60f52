// Stand-in for the Revit API (host program): element ids, the plain integer key of an element in a Document.
using System;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInParameter parameterId) { IntegerValue = (int)parameterId; }
        public ElementId(BuiltInCategory categoryId) { IntegerValue = (int)categoryId; }

        public int IntegerValue { get; private set; }

        public bool Equals(ElementId other) { return !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue; }
        public override bool Equals(object obj) { return Equals(obj as ElementId); }
        public override int GetHashCode() { return IntegerValue; }
        public int CompareTo(ElementId other) { return IntegerValue.CompareTo(other.IntegerValue); }
        public override string ToString() { return IntegerValue.ToString(); }

        public static bool operator ==(ElementId a, ElementId b)
        {
            if (ReferenceEquals(a, null)) return ReferenceEquals(b, null);
            return a.Equals(b);
        }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
    }
}
