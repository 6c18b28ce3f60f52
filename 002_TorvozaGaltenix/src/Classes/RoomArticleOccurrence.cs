using System;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Placement of an article in a room. The concrete subclass names the only table it may write
    /// to.
    /// </summary>
    public abstract class RoomArticleOccurrence : DbItem, IArticleOccurrence
    {
        public abstract string SaveToTableName { get; }

        public Int32 QuantityId
        {
            get
            {
                return (Int32)this.GetAttribute("quantity_id").Value;
            }
        }

        public Int32 GrossQuantity
        {
            get
            {
                return (Int32)this.GetAttribute("quantity").Value;
            }
            set
            {
                if (!IsEditable)
                {
                    throw new ApplicationException("Can not set quantity to read only occurrence!");
                }
                this.GetAttribute("quantity").Value = value;
            }
        }

        public Int32 RoomId
        {
            get
            {
                // A missing room id reads as -1.
                return (int)(this.GetAttribute("room_id").Value ?? -1);
            }
        }

        public Int32? ArticleId
        {
            get
            {
                return (Int32?)this.GetAttribute("article_id").Value;
            }
        }

        public String Priority
        {
            get
            {
                return this.GetAttribute("priority").StrValue;
            }
            set
            {
                this.GetAttribute("priority").Value = value;
            }
        }

        public String Owner
        {
            get
            {
                return this.GetAttribute("owner").StrValue;
            }
            set
            {
                this.GetAttribute("owner").Value = value;
            }
        }

        public int? ListType
        {
            get { return (int?)this.GetAttribute("equipment_list_type_id").Value; }
            internal set { this.GetAttribute("equipment_list_type_id").Value = value; }
        }

        public string TableName
        {
            get
            {
                return this.GetAttribute("table_name").StrValue;
            }
        }

        public bool IsReadOnly { get; set; }

        public override bool IsEditable
        {
            get
            {
                return !this.IsReadOnly;
            }
        }

        /// <summary>
        /// Saving is refused with an exception when the loaded row came from a different table than
        /// this subclass writes to.
        /// </summary>
        protected override string DbRelationName
        {
            get
            {
                if (TableName == SaveToTableName)
                {
                    return this.SaveToTableName;
                }
                throw new ApplicationException("Can not save to table: {0} for item: {1}".FormatWith(TableName, GetType().Name));
            }
        }

        /// <summary>The occurrence builders name the occurrence relation "occurrence".</summary>
        protected override string DbRelationAlias
        {
            get { return "occurrence"; }
        }

        public bool Delete()
        {
            if (IsEditable)
            {
                this.IsDeleted = true;
                return this.Save();
            }
            return false;
        }

        /// <summary>
        /// Read-only occurrences only save their external attributes, and only when
        /// article_permission is set and is 2 or less. Otherwise nothing is saved and the method
        /// returns false.
        /// </summary>
        public override bool Save()
        {
            if (!this.IsEditable)
            {
                bool savedExternals = true;
                if (this.GetAttribute("article_permission").Value == null || (int)this.GetAttribute("article_permission").Value > 2)
                {
                    return false;
                }
                var extAttributes = this.Attributes.OfType<DbExternalAttribute>();
                foreach (var extAttribute in extAttributes)
                {
                    if(extAttribute != null && extAttribute.HasChanged)
                    {
                        savedExternals &= extAttribute.Save();
                    }
                }
                return savedExternals;
            }
            return base.Save();
        }
    }
}
