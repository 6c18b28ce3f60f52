/*
 * Supplies the default room attribute mapping: a fixed set of Galtenix-to-Revit attribute pairs,
 * each with a sync direction, followed by one entry per qualifying custom Galtenix attribute. The
 * base configuration calls LoadConfigElements and supplies AvailableGaltenixAttributeDefinitions,
 * so which custom entries appear depends on the Galtenix attribute manager passed in.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

using System.Collections.Generic;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultRoomAttributeConfiguration :
        DefaultAttributeConfiguration
    {
        /// <summary>
        /// Passes the room builder's TYPE key to the base, so this configuration carries the same
        /// type as the builder that creates it.
        /// </summary>
        public DefaultRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, RoomAttributeConfigurationBuilder.TYPE)
        {


        }

        /// <summary>
        /// The returned list holds the fixed mappings first, then the custom attributes in the
        /// order AvailableGaltenixAttributeDefinitions yields them.
        /// </summary>
        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            var list = new List<AttributeConfigurationElement> ();

            // Each AddElement call pairs a Galtenix attribute id with an external name, which is a
            // string prefixed with 'BuiltInParameter.' or 'GaltenixExtraAttribute.' or a plain
            // parameter name. Only the room number syncs both ways; the next four are read from
            // Revit and the last four are written to it.
            list.Add(this.AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Both));
            list.Add(AddElement("arcitect_no", "Geographical Room No", AttributeConfigurationElementDirection.ExternalToGaltenix));
            list.Add(AddElement("actual_sqm", "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.ExternalToGaltenix));
            list.Add(AddElement("treatment_circumference", "BuiltInParameter.ROOM_PERIMETER", AttributeConfigurationElementDirection.ExternalToGaltenix));
            list.Add(AddElement("treatment_height", "GaltenixExtraAttribute.ROOM_HEIGHT", AttributeConfigurationElementDirection.ExternalToGaltenix));
            list.Add(AddElement("programmed_sqm", "Program Area", AttributeConfigurationElementDirection.GaltenixToExternal));
            list.Add(AddElement("full_room_level_no_and_name", "BuiltInParameter.ROOM_DEPARTMENT", AttributeConfigurationElementDirection.GaltenixToExternal));
            list.Add(AddElement("drawing_name_or_full_name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.GaltenixToExternal));
            list.Add(AddElement("room_note", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS", AttributeConfigurationElementDirection.GaltenixToExternal));

            //add custom attributes
            foreach (var item in AvailableGaltenixAttributeDefinitions)
            {
                // Select-type definitions are added only when flagged for the default
                // configuration. Any other type except room descriptions is skipped.
                if (item is DbExternalSelectAttributeDefinition)
                {
                    DbExternalSelectAttributeDefinition dDef = (DbExternalSelectAttributeDefinition)item;
                    if (dDef.IncludeInDefaultConfiguration)
                    {
                        list.Add(AddElement(item.StringId, item.Label, AttributeConfigurationElementDirection.GaltenixToExternal));
                    }
                }

                // Room description attributes are always included, keyed by StringId, with their
                // Label as the external name, and written from Galtenix to Revit.
                if (item is Torvoza.Galtenix.Classes.RoomDescriptionExternalAttributeDefinition)
                {
                    list.Add(AddElement(item.StringId, item.Label, AttributeConfigurationElementDirection.GaltenixToExternal));
                }
            }


            return list;
        }
    }

}
