/*
 * Two builders create attribute configurations for standard rooms: one for spaces and one for
 * rooms. Each passes its TYPE string, the current project, that project's standard room builder
 * and a registry key to the base constructor. Each overrides GetPreBuiltConfigurationInstance to
 * return its matching default configuration, built from the supplied external manager and the
 * base's GaltenixAttributeManager. CSProject.CurrentInstance must be set before either builder is
 * constructed.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
	using Torvoza.Galtenix.Classes;
	using Torvoza.Galtenix.Addins.Classes;
	using Torvoza.Galtenix.Classes.Item;
	using static Torvoza.Galtenix.Classes.Registry;


	public class SpaceStandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
		public SpaceStandardRoomAttributeConfigurationBuilder()
			: base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.StandardRoomBuilder, Key.StdRoomSpaceConfiguration)
		{
		}

		protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultSpaceStandardRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}

		/// <summary>
		/// Public, static and writable, so assigning a new value changes what later instances pass
		/// to the base constructor.
		/// </summary>
		public static string TYPE = "standardroom_space";
	}

	public class StandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{

		public StandardRoomAttributeConfigurationBuilder()
			: base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.StandardRoomBuilder, Key.StdRoomRoomConfiguration)
		{
		}

		protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultStandardRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}

		public static string TYPE = "standardroom";
	}
}
