using System;
using System.Data.Common;
using NpgsqlTypes;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Shared attribute used in DbItems
    /// </summary>
    public class DbAttribute : Attribute<DbAttributeDefinition>
    {
		/// <summary>
		/// Registers itself with the item, so creating one is enough to attach it.
		/// </summary>
		public DbAttribute(DbAttributeDefinition definition, DbItem forItem) : base(definition)
		{
			Item = forItem;
			forItem.AddAttribute(this);
		}

		/// <summary>
		/// Null and empty are normalised per definition: with replacement, "", 0, 0m and false
		/// become null; without, null becomes "", 0 or false.
		/// </summary>
		public NpgsqlParameter SqlParameter
		{
			get
			{
				NpgsqlDbType dbType;
				object p = Value;

				//should empty values be replaced with nulls?
				bool replaceEmptyWithNull = false;

				DbValueAttributeDefinition definition = Definition as DbValueAttributeDefinition;
				if (definition != null)
				{
					replaceEmptyWithNull = definition.ReplaceEmptyWithNull;
				}

				switch (Definition.AttributeType.StorageType)
				{
					case AttributeStorageType.Text:
						// Untyped, as the Npgsql 2 this was written for sent strings, so PostgreSQL
						// takes the column's type (a level's project_id and no are integer columns).
						dbType = NpgsqlDbType.Unknown;
						if (replaceEmptyWithNull && p != null && ((string)p).Length == 0)
						{
							//set empty strings as null
							p = null;
						}
						else if (replaceEmptyWithNull == false && p == null)
						{
							//null value not allowed in this case, set empty string if null
							p = string.Empty;
						}
						break;
					case AttributeStorageType.Int:
						dbType = NpgsqlDbType.Integer;
						if (replaceEmptyWithNull && p != null && (int) p == 0)
						{
							//set zero integers as null
							p = null;
						}
						else if (replaceEmptyWithNull == false && p == null)
						{
							//null value not allowed in this case, set empty string if null
							p = 0;
						}
						break;
					case AttributeStorageType.Decimal:
					    dbType = NpgsqlDbType.Numeric;
					    if (replaceEmptyWithNull && p != null && (decimal) p == 0)
						{
							//set zero integers as null
							p = null;
						}
						else if (replaceEmptyWithNull == false && p == null)
						{
							//null value not allowed in this case, set empty string if null
							p = 0;
						}
						break;
					case AttributeStorageType.Boolean:
						dbType = NpgsqlDbType.Boolean;
						if (replaceEmptyWithNull && p != null && (bool)p == false)
						{
							//set empty strings as null
							p = null;
						}
						else if (replaceEmptyWithNull == false && p == null)
						{
							//null value not allowed in this case, set empty string if null
							p = false;
						}
						break;
					default:
						// Array and other storage types cannot be written as parameters.
						throw new ApplicationException("Wrong storage type - unable to create SQL paramater");
				}
				// Parameter name is StringId, so SQL must use the same name.
				return new NpgsqlParameter(Definition.StringId, dbType) { Value = p };
			}
		}

	    protected DbItem Item { get; private set; }

	    /// <summary>
	    /// InLoad is reset only if the setter does not throw.
	    /// </summary>
	    public virtual bool LoadValue(object value)
		{
			InLoad = true;
			Value = value;
			InLoad = false;
			return true;
		}

		public override string ToString()
		{
			return string.Format("{0}. val: '{1}' item: '{2}' definition: {3}", GetType().Name, FormattedValue, Item, Definition);
		}

        internal virtual bool LoadFromReader(NpgsqlDataReader reader)
		{
			//note: valueFromReader may equal DBNull.Value which should be treated as a null value
			object valueFromReader = reader[Definition.SelectAs];
			if (valueFromReader == DBNull.Value)
			{
				valueFromReader = null;
			}

			return LoadValue(valueFromReader);
		}

		/// <summary>
		/// Called after saving so later edits are tracked from the saved value.
		/// </summary>
		internal void SetValueIsSaved()
		{
			HasChanged = false;
		}
    }
}
