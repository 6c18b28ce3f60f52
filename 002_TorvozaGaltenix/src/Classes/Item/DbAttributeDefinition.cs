/*
 * Adds the SQL side to a definition. Subclasses supply the selected expression and its alias,
 * SelectPart joins them as "expr as alias", and CreateAttribute makes a DbAttribute that registers
 * itself on the item.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    // should not be inherited directly (but through the subclasses espesially: DbValueAttributeDefinition and DbExternalAttributeDefinition)
    public abstract class DbAttributeDefinition : AttributeDefinition
    {
        public abstract string SelectAttrib { get; }
        public abstract string SelectAs { get; }

        public bool IsSelected { get; set; }
        public string SelectPart
        {
            // Example: SelectAttrib dyn7.numeric_data with SelectAs dyn7 gives "dyn7.numeric_data
            // as dyn7"; the reader later looks values up by the alias.
            get { return SelectAttrib + " as " + SelectAs; }
        }

        public bool IsReturningAttribute { get; set; }
        public virtual string ReturningSelectPart
        {
            get { return SelectPart; }
        }

        /// <summary>
        /// Read by DbItemBuilderBase.GetDefaultAttributeDefinitions to choose what is loaded when
        /// nothing else is asked for.
        /// </summary>
        public bool IsDefaultIncludedInLoad { get; set; }

        public virtual DbAttribute CreateAttribute(DbItem forItem)
        {
            return new DbAttribute(this, forItem);
        }

        public override string ToString()
        {
            return string.Format("{0}. Label: '{1}' StrId: '{2}', UnitType: {3}, StorageType: {4}", GetType().Name, Label, StringId, AttributeType.UnitType, AttributeType.StorageType);
        }
    }
}
