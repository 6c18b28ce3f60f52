/*
 * Builds space attribute configurations under the type key "space" and the SpaceConfiguration
 * registry key, still using the current project's RoomBuilder. Its prebuilt default is a
 * DefaultSpaceAttributeConfiguration given this builder and its Galtenix attribute manager.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceAttributeConfigurationBuilder
        : AttributeConfigurationBuilder
    {
        public static string TYPE = "space";
        public SpaceAttributeConfigurationBuilder()
            :base (TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.RoomBuilder, Key.SpaceConfiguration)
        {
            
        }

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultSpaceAttributeConfiguration(this, manager, this.GaltenixAttributeManager);
        }
    }
}
