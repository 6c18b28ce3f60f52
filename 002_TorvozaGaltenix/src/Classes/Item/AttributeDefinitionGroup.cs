/*
 * Named group for attribute definitions; AttributeDefinition.GroupLabel reads its label, which is
 * fixed at construction.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public class AttributeDefinitionGroup
    {
        private string label;
        private List<AttributeDefinition> definitions;

        public AttributeDefinitionGroup(string label)
        {
            this.label = label;
            this.definitions = new List<AttributeDefinition>();
        }

        public string Label
        {
            get { return this.label; }
        }
    }
}
