/*
 * Defines a database value attribute that carries a fixed value next to its column name, with the
 * label and relation alias passed to the base as empty strings.
 */
using System;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes.Attribute
{
    public class DbAttributeStaticValueDefinition : DbValueAttributeDefinition
    {
        public DbAttributeStaticValueDefinition(string databaseAttribute,
            bool isReadOnly,
            bool replaceEmptyWithNull,
            object staticValue,
            AttributeType attributeType) :
            base(string.Empty, string.Empty, databaseAttribute, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            StaticValue = staticValue;
        }

        /// <summary>
        /// Stored exactly as passed, with no conversion against the attribute type.
        /// </summary>
        public object StaticValue { get; private set; }
    }
}
