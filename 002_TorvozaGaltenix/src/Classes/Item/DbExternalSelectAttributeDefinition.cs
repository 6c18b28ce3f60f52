/*
 * A read-only select attribute whose expression comes from a joined relation described by FromPart
 * and JoinParameters. It is left out of the default load, while IncludeInDefaultConfiguration
 * starts as true.
 */
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbExternalSelectAttributeDefinition : DbSelectAttributeDefinition, IDbExternalFromAttributeDefinition
    {
        public DbExternalSelectAttributeDefinition(String name, String selectPart, String selectAsName, AttributeType attributeType)
            : base(name, selectPart, selectAsName, attributeType)
        {
            this.IsDefaultIncludedInLoad = false;
            this.IncludeInDefaultConfiguration = true;
        }

        public string FromPart { get; set; }

        public bool IncludeInDefaultConfiguration { get; set; }

        public Dictionary<string, object> JoinParameters { get; set; }
    }
}
