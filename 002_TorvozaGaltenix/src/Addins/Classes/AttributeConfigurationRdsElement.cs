/*
 * Inherits all behavior of AttributeConfigurationDynElement but stores its rows in the
 * "external_app_configuration_rfp_element" relation.
 */
namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfigurationRdsElement : AttributeConfigurationDynElement
    {
        protected override string DbRelationName
        {
            get { return "external_app_configuration_rfp_element"; }
        }
    }
}
