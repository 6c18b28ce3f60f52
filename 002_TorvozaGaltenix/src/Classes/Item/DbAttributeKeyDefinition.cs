namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Key attribute definition. 
    /// Class exists to differ from standard Value attributes. Not to be used in DbItem
    /// </summary>
    public class DbAttributeKeyDefinition : DbValueAttributeDefinition
    {
        /// <summary>
        /// Key definitions have no label or relation alias; ForeignKeyNameId names the related key.
        /// </summary>
        public DbAttributeKeyDefinition(string databaseAttribute, bool isReadOnly, bool replaceEmptyWithNull, string foreignKeyNameId, AttributeType attributeType)
            : base(string.Empty, string.Empty, databaseAttribute, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            ForeignKeyNameId = foreignKeyNameId;
        }

        public string ForeignKeyNameId { get; private set; }
    }
}
