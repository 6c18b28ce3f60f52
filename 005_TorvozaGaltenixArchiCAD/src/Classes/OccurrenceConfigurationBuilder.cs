/*
 * Configures how ArchiCAD objects map to room article occurrences. It registers under
 * "ac-occurrence", builds on the project's occurrence builder and uses the "archicad-addon-"
 * prefix.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry.Key;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public class OccurrenceConfigurationBuilder : AttributeConfigurationBuilder
	{
		/// <summary>
		/// Declared const, so callers compile the literal in rather than reading the field.
		/// </summary>
		public const string Type = "ac-occurrence";

		public OccurrenceConfigurationBuilder(CSProject project) : base(Type, project, project.RoomArticleOccurrenceBuilder, OccurrenceConfiguration.WithPrefix("archicad-addon-"))
		{ }

		/// <summary>
		/// Returns a new DefaultOccurrenceConfiguration from this builder and both attribute
		/// managers.
		/// </summary>
		protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultOccurrenceConfiguration(this, manager, GaltenixAttributeManager);
		}
	}
}
