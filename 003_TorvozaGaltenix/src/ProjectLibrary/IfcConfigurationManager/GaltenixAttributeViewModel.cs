using System;
using System.Collections.Generic;
using Npgsql;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    /// <summary>
    /// A Galtenix data attribute (core attribute or measurement) that a configuration item maps to
    /// an IFC query for one element type.
    /// </summary>
    public class GaltenixAttributeViewModel : Torvoza.MVVM.ViewModelBase
    {
        /// <summary>
        /// The core attributes each element type offers for binding: those the IFC readers and
        /// writers look up in a configuration (the key, name and article number; NKKN group when
        /// the project shows NKKN). Measurements of spaces come from GetMeasurements.
        /// </summary>
        public static readonly Dictionary<ConfigurationElementType, List<GaltenixAttributeViewModel>> PredefinedAttributes = new Dictionary<ConfigurationElementType, List<GaltenixAttributeViewModel>>
        {
            { ConfigurationElementType.IfcSpace, new List<GaltenixAttributeViewModel> { Core("RoomFunctionNumber", ConfigurationElementType.IfcSpace), Core("Name", ConfigurationElementType.IfcSpace) } },
            { ConfigurationElementType.IfcElementType, new List<GaltenixAttributeViewModel> { Core("BimID", ConfigurationElementType.IfcElementType), Core("ArticleNumber", ConfigurationElementType.IfcElementType), Core("Name", ConfigurationElementType.IfcElementType), Core("NKKNGroup", ConfigurationElementType.IfcElementType) } },
            { ConfigurationElementType.IfcElement, new List<GaltenixAttributeViewModel> { Core("BimID", ConfigurationElementType.IfcElement), Core("ArticleNumber", ConfigurationElementType.IfcElement), Core("Name", ConfigurationElementType.IfcElement) } },
            { ConfigurationElementType.TidaSystem, new List<GaltenixAttributeViewModel>() },
            { ConfigurationElementType.TidaComponent, new List<GaltenixAttributeViewModel>() },
            { ConfigurationElementType.TidaComponentType, new List<GaltenixAttributeViewModel>() },
            { ConfigurationElementType.TidaMaintenance, new List<GaltenixAttributeViewModel>() },
        };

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

        /// <summary>
        /// The attribute rooms or articles are matched to model objects by: the room function
        /// number for spaces, the BIM id for element types and elements (names ignoring case).
        /// </summary>
        public bool IsKeyAttribute
        {
            get
            {
                return string.Equals(Attribute, "RoomFunctionNumber", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(Attribute, "BimID", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The room measurement types as space attributes, in their list order; read-only types stay read-only.</summary>
        public static List<GaltenixAttributeViewModel> GetMeasurements(Torvoza.Galtenix.Library.cSQLConnection connection)
        {
            var result = new List<GaltenixAttributeViewModel>();
            using (var cmd = new NpgsqlCommand("SELECT name, COALESCE(read_only, false) FROM room_measurement_type ORDER BY position, name", connection.Connection))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(new GaltenixAttributeViewModel(reader.GetString(0), GaltenixAttributeType.Measurment, "numeric", ConfigurationElementType.IfcSpace, reader.GetString(0)) { IsReadOnly = reader.GetBoolean(1) });
                }
            }
            return result;
        }

        private static GaltenixAttributeViewModel Core(string attribute, ConfigurationElementType elementType)
        {
            return new GaltenixAttributeViewModel(attribute, GaltenixAttributeType.CORE, "text", elementType, attribute);
        }
    }
}
