namespace Torvoza.Galtenix.Library
{
    /// <summary>Name of a stored IFC configuration and whether it is a default (unchangeable) one, as the configuration list shows it.</summary>
    public class ConfigurationDefinition
    {
        public ConfigurationDefinition(string name, bool isDefault)
        {
            Name = name;
            IsDefault = isDefault;
        }

        public string Name { get; private set; }

        public bool IsDefault { get; private set; }
    }
}
