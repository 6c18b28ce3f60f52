/*
 * Supplies the default standard-room mapping, keyed by
 * StandardRoomAttributeConfigurationBuilder.TYPE, with the same two entries as the
 * space-standard-room defaults.
 */
using System.Collections.Generic;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;


namespace Torvoza.Galtenix.Revit.Classes
{
    internal class DefaultStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultStandardRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, StandardRoomAttributeConfigurationBuilder.TYPE)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The Revit room number only pushes to the Galtenix room function number, and the room
            // name syncs in both directions; a fresh list is returned on each call.
            var elements = new List<AttributeConfigurationElement>();

            elements.Add(AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.PUSH_TO_GALTENIX));
            elements.Add(AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.BI_DIRECTIONAL));
            return elements;
        }
    }
}
