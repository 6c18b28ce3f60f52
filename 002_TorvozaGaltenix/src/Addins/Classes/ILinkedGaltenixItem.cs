/*
 * Gives read access to a linked database item through a covariant type parameter.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface ILinkedGaltenixItem<out TDbItem>
    {
        TDbItem GaltenixItem { get; }
    }
}
