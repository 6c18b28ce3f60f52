/*
 * Configures how ArchiCAD zones map to database rooms. It registers under "ac-zone", builds on the
 * project's room builder and uses room configuration with the "archicad-addon-" prefix.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry.Key;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public class RoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
        public static readonly string Type = "ac-zone";

        public RoomAttributeConfigurationBuilder(CSProject project) : base(Type, 
            project, project.RoomBuilder, RoomConfiguration.WithPrefix("archicad-addon-"))
		{ }

		/// <summary>
		/// Returns a new DefaultRoomAttributeConfiguration from this builder and both attribute
		/// managers.
		/// </summary>
		protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}
	}
}
