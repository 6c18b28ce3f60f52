/*
 * Galtenix attribute kinds, stored as the integers 0 and 1.
 */
namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public enum GaltenixAttributeType
    {
        CORE = 0,
        Measurment = 1,
    }
}
