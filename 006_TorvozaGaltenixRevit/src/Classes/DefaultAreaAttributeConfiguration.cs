/*
 * Supplies the default attribute mapping for the "area" configuration type. The base class
 * receives the builder, both attribute managers and the type name, and calls LoadConfigElements
 * for the starting mappings between Galtenix attributes and Revit parameters.
 */
using System.Collections.Generic;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;


namespace Torvoza.Galtenix.Revit.Classes
{
    internal class DefaultAreaAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultAreaAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, "area")
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // Each entry pairs a Galtenix attribute name with a Revit parameter id and a sync
            // direction. The room number only pushes to Galtenix, the name syncs both ways, and
            // the area flows from Revit.
            List<AttributeConfigurationElement> elements = new List<AttributeConfigurationElement>
                                                               {
                AddElement("full_room_level_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.PUSH_TO_GALTENIX),
                AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.BI_DIRECTIONAL),
                AddElement("designed_gross_area", "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.ExternalToGaltenix)
                                                               };
            return elements;
        }
    }
}
