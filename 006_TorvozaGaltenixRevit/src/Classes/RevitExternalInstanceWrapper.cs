/*
 * Wraps a family-instance item for the item layer and records its element's unique id at
 * construction.
 */
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalInstanceWrapper : ExternalItemWrapper
    {
        public RevitExternalInstanceWrapper(RevitInstance externalItem)
            :base(externalItem)
        {
            UniqueId = externalItem.RevitElement.UniqueId;
        }
        public string UniqueId { get; private set; }
    }
}
