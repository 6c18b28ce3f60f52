/*
 * Builds and loads DbItems from a subclass-supplied list of attribute definitions, built lazily on
 * first use and cached with null entries dropped. CreateNewSubclassItem makes a new item with an
 * attribute for every definition and runs both hooks. GetItemsHelper assembles a SELECT from the
 * chosen definitions plus any the filter uses, and adds one LEFT JOIN per distinct external
 * FromPart with its parameters. It appends the filter to the WHERE text and orders by one
 * attribute. Each row then goes into a fresh item, followed by the loaded hook.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Npgsql;

namespace Torvoza.Galtenix.Classes.Item
{
	/// <summary>
	/// Abstract base class, should be subclassed to create DbAttributeFactories
	/// </summary>
	public abstract class DbItemBuilderBase : IDbAttributeManager
	{
        private List<DbAttributeDefinition> attributeDefinitions;
	    private bool isAttributeDefinitionsLoaded;
        /// <summary>
        /// Called at most once per builder, through AttributeDefinitions.
        /// </summary>
        protected abstract List<DbAttributeDefinition> BuildAttributes();
	    protected DbItemBuilderBase(IProject project)
		{
			Project = project;
		}

		public IProject Project { get; private set; }

        protected List<DbAttributeDefinition> AttributeDefinitions
        {
            get
            {
                // A flag rather than a null test, so BuildAttributes runs only once.
                if (!isAttributeDefinitionsLoaded)
                {
                    //probably rather shouldn't create null attribute
                    attributeDefinitions = BuildAttributes().Where(a => a != null).ToList();
                    isAttributeDefinitionsLoaded = true;
                }
                return attributeDefinitions;
            }
        }

	    public DbAttributeDefinition GetAttributeDefinition(string name_id)
		{
			// Throws if no definition has this id; with duplicate ids the first one wins.
			return AttributeDefinitions.First(attribDef => attribDef.StringId == name_id);
		}

		public List<DbAttributeDefinition> GetAllAttributeDefinitions()
		{
            return AttributeDefinitions;
		}

		public List<DbAttributeDefinition> GetDefaultAttributeDefinitions()
		{
            return AttributeDefinitions.Where(attribute => attribute.IsDefaultIncludedInLoad).ToList();
		}

		public TDbItemChild CreateNewSubclassItem<TDbItemChild>() where TDbItemChild : DbItem, new()
		{
			// Marked new and filled by CreateAttribute, with no database read.
			TDbItemChild newItem = new TDbItemChild {Project = Project, IsNew = true};

            foreach (DbAttributeDefinition definition in GetAllAttributeDefinitions())
			{
			    definition.CreateAttribute(newItem);
			}

			// The loaded hook runs before the created hook, so set-up written for loaded items
			// also applies to new ones.
			AfterDbItemLoaded(newItem);
			AfterDbItemCreated(newItem);

			return newItem;
		}

        public void GetItemsHelper<TDbItem>(IList<TDbItem> listToPopulate,
                                    IEnumerable<DbAttributeDefinition> attributes,
                                    string queryFrom,
                                    string queryWhere,
                                    DbFilter filter,
                                    DbAttributeDefinition orderByAttrib,
                                    params NpgsqlParameter[] extraParams)
            where TDbItem : DbItem, new()
        {
            if (listToPopulate == null)
		    {
		        throw new ApplicationException("Unable to get items - IListToPopulate is null!");
		    }

            if (attributes == null)
            {
                throw new ApplicationException("Unable to get items - No attributes to load!");
            }

            if (orderByAttrib == null)
            {
                throw new ApplicationException("Order by attribute is empty!");
            }

			string queryBase = "SELECT ";

			NpgsqlCommand dbCommand = Project.RawConnection.CreateCommand();

            List<DbAttributeDefinition> attribs = attributes.ToList();

		    // Filter attributes are added to the select; Contains compares by StringId, so an
		    // attribute that is already selected is not added twice.
		    if (filter != null && filter.Attributes.Any())
            {
                foreach (DbFilterAttribute a in filter.Attributes)
                {
                    if (!attribs.Contains(a.Definition))
                    {
                        //this must also be selected in a query
                        attribs.Add(a.Definition);
                    }
                }
            }

            // Tracks joined FromParts so attributes sharing one relation produce a single LEFT
            // JOIN.
            HashSet<string> joinedFroms = new HashSet<string>();

            // Select what we need and from which joins needed to get there ...
            bool isFirst = true;
            foreach (DbAttributeDefinition attribute in attribs)
            {
                if (!isFirst)
                {
                    queryBase += ", ";
                }
                isFirst = false;

                queryBase += attribute.SelectPart;

                // A FromPart's join parameters are added only with its first join; a later
                // definition with the same FromPart contributes none.
                if (attribute is IDbExternalFromAttributeDefinition definitionFrom && (!joinedFroms.Contains(definitionFrom.FromPart)))
                {
                    queryFrom += " LEFT JOIN " + definitionFrom.FromPart;
                    if (definitionFrom.JoinParameters != null)
                    {
                        foreach (var joinPair in definitionFrom.JoinParameters)
                        {
                            dbCommand.Parameters.AddWithValue(joinPair.Key, joinPair.Value);
                        }
                    }
                    joinedFroms.Add(definitionFrom.FromPart);
                }
            }

            if (filter != null)
			{
			    // queryWhere must not be null; non-empty text must already begin with WHERE.
			    // Example: "" becomes " WHERE (q)", and " WHERE a=1" becomes " WHERE a=1 AND (q)".
			    if(queryWhere.Length == 0)
			    {
			        queryWhere = " WHERE ";
			    }
                else
                {
                    queryWhere += " AND ";
                }
                queryWhere += "({0})".FormatWith(filter.Query);

				foreach (var paramPair in filter.Parameters)
				{
					dbCommand.Parameters.AddWithValue(paramPair.Key, paramPair.Value);
				}
			}

            // Orders by the attribute's raw expression, not its alias; queryFrom already carries
            // the LEFT JOINs appended above.
            dbCommand.CommandText = queryBase + queryFrom + queryWhere + " ORDER BY " + orderByAttrib.SelectAttrib;

            if (extraParams != null)
            {
                // Extra parameters are added after the join and filter parameters.
                dbCommand.Parameters.AddRange(extraParams);
            }

            using (NpgsqlDataReader r = dbCommand.ExecuteReader())
            {
                while (r.Read())
                {
                    TDbItem item = new TDbItem {Project = Project};

					// Loads from the extended list, filter attributes included, so every selected
					// alias is read.
					item.LoadFromReader(r, attribs); //load from the attribs we selected
                    
                    AfterDbItemLoaded(item);
                    listToPopulate.Add(item);
                }
            }
        }

        /// <summary>
        /// Overridable hooks; both are empty here.
        /// </summary>
        protected virtual void AfterDbItemLoaded(DbItem onItem)
        {
        }
        protected virtual void AfterDbItemCreated(DbItem onItem)
        {
        }

	}
}
