/*
 * Writes the link key between a database item and an external item.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface ILinkManager
    {
        bool WriteKeyData(IDbItem galtenixItem, IExternalItem externalItem);

    }
}
