/*
 * Specialises the shared sync manager for ArchiCAD items. It reports the linked application name
 * and gets an element's key value by asking the element itself for the value of the given key
 * attribute definition.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ACSyncManager<TExternalItem, TDbItem> : SyncManagerBase<TExternalItem, TDbItem> where TExternalItem : class, IExternalItem where TDbItem : DbItem
    {
        public ACSyncManager(AttributeConfiguration config) : base(config)
        {
        }

        public override string ExternalLinkedApplicationName { get { return "ArchiCAD"; } }



        public override object GetElementKeyValue(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            return externalElement.GetElementValue(externalAttributeKeyDefinition);
        }

        public override string GetElementKeyValueAsString(IExternalItem externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition)
        {
            // A missing key definition yields an empty string without any lookup. Otherwise the
            // raw value goes through Convert.ToString, which also turns a null value into an empty
            // string.
            if(externalAttributeKeyDefinition != null)
                return System.Convert.ToString(externalElement.GetElementValue(externalAttributeKeyDefinition));

            return string.Empty;
        }
    }
}
