/*
 * A read-only attribute defined by a raw select expression and its result alias. The alias is also
 * used as the StringId, so lookups by id use the result column name.
 */
using System;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbSelectAttributeDefinition : DbAttributeDefinition
    {
        private String selectAttribPart;
        private String selectAsNamePart;

        public DbSelectAttributeDefinition(String name, String selectAttrib, String selectAsName, AttributeType attributeType)
        {
            this.Label = name;
            this.IsReadOnly = true;
            this.AttributeType = attributeType;
            // Left out of default loads, so it appears in a query only when requested.
            this.IsDefaultIncludedInLoad = false;
            this.selectAttribPart = selectAttrib;
            this.selectAsNamePart = selectAsName;
            this.StringId = selectAsName;
        }

        public override string SelectAttrib
        {
            get { return selectAttribPart; }
        }
        
        public override string SelectAs
        {
            get { return selectAsNamePart; }
        }
    }
}
