/*
 * Builds Revit occurrence attribute configurations. The base class gets the type name, the
 * project, the project's room-article-occurrence builder and a registry key with a "revitplugin-"
 * prefix, and pre-built defaults come from DefaultOccurrenceConfiguration.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class OccurrenceConfigurationBuilder : AttributeConfigurationBuilder
    {
        public const string Type = "revit-occurrence";

        public OccurrenceConfigurationBuilder(CSProject project) : base(
            Type,
            project,
            project.RoomArticleOccurrenceBuilder,
            Key.OccurrenceConfiguration.WithPrefix("revitplugin-"))
        {
        }

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            // The default is bound to this builder and to the builder's own Galtenix attribute
            // manager.
            return new DefaultOccurrenceConfiguration(this, manager, GaltenixAttributeManager);
        }

    }
}
