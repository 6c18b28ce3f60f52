/*
 * Supplies the default space-standard-room mapping, keyed by
 * SpaceStandardRoomAttributeConfigurationBuilder.TYPE; the base class calls LoadConfigElements for
 * its starting entries.
 */
using System.Collections.Generic;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;


namespace Torvoza.Galtenix.Revit.Classes
{
    internal class DefaultSpaceStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSpaceStandardRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The Revit room number feeds the Galtenix room function number one way, while the
            // room name syncs both ways. The entries match the standard-room defaults; only the
            // type key differs.
            var elements = new List<AttributeConfigurationElement>();

            elements.Add(AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.PUSH_TO_GALTENIX));
            elements.Add(AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.BI_DIRECTIONAL));
            return elements;
        }
    }
}
