namespace Ifc4
{
    /// <summary>
    /// An object of an IFC4 model (a system of the Tdb tables is linked to one by its GUID).
    /// </summary>
    public class IfcObject
    {
    }
}
