/*
 * Exposes a labelled group with a quantity whose value can be read per external attribute
 * definition.
 */
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IGroupOfInstancesByParameters
    {
        string Label { get; }
        int Quantity { get; }
        object GetElementValue(IExternalAttributeDefinition fromDefinition);
    }

}
