/*
 * Supplies the default occurrence mapping, keyed by OccurrenceConfigurationBuilder.Type so it
 * shares its type string with the builder that creates it. The mapping holds a single entry.
 */
using System.Collections.Generic;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultOccurrenceConfiguration : DefaultAttributeConfiguration
    {
      
        public DefaultOccurrenceConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(
                builder,
                externalAttributeManager,
                galtenixAttributeManager,
                OccurrenceConfigurationBuilder.Type)
        {
        }


        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // The unique quantity id is only pushed to Galtenix, read from the Revit parameter
            // named by the given string.
            return new List<AttributeConfigurationElement>
                       {
                           AddElement("unique_quantity_id", "galtenix_occurrence_id", AttributeConfigurationElementDirection.PUSH_TO_GALTENIX)
                       };
        }
        
    }
}
