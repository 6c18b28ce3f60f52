using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// An external item backed by an ArchiCAD element (zone or object) that the native add-on
    /// reads and writes through its callbacks.
    /// </summary>
    public interface IArchiCadExternalItem : IExternalItem
    {
    }
}
