namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    /// <summary>
    /// The Galtenix data groups an IFC configuration maps attributes for; the name is the IFC
    /// object kind the configuration stores them under (e.g. "IfcSpace").
    /// </summary>
    public enum ConfigurationElementType
    {
        /// <summary>Rooms.</summary>
        IfcSpace = 0,
        /// <summary>Articles.</summary>
        IfcElementType = 1,
        /// <summary>Equipment occurrences.</summary>
        IfcElement = 2,
        TidaSystem = 3,
        TidaComponent = 4,
        TidaComponentType = 5,
        TidaMaintenance = 6
    }
}
