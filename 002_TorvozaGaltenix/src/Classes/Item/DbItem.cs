using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Item loaded from one database relation (DbRelationName), holding one DbAttribute per loaded
    /// attribute definition. Save inserts, updates or deletes the row.
    /// </summary>
    public abstract class DbItem : IDbItem, INotifyPropertyChanged
    {
        private readonly List<DbAttribute> attributes = new List<DbAttribute>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public IProject Project { get; set; }

        public bool IsNew { get; set; }

        /// <summary>True when some attribute was changed since loading or saving.</summary>
        public bool HasChanged { get { return attributes.Any(a => a.HasChanged); } }

        public bool IsDeleted { get; set; }

        public IEnumerable<DbAttribute> Attributes { get { return attributes; } }

        public abstract bool IsEditable { get; }

        protected abstract string DbRelationName { get; }

        /// <summary>
        /// The alias the builder's queries give DbRelationName; columns under it are the item's own.
        /// </summary>
        protected virtual string DbRelationAlias { get { return DbRelationName; } }

        internal void AddAttribute(DbAttribute attribute)
        {
            attributes.RemoveAll(a => a.Definition.Equals(attribute.Definition));
            attributes.Add(attribute);
        }

        public bool HasAttribute(string stringId)
        {
            return attributes.Any(a => a.Definition.StringId == stringId);
        }

        /// <summary>Throws when the attribute was not loaded.</summary>
        public DbAttribute GetAttribute(string stringId)
        {
            DbAttribute attribute = attributes.FirstOrDefault(a => a.Definition.StringId == stringId);
            if (attribute == null)
            {
                throw new GaltenixException("Attribute '{0}' is not loaded on {1}".FormatWith(stringId, GetType().Name));
            }
            return attribute;
        }

        public DbAttribute GetAttribute(DbAttributeDefinition attributeDefinition)
        {
            return GetAttribute(attributeDefinition.StringId);
        }

        public object GetValue(string stringId)
        {
            return GetAttribute(stringId).Value;
        }

        public void SetValue(string stringId, object value)
        {
            GetAttribute(stringId).Value = value;
        }

        /// <summary>Sets a value as loaded from the database (no read-only check).</summary>
        public void LoadValue(string stringId, object value)
        {
            GetAttribute(stringId).LoadValue(value);
        }

        internal void LoadFromReader(NpgsqlDataReader reader, IEnumerable<DbAttributeDefinition> definitions)
        {
            foreach (DbAttributeDefinition definition in definitions)
            {
                DbAttribute attribute = attributes.FirstOrDefault(a => a.Definition.Equals(definition)) ?? definition.CreateAttribute(this);
                attribute.LoadFromReader(reader);
                attribute.SetValueIsSaved();
            }
            IsNew = false;
        }

        /// <summary>
        /// Writes the item: a deleted item is deleted, a new one inserted (returning attributes are
        /// read back), otherwise the changed columns are updated. External attributes save their
        /// own rows afterwards.
        /// </summary>
        /// <summary>
        /// A copy of this item as TDbItem: same project, new/deleted state and attribute values,
        /// not linked to this item (saving it writes the same row unless it is new).
        /// </summary>
        protected TDbItem Clone<TDbItem>() where TDbItem : DbItem, new()
        {
            TDbItem copy = new TDbItem { Project = Project, IsNew = IsNew, IsDeleted = IsDeleted };
            foreach (DbAttribute attribute in attributes)
            {
                attribute.Definition.CreateAttribute(copy);
                copy.LoadValue(attribute.Definition.StringId, attribute.Value);
            }
            return copy;
        }

        public virtual bool Save()
        {
            if (IsDeleted && IsNew)
            {
                return true;
            }

            List<DbAttribute> columns = attributes.Where(IsOwnColumn).ToList();
            NpgsqlCommand command = Project.RawConnection.CreateCommand();
            List<DbAttribute> keys = columns.Where(a => a.Definition is DbSerialAttributeDefinition).ToList();
            if (keys.Count == 0)
            {
                keys = columns.Where(a => a.Definition is DbAttributeKeyDefinition || a.Definition is global::Torvoza.Galtenix.Classes.Attribute.DbAttributeStaticValueDefinition).ToList();
            }
            string where = string.Join(" AND ", keys.Select(k => "{0}=:{1}".FormatWith(((DbValueAttributeDefinition)k.Definition).DbAttribName, k.Definition.StringId)));

            if (IsDeleted)
            {
                command.CommandText = "DELETE FROM {0} WHERE {1}".FormatWith(DbRelationName, where);
                command.Parameters.AddRange(keys.Select(k => k.SqlParameter).ToArray());
                command.ExecuteNonQuery();
                return true;
            }

            if (IsNew)
            {
                // Set values, keys and values given to the new item for its relation's columns (under an alias,
                // those named with it) are written; other columns keep their database defaults.
                List<DbAttribute> toWrite = columns.Where(a => !(a.Definition is DbSerialAttributeDefinition) && (a.HasChanged || keys.Contains(a) || (a.Value != null && (DbRelationAlias == DbRelationName || IsQualifiedOwnColumn(a))))).ToList();
                List<DbAttributeDefinition> returning = attributes.Select(a => a.Definition).Where(d => d.IsReturningAttribute && !(d is DbExternalAttributeDefinition)).ToList();
                command.CommandText = "INSERT INTO {0} ({1}) VALUES ({2})".FormatWith(
                    DbRelationName,
                    string.Join(", ", toWrite.Select(a => ((DbValueAttributeDefinition)a.Definition).DbAttribName)),
                    string.Join(", ", toWrite.Select(a => ":" + a.Definition.StringId)));
                if (toWrite.Count == 0)
                {
                    command.CommandText = "INSERT INTO {0} DEFAULT VALUES".FormatWith(DbRelationName);
                }
                if (returning.Any())
                {
                    command.CommandText += " RETURNING " + string.Join(", ", returning.Select(d => d.ReturningSelectPart));
                }
                command.Parameters.AddRange(toWrite.Select(a => a.SqlParameter).ToArray());
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read() && returning.Any())
                    {
                        LoadFromReader(reader, returning);
                    }
                }
                IsNew = false;
            }
            else
            {
                List<DbAttribute> changed = columns.Where(a => a.HasChanged && !keys.Contains(a)).ToList();
                if (changed.Any())
                {
                    command.CommandText = "UPDATE {0} SET {1} WHERE {2}".FormatWith(
                        DbRelationName,
                        string.Join(", ", changed.Select(a => "{0}=:{1}".FormatWith(((DbValueAttributeDefinition)a.Definition).DbAttribName, a.Definition.StringId))),
                        where);
                    command.Parameters.AddRange(changed.Concat(keys).Select(a => a.SqlParameter).ToArray());
                    command.ExecuteNonQuery();
                }
            }

            foreach (DbAttribute attribute in columns)
            {
                attribute.SetValueIsSaved();
            }

            bool success = true;
            foreach (DbExternalAttribute external in attributes.OfType<DbExternalAttribute>().ToList())
            {
                success &= external.Save();
                external.SetValueIsSaved();
            }
            return success;
        }

        /// <summary>
        /// A plain column of this item's relation: a value definition without alias or aliased with
        /// the relation name.
        /// </summary>
        private bool IsOwnColumn(DbAttribute attribute)
        {
            var definition = attribute.Definition as DbValueAttributeDefinition;
            if (definition == null || attribute is DbExternalAttribute)
            {
                return false;
            }
            if (IsQualifiedOwnColumn(attribute))
            {
                return true;
            }
            // Not under an alias: a column of the relation, or a writable column read through an
            // expression (e.g. quantity selected as gross_quantity).
            string selected = string.IsNullOrEmpty(definition.CustomSelectAttrib) ? definition.DbAttribName : definition.CustomSelectAttrib;
            return definition.SelectAttrib == selected && (selected == definition.DbAttribName || !definition.IsReadOnly);
        }

        /// <summary>A column selected under the relation's name or alias.</summary>
        private bool IsQualifiedOwnColumn(DbAttribute attribute)
        {
            var definition = (DbValueAttributeDefinition)attribute.Definition;
            return definition.SelectAttrib == DbRelationName + "." + definition.DbAttribName
                || definition.SelectAttrib == DbRelationAlias + "." + definition.DbAttribName;
        }

        public override string ToString()
        {
            return "{0} ({1})".FormatWith(GetType().Name, DbRelationName);
        }
    }
}
