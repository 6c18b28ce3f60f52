/*
 * Presents a value stored in a separate database item as if it were an attribute of the owning
 * item. The constructor obtains the value item from the definition and gives it the owner's
 * project; it also marks the item new when the owner is new. Every read, write and load is
 * forwarded to the value item's attribute named by the definition's ValueAttributeDefinition. Save
 * decides whether the value item is saved, deleted or left alone, copies foreign keys and fixed
 * values into it, and then saves it. Loading from a reader marks the value item new when the
 * joined column is NULL.
 */
using System;
using Torvoza.Galtenix.Classes.Attribute;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbExternalAttribute : DbAttribute
    {
        private readonly DbItem valueItem;
        
        public DbExternalAttribute(DbExternalAttributeDefinition externalDefenition, DbItem forItem)
            : base(externalDefenition, forItem)
        {
            valueItem = externalDefenition.CreateExternalValueItem();
            valueItem.Project = forItem.Project;
            // A new owner has no row yet, so there can be no stored value row for it either.
            if (forItem.IsNew)
            {
                valueItem.IsNew = true;
            }
        }

        public override Object Value
        {
            get
            {
                if(valueItem != null)
                {
                    return valueItem.GetAttribute(ValueDef).Value;
                }
                return null;
            }
            set
            {
                valueItem.GetAttribute(ValueDef).Value = value;
            }
        }

        public override String StrValue
        {
            get
            {
                if (valueItem == null)
                {
                    return string.Empty;
                }
                return valueItem.GetAttribute(ValueDef).StrValue;
            }
        }

        public override string FormattedValue
        {
            get
            {
                if (valueItem == null)
                {
                    return string.Empty;
                }
                return valueItem.GetAttribute(ValueDef).FormattedValue;
            }
        }

        public override bool? BooleanValue
        {
            get
            {
                if (valueItem == null)
                {
                    return null;
                }
                return valueItem.GetAttribute(ValueDef).BooleanValue;
            }
        }

        public override bool HasChanged
        {
            get
            {
                return valueItem.GetAttribute(ValueDef).HasChanged;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                return valueItem == null || valueItem.GetAttribute(ValueDef).IsEmpty;
            }
        }

        private DbValueAttributeDefinition ValueDef
        {
            get
            {
                return ((DbExternalAttributeDefinition)base.Definition).ValueAttributeDefinition;
            }
        }
        
        public Boolean Save()
        {
            // An unchanged value needs no database work and counts as success.
            if (!HasChanged)
            {
                return true;
            }

            // An empty value that was never stored is not written at all.
            if (IsEmpty && valueItem.IsNew)
            {
                return true;
            }

            // Clearing a stored value marks its item deleted instead of saving an empty value.
            if (IsEmpty && !valueItem.IsNew)
            {
                valueItem.IsDeleted = true;
            }
            else if (!IsEmpty && valueItem.IsDeleted)
            {
                // A value set again after being marked deleted turns the item back into a new one.
                valueItem.IsDeleted = false;
                valueItem.IsNew = true;
            }
            
            // Before saving, each key definition is copied onto the value item: foreign keys take
            // the owner's current attribute value, and static definitions take their fixed value.
            foreach (var attributeDefinition in ((DbExternalAttributeDefinition)base.Definition).GetKeyAttributeDefinitions())
            {
                DbAttributeKeyDefinition dbAttributeKeyDefinition = attributeDefinition as DbAttributeKeyDefinition;
                if (dbAttributeKeyDefinition != null)
                {
                    DbAttribute forignKey = this.Item.GetAttribute(dbAttributeKeyDefinition.ForeignKeyNameId);
                    DbAttribute keyAttribute;
                    if (valueItem.HasAttribute(dbAttributeKeyDefinition.StringId))
                    {
                        keyAttribute = valueItem.GetAttribute(dbAttributeKeyDefinition.StringId);
                    }
                    else
                    {
                        // Created on demand, because CreateExternalValueItem only adds the value
                        // attribute to the item.
                        keyAttribute = dbAttributeKeyDefinition.CreateAttribute(valueItem);
                    }
                    keyAttribute.LoadValue(forignKey.Value);
                }

                DbAttributeStaticValueDefinition staticValueDefinition = attributeDefinition as DbAttributeStaticValueDefinition;
                
                if (staticValueDefinition != null)
                {
                    DbAttribute staticValueAttribute;
                    if (valueItem.HasAttribute(staticValueDefinition.StringId))
                    {
                        staticValueAttribute = valueItem.GetAttribute(staticValueDefinition.StringId);
                    }
                    else
                    {
                        staticValueAttribute = staticValueDefinition.CreateAttribute(valueItem);
                    }
                    staticValueAttribute.LoadValue(staticValueDefinition.StaticValue);
                }
                
            }
            
            // Returns the value item's own save result, including in the delete case.
            return valueItem.Save();
        }

        public override bool LoadValue(object value)
        {
            return valueItem.GetAttribute(ValueDef).LoadValue(value);
        }

        internal override bool LoadFromReader(NpgsqlDataReader reader)
        {
            var retval = base.LoadFromReader(reader);
            // A NULL in the joined column means the owner has no stored value row yet.
            if (reader[this.Definition.SelectAs] == DBNull.Value)
            {
                valueItem.IsNew = true;
            }

            return retval;
        }
    }
}
