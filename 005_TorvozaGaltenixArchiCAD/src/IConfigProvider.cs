/*
 * Gives callers the room attribute configuration currently in use.
 */
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface IConfigProvider
    {
        AttributeConfiguration GetCurrentRoomConfiguration();
    }
}
