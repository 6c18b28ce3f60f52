/*
 * Configures how ArchiCAD objects map to articles. It registers under the type key "ac-object",
 * builds on the project's article builder and uses article configuration with the
 * "archicad-addon-" prefix.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry.Key;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	public class ObjectAttributeConfigurationBuilder : AttributeConfigurationBuilder
	{
        public static readonly string Type = "ac-object";

        public ObjectAttributeConfigurationBuilder(CSProject project) : base(Type,
            project, project.ArticleBuilder, ArticleConfiguration.WithPrefix("archicad-addon-"))
		{ }

		/// <summary>
		/// Returns a new DefaultObjectAttributeConfiguration built from this builder, the given
		/// external manager and the inherited GaltenixAttributeManager.
		/// </summary>
		protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
		{
			return new DefaultObjectAttributeConfiguration(this, manager, GaltenixAttributeManager);
		}
	}
}
