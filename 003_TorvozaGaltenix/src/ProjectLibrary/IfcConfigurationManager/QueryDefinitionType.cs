/*
 * How a query is defined, stored as the integers 0 to 2.
 */
namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public enum QueryDefinitionType
    {
        PropertyName = 0,
        PropertySet = 1,
        Custom = 2,
    }
}
