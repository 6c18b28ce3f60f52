namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// IFC2x3 SELECT type: a marker interface on the types that may stand in it.
    /// </summary>
    public interface IfcObjectReferenceSelect
    {
    }
}
