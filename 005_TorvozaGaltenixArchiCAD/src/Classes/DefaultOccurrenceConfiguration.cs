/*
 * Default attribute configuration for ArchiCAD occurrences, registered under the literal type
 * "ac-occurrence". It holds one TO_IFC mapping from unique_quantity_id to the zone user data
 * attribute.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class DefaultOccurrenceConfiguration : DefaultAttributeConfiguration
    {
        public DefaultOccurrenceConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager) : base(builder, externalAttributeManager, galtenixAttributeManager, "ac-occurrence")
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The external id __ZONE_USERDATA__ is the same one the room configuration pairs with
            // id, so both configurations point at one external attribute.
            return new List<AttributeConfigurationElement>
            {
                AddElement("unique_quantity_id", "__ZONE_USERDATA__", AttributeConfigurationElementDirection.TO_IFC)
            };
        }
    }
}
