using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Creates area configurations linking Revit areas to galteNix room levels and falls back to the
    /// default area mapping when none is stored.
    /// </summary>
    public class AreaRoomLevelAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        /// <summary>
        /// This type string is what DefaultAreaAttributeConfiguration passes to its base, so the two
        /// must match.
        /// </summary>
        public static string TYPE = "area";

        public AreaRoomLevelAttributeConfigurationBuilder()
            : base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.RoomLevelBuilder, Registry.Key.AreaConfiguration)
        {
        }

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultAreaAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
