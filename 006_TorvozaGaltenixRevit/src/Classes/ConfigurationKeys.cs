/*
 * Registry keys for the family image export settings. Every key uses the same path and differs
 * only by its value name. The constructor is private, so the only instances are the six static
 * fields below and the copies made by WithPrefix and WithSuffix.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Registry keys of the family image export options (<see cref="FamilyImageExporterOptions"/>),
    /// beside the keys of <see cref="Registry.Key"/> (HKEY_CURRENT_USER\Software\galteNix).
    /// </summary>
    internal class ConfigurationKey : Registry.IKey
    {
        /// <summary>
        /// All six share one path; only the value name changes from key to key.
        /// </summary>
        public static readonly ConfigurationKey FamilyImageAdd = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "FamilyImageAdd");
        public static readonly ConfigurationKey FamilyImageDeleteExisting = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "FamilyImageDeleteExisting");
        public static readonly ConfigurationKey FamilyImageGenerateNew3DView = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "FamilyImageGenerateNew3DView");
        public static readonly ConfigurationKey FamilyImageUpload2DViews = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "FamilyImageUpload2DViews");
        public static readonly ConfigurationKey FamilyImageUpload3DViews = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "FamilyImageUpload3DViews");
        public static readonly ConfigurationKey FamilyImageUploadElevationViews = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "FamilyImageUploadElevationViews");

        private ConfigurationKey(string path, string name)
        {
            Path = path;
            Name = name;
        }

        public string Path { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Returns a new key with the same path and leaves this one unchanged: prefix "Old" turns
        /// FamilyImageAdd into OldFamilyImageAdd.
        /// </summary>
        public Registry.IKey WithPrefix(string prefix)
        {
            return new ConfigurationKey(Path, prefix + Name);
        }

        /// <summary>
        /// Appends to the value name, so suffix "2" gives FamilyImageAdd2 under the same path.
        /// </summary>
        public Registry.IKey WithSuffix(string suffix)
        {
            return new ConfigurationKey(Path, Name + suffix);
        }
    }
}
