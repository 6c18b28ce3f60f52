namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// One entry of an IFC configuration: the Galtenix attribute (AttributeName) of an element type
    /// (IfcObjectName: IfcSpace, IfcElementType, IfcElement …) and the EDMI select path that reads
    /// it from the model (SelectStatement). CanUpdateDatabase: the value read is written to the
    /// database (an update binding), otherwise it only links.
    /// </summary>
    public class IfcConfigurationAttribute
    {
        public IfcConfigurationAttribute(string attributeName, string attributeType, string selectStatement, bool canUpdateDatabase, string dataType, string ifcObjectName)
        {
            AttributeName = attributeName;
            AttributeType = attributeType;
            SelectStatement = selectStatement;
            CanUpdateDatabase = canUpdateDatabase;
            DataType = dataType;
            IfcObjectName = ifcObjectName;
        }

        public string AttributeName { get; private set; }

        public string AttributeType { get; private set; }

        public string SelectStatement { get; set; }

        public bool CanUpdateDatabase { get; set; }

        public string DataType { get; set; }

        public string IfcObjectName { get; private set; }

        /// <summary>The column name the value gets in a query result, unique per element type and attribute (e.g. "ifcspace_name").</summary>
        public string SelectAs
        {
            get { return (IfcObjectName + "_" + AttributeName).ToLower(); }
        }

        /// <summary>
        /// The select item for an EDMI query, "path->alias": the select path, after the base path
        /// of the related instance when one is given (e.g. the space an element is contained in).
        /// </summary>
        public string GetEdmiSelect(string basePath)
        {
            return (string.IsNullOrEmpty(basePath) ? SelectStatement : basePath + "." + SelectStatement) + "->" + SelectAs;
        }
    }
}
