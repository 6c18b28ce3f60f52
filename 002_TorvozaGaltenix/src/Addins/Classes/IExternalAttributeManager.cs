/*
 * Describes external attributes. A manager lists the attribute definitions the external
 * application offers, reports whether it can create attributes, and is told when a configured
 * attribute cannot be found. Definitions carry labels, a string id and read-only and defined
 * flags. The custom variant also reads values from arbitrary objects and writes values to them,
 * reporting success as a bool.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IExternalAttributeManager
    {
        bool SupportsAttributeCreation { get; }
        IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions();

        void HandleNotFoundExternalAttribute(AttributeConfigurationElement element);
    }
    public interface IExternalAttributeDefinition : IEquatable<IExternalAttributeDefinition>
    {
        string GroupLabel { get; }
        bool IsReadOnly { get; }
        bool IsDefined { get; }
        string Label { get; }
        string LabelDescription { get; }
        string LabelToolTipHint { get; }
        string StringId { get; }
    }

    public interface IExternalCustomAttributeDefinition : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {

         object GetValueFrom(object fromObject);
         bool SetValueTo(object toObject, object value);
    }
}
