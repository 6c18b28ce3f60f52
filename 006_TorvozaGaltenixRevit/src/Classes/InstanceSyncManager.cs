/*
 * Adapts the generic instance sync manager to Revit. It names the linked application and reads an
 * element's key value by unwrapping the external item to its Revit element and passing that
 * element's document to RevitUtils. Matching itself is done by the base class, which calls these
 * overrides.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Type-parameterized sync-manager for element-instances connected to galtenix-items.
    /// </summary>
    /// <typeparam name="TOccurrence">The type of the connected galtenix occurrences.</typeparam>
    public class InstanceSyncManager<TOccurrence> : Addins.Classes.InstanceSyncManager<TOccurrence, RevitInstance> where TOccurrence:class, IArticleOccurrence
    {
        public InstanceSyncManager(AttributeConfiguration config) : base(config)
        {
        }

        #region overrides of InstanceSyncManager<TOccurrence,RevitInstance>

        public override string ExternalLinkedApplicationName
        {
            // The fixed name this manager reports as its linked external application.
            get { return "Revit"; }
        }

        public override IItemWrapperFactory<RevitInstance> InstanceWrapperFactory
        {
            get { return null; }
        }

        public override string GetElementKeyValueAsString(IExternalItem externalItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // The caller must pass a RevitInstance; any other IExternalItem makes this cast throw
            // InvalidCastException.
            var wrapper = (RevitInstance)externalItem;

            // The owning document is taken from the element itself, so elements from any open
            // document resolve against their own document.
            return RevitUtils.GetElementKeyValueAsString(wrapper.RevitElement.Document, wrapper.RevitElement, externalAttributeKeyDefinition);
        }

        public override object GetElementKeyValue(IExternalItem externalItem, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            var wrapper = (RevitInstance)externalItem;

            // Same lookup as GetElementKeyValueAsString, but returns the raw value instead of its
            // string form.
            return RevitUtils.GetElementKeyValue(wrapper.RevitElement.Document, wrapper.RevitElement, externalAttributeKeyDefinition);
        }

        #endregion
    }
}
