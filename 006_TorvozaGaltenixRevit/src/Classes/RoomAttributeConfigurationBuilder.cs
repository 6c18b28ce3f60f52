/*
 * Builds room attribute configurations under the type key "room", tied to the current project's
 * room builder and stored under the RoomConfiguration registry key. Its prebuilt default is a
 * DefaultRoomAttributeConfiguration that shares this builder's Galtenix attribute manager.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomAttributeConfigurationBuilder
        : AttributeConfigurationBuilder
    {
        public static string TYPE = "room";
        public RoomAttributeConfigurationBuilder()
            :base (TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.RoomBuilder, Key.RoomConfiguration)
        {
            
        }

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultRoomAttributeConfiguration(this, manager, this.GaltenixAttributeManager);
        }
    }
}
