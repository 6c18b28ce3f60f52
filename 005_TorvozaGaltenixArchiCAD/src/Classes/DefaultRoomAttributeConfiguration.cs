/*
 * Default attribute configuration for ArchiCAD rooms, registered under the room builder's type. It
 * holds six mappings that pair Galtenix room attributes with zone parameters or with zone user
 * data.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class DefaultRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager) : base(builder,
            externalAttributeManager, galtenixAttributeManager, RoomAttributeConfigurationBuilder.Type)
        {
           
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The directions differ by element. The user data key is TO_IFC only. Area, number,
            // perimeter and height are TO_APPLICATION only. The room name is the only
            // BIDIRECTIONAL mapping in the list.
            return new List<AttributeConfigurationElement>
            {
                AddElement("id", "__ZONE_USERDATA__", AttributeConfigurationElementDirection.TO_IFC),
                AddElement("actual_sqm", "ROOM_AREA", AttributeConfigurationElementDirection.TO_APPLICATION),
                AddElement("arcitect_no", "ROOM_NUMBER", AttributeConfigurationElementDirection.TO_APPLICATION),
                AddElement("treatment_circumference", "ROOM_PERIM", AttributeConfigurationElementDirection.TO_APPLICATION),
                AddElement("treatment_height", "ROOM_HEIGHT", AttributeConfigurationElementDirection.TO_APPLICATION),
                AddElement("drawing_name_or_full_name", "ROOM_NAME", AttributeConfigurationElementDirection.BIDIRECTIONAL)
            };
        }
    }
}
