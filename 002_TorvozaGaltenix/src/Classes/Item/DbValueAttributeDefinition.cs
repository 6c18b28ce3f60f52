/*
 * Maps an attribute to one database column, optionally qualified by a relation alias, and builds
 * the select expression, result alias and returning clause from them. Every constructor runs the
 * main one, which uses the column name as StringId, includes the column in default loads and
 * stores the empty-to-null flag. The other forms add a group, set a separate StringId or leave out
 * the alias. CustomSelectAttrib replaces the column only in the select expression, not in the
 * alias or the returning clause.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public class DbValueAttributeDefinition : DbAttributeDefinition
    {
        private readonly string relationAlias;

        public DbValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType)
        {
            this.StringId = databaseAttributeName;
            this.Label = label;
            this.AttributeType = attributeType;
            this.IsReadOnly = isReadOnly;
            this.IsDefaultIncludedInLoad = true;
            this.DbAttribName = databaseAttributeName;
            this.relationAlias = relationAlias;
            ReplaceEmptyWithNull = replaceEmptyWithNull;
        }

        /// <summary>
        /// Same as the main constructor, but the lookup id differs from the column name.
        /// </summary>
        /// <summary>
        /// Named-argument form used by the add-in configuration tables; values are stored as they
        /// are (the key direction 0 and false flags are values there, read back as such).
        /// </summary>
        public DbValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isUnmodifiable = false, AttributeType attrType = null)
            : this(label, relationAlias, databaseAttributeName, isUnmodifiable, false, attrType)
        {
        }

        public DbValueAttributeDefinition(string stringId, string label, string relationAlias, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType)
            : this(label, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            // Replaces the column-name StringId set by the main constructor, so lookups use this
            // id while SQL still uses the column.
            this.StringId = stringId;
        }

        public DbValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType)
            : this(label, string.Empty, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        { }

        public DbValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType, AttributeDefinitionGroup group)
            : this(label, string.Empty, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            AttributeGroup = group;
        }

        public DbValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType, AttributeDefinitionGroup group)
            : this(label, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            AttributeGroup = group;
        }

        public bool ReplaceEmptyWithNull { get; private set; }

        public string DbAttribName { get; private set; }

        public string CustomSelectAttrib { get; set; }

        public override string SelectAttrib
        {
            get
            {
                // Example: alias r and column name give r.name; with CustomSelectAttrib title the
                // result is r.title.
                string alias = string.Empty;
                if (!string.IsNullOrEmpty(relationAlias))
                {
                    alias = "{0}.".FormatWith(relationAlias);
                }
                if (!string.IsNullOrEmpty(CustomSelectAttrib))
                {
                    return alias + CustomSelectAttrib;
                }
                return alias + DbAttribName;
            }
        }

        public override string SelectAs
        {
            get
            {
                // Example: alias r and column name give r_name, which keeps same-named columns
                // from different relations apart; without an alias the result is just name.
                if (string.IsNullOrEmpty(relationAlias))
                {
                    return DbAttribName;
                }
                return relationAlias + "_" + DbAttribName;
            }
        }

        public override string ReturningSelectPart
        {
            // Example: name AS r_name, so returned values come back under the same alias that
            // selects use.
            get { return DbAttribName + " AS " + SelectAs; }
        }
    }
}
