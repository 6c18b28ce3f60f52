namespace Torvoza.Galtenix.Classes
{
    /// <summary>An object of the project's IFC model as the client shows it (space, zone …).</summary>
    public class IfcObject : global::Library.Interface.il_IfcObject
    {
    }

    /// <summary>An IFC space of the model; a room keeps the space it is linked to.</summary>
    public class IfcSpace : IfcObject
    {
    }
}
