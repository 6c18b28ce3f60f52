/*
 * Pairs attributes of a room configuration with those of a space configuration.
 * FindConfigurationMatches links a room element to a space element when both map the same Galtenix
 * attribute. GetConfigurationMatchDescriptions turns those links into label pairs, placed after
 * four fixed room/space label pairs.
 */
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomAndSpaceAttributeConfigurationMatcher
    {
        public IEnumerable<AttributeConfigurationElementMatch> FindConfigurationMatches(AttributeConfiguration roomConfig, AttributeConfiguration spaceConfig)
        {
            IList<AttributeConfigurationElementMatch> configurationMatches = new List<AttributeConfigurationElementMatch>();
            IList<AttributeConfigurationElement> roomConfig_Elements = roomConfig.Elements;
            IList<AttributeConfigurationElement> spaceConfig_Elements = spaceConfig.Elements;
            foreach (AttributeConfigurationElement roomElement in roomConfig_Elements)
            {
                // Elements with the ToGaltenix direction are skipped, both here and in the space
                // filter below.
                if (roomElement.Direction == AttributeConfigurationElementDirection.ToGaltenix)
                    continue;
                IList<AttributeConfigurationElement> foundSpaceMatches = spaceConfig_Elements.Where(se => se.Direction != AttributeConfigurationElementDirection.ToGaltenix && se.GaltenixAttributeDefinition.Equals(roomElement.GaltenixAttributeDefinition)).ToList();
                // A room element is paired only when exactly one space element qualifies. For
                // example, two space elements mapping the same Galtenix attribute produce no match
                // at all.
                if (foundSpaceMatches.Count() == 1)
                    configurationMatches.Add(new AttributeConfigurationElementMatch(roomElement, foundSpaceMatches[0]));
            }

            return configurationMatches;
            
        }

        public IEnumerable<AttributeConfigurationMatchDescription> GetConfigurationMatchDescriptions(AttributeConfiguration roomConfig, AttributeConfiguration spaceConfig)
        {
            IList<AttributeConfigurationMatchDescription> configurationMatchDescriptions = new List<AttributeConfigurationMatchDescription>();
            configurationMatchDescriptions.Add(new AttributeConfigurationMatchDescription("Number", "Number"));
            configurationMatchDescriptions.Add(new AttributeConfigurationMatchDescription("Room Name", "Space Name"));
            configurationMatchDescriptions.Add(new AttributeConfigurationMatchDescription("Base Offset", "Lower Offset"));
            configurationMatchDescriptions.Add(new AttributeConfigurationMatchDescription("Limit Offset", "Upper Offset"));

            IEnumerable<AttributeConfigurationElementMatch> matches = FindConfigurationMatches(roomConfig, spaceConfig); 
            IEnumerable<AttributeConfigurationMatchDescription> descriptionMatches = matches.Select(m => new AttributeConfigurationMatchDescription(m.SourceDefinitionLabel, m.TargetDefinitionLabel));

            // The fixed pairs come first. Distinct then drops repeats by the description type's
            // equality, so a found pair equal to a fixed one appears only once.
            return configurationMatchDescriptions.Concat(descriptionMatches).Distinct();
        }

    }
}
