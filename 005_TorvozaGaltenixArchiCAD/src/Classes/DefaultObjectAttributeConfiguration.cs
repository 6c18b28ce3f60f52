/*
 * Default attribute configuration for ArchiCAD objects, registered under the object builder's
 * type. It holds a single TO_IFC mapping from the Galtenix bim_id attribute to the library part
 * name attribute.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class DefaultObjectAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultObjectAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager) : base(builder, externalAttributeManager, galtenixAttributeManager, ObjectAttributeConfigurationBuilder.Type)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The external id matches the StringId of
            // AcExternalLibraryPartNameAttributeDefinition, so this mapping refers to that
            // read-only definition.
            return new List<AttributeConfigurationElement>
            {
                AddElement("bim_id", "__LIBPART_NAME__", AttributeConfigurationElementDirection.TO_IFC)
            };
        }
    }
}
