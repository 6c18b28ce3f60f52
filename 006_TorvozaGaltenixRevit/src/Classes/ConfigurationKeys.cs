using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Registry keys of the last used article and area configurations, beside the room and space
    /// configuration keys of <see cref="Registry.Key"/> (HKEY_CURRENT_USER\Software\galteNix).
    /// </summary>
    internal class ConfigurationKey : Registry.IKey
    {
        public static readonly ConfigurationKey ArticleConfiguration = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "ArticleConfiguration");
        public static readonly ConfigurationKey AreaConfiguration = new ConfigurationKey(@"HKEY_CURRENT_USER\Software\galteNix", "AreaConfiguration");

        private ConfigurationKey(string path, string name)
        {
            Path = path;
            Name = name;
        }

        public string Path { get; private set; }
        public string Name { get; private set; }

        public Registry.IKey WithPrefix(string prefix)
        {
            return new ConfigurationKey(Path, prefix + Name);
        }

        public Registry.IKey WithSuffix(string suffix)
        {
            return new ConfigurationKey(Path, Name + suffix);
        }
    }
}
