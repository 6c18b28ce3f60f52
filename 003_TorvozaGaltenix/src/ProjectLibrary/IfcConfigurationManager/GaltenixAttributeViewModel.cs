namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    /// <summary>
    /// A Galtenix data attribute (core attribute or measurement) that a configuration item maps to
    /// an IFC query for one element type.
    /// </summary>
    public class GaltenixAttributeViewModel : Torvoza.MVVM.ViewModelBase
    {
        public GaltenixAttributeViewModel(string attribute, GaltenixAttributeType type, string dataType, ConfigurationElementType elementType, string label)
        {
            Attribute = attribute;
            Type = type;
            DataType = dataType;
            ElementType = elementType;
            Label = label;
        }

        /// <summary>Name of the attribute as stored in a configuration.</summary>
        public string Attribute { get; private set; }

        public GaltenixAttributeType Type { get; private set; }

        public string DataType { get; private set; }

        public ConfigurationElementType ElementType { get; private set; }

        public string Label { get; private set; }

        /// <summary>A read-only attribute is only read from the model, never written back to the database.</summary>
        public bool IsReadOnly { get; set; }
    }
}
