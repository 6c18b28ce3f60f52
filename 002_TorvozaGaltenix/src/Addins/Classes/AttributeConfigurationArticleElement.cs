/*
 * Stores its rows in a separate article element relation; all other behaviour, including the
 * dynamic number columns, comes from AttributeConfigurationDynElement.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    public class AttributeConfigurationArticleElement : AttributeConfigurationDynElement
    {
        protected override string DbRelationName
        {
            get { return "external_app_configuration_article_element"; }
        }
    }
}
