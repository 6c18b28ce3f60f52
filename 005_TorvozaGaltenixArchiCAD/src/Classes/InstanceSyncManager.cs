/*
 * Adapts the shared instance synchronization to ArchiCAD. It names the linked application and
 * supplies a wrapper factory for ACObjectItem instances. It reads key values from external
 * elements through IReadOnlyExternalItem.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class InstanceSyncManager : Torvoza.Galtenix.Addins.Classes.InstanceSyncManager<IArticleOccurrence, ACObjectItem>
    {
        public InstanceSyncManager(AttributeConfiguration config) : base(config) { }

        public override string ExternalLinkedApplicationName => "ArchiCAD";

        private IItemWrapperFactory<ACObjectItem> instanceWrapperFactory;
        public override IItemWrapperFactory<ACObjectItem> InstanceWrapperFactory
        {
            get
            {
                // Creates the factory on the first read and returns that same instance on every
                // later read.
                return instanceWrapperFactory ?? (instanceWrapperFactory = new ACExternalItemWrapperFactory<ACObjectItem>());
            }
        }

        public override object GetElementKeyValue(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // The element must implement IReadOnlyExternalItem, or the cast throws
            // InvalidCastException.
            return ((IReadOnlyExternalItem)externalElement).GetElementValue(externalAttributeKeyDefinition);
        }

        public override string GetElementKeyValueAsString(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // A null key definition yields an empty string without touching the element. Otherwise
            // a null value also becomes an empty string, because Convert.ToString(object) returns
            // String.Empty for null.
            return externalAttributeKeyDefinition != null ? Convert.ToString(((IReadOnlyExternalItem)externalElement).GetElementValue(externalAttributeKeyDefinition)) : string.Empty;
        }

    }
}
