/*
 * Adds write access to the read-only item view. SetElementValue writes one value per attribute
 * definition and skips missing or read-only parameters by default. SyncDataManagerBase calls
 * CommitChanges after its SetElementValue calls.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IExternalItem : IReadOnlyExternalItem
    {
        bool IsKeyParamDefined { get; }
        bool IsEditable { get; }
        List<IExternalAttributeDefinition> ReadOnlyAttributes { get; }
        bool SetElementValue(object value, IExternalAttributeDefinition toDefinition,
            bool skipMissingParam = true, bool skipReadOnlyParam = true);
        
        bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true);
    }
}
