/*
 * Supplies the default "article" mapping, which ties three Galtenix article attributes to Revit
 * parameters named by strings. The base class requests these through LoadConfigElements.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class DefaultArticleAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultArticleAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, "article")
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            var elements = new List<AttributeConfigurationElement>();
           
            // The id only pushes to Galtenix, while the item number and name sync in both
            // directions; a new list is built on every call.
            elements.Add(AddElement("article_id", "galteNix Id", AttributeConfigurationElementDirection.PUSH_TO_GALTENIX));
            elements.Add(AddElement("article_func_no", "galteNix Item no", AttributeConfigurationElementDirection.BI_DIRECTIONAL));
            elements.Add(AddElement("name", "galteNix Item name", AttributeConfigurationElementDirection.BI_DIRECTIONAL));
            return elements;
        }
    }
}
