using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Space configuration with a single mapping entry, passing
    /// SpaceAttributeConfigurationBuilder.TYPE so the base class knows which item type it
    /// configures.
    /// </summary>
    internal class DefaultSpaceAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSpaceAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            :base(builder, externalAttributeManager, galtenixAttributeManager, SpaceAttributeConfigurationBuilder.TYPE)
        {

        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            var returnList = new List<AttributeConfigurationElement>();

            // The room function number is the key (as the room configuration's); the external
            // side is addressed by the "BuiltInParameter." prefix that
            // RevitExternalAttributeDefinition builds its StringId with.
            returnList.Add(AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Both));
            
            return returnList;
        }
    }
}
