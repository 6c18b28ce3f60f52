using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Default article mappings to type parameters: the galteNix id is the key that links a type to
    /// its item, item number and name go from galteNix to the type.
    /// </summary>
    internal class DefaultArticleAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultArticleAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, "article")
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            var elements = new List<AttributeConfigurationElement>();
           
            elements.Add(AddElement("article_id", "galteNix Id", AttributeConfigurationElementDirection.Key));
            elements.Add(AddElement("article_func_no", "galteNix Item no", AttributeConfigurationElementDirection.ToExternalApplication));
            elements.Add(AddElement("name", "galteNix Item name", AttributeConfigurationElementDirection.ToExternalApplication));
            return elements;
        }
    }
}
