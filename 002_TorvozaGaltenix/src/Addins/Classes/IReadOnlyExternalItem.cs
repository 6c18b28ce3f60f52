/*
 * Read-side view of an external item: its label, the attributes it lacks, a value lookup by
 * attribute definition and a presence check for each definition.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IReadOnlyExternalItem
    {
        string Label { get; }
        
        List<IExternalAttributeDefinition> MissingAttributes { get; }

        object GetElementValue(IExternalAttributeDefinition fromDefinition);
        bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition);
    }
}
