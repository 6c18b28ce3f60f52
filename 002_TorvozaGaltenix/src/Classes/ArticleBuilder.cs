/*
 * Defines the attribute set and the SQL FROM clause used to load articles from PostgreSQL.
 * BuildAttributes queries the current project's connection for responsibility options, budget
 * group numbers, the function-structure level names and the specification field definitions, and
 * turns each result into attribute definitions sorted into labelled groups. While walking the
 * levels it also builds a chain of self-joins over article_func_structure and stores it in a
 * field. DoGetItems passes that clause to the shared item loader, so it depends on BuildAttributes
 * having run first. AfterNewCreated sets default values on newly created articles.
 */
using Torvoza.Galtenix.Classes.Item;
using Npgsql;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleBuilder : DbItemBuilder<Article>
	{
		/// <summary>
		/// Column and attribute keys shared with other classes; for example,
		/// ArticleSpecificationAttributeDefinition uses AttributeId as its key source.
		/// </summary>
		public const string AttributeId = "article_id";
		public const string AttributeName = "name";
		public const string AttributeArticleFunctionNumber = "article_func_no";
		public const string RevitFamilyFile = "revitfamilyfile";
		public const string Responsibility = "responsibility";
		public const string ParentAndChildrenIds = "parent_children_ids";
		public const string Permission = "article_permission";

		/// <summary>
		/// FROM clause built by BuildAttributes from the level chain; it stays null until that
		/// method has found at least one level.
		/// </summary>
		string from;

		public ArticleBuilder(IProject project)
			: base(project)
		{
		}

		protected override List<DbAttributeDefinition> BuildAttributes()
		{
			var group = new AttributeDefinitionGroup("Identity");
			List<DbAttributeDefinition> attributes = new List<DbAttributeDefinition>();
			DbAttributeDefinition attr = new DbSerialAttributeDefinition(AttributeId, "article", AttributeId);
			attr.IsReturningAttribute = true;
			attr.AttributeGroup = group;
			attributes.Add(attr);
			attr = new DbValueAttributeDefinition("Name", "article", AttributeName, false, false, new AttributeType(AttributeUnitType.Text));
			attr.AttributeGroup = group;
			attributes.Add(attr);
			attr = new DbValueAttributeDefinition("Number", "article", AttributeArticleFunctionNumber, true, false, new AttributeType(AttributeUnitType.Text));
			attr.IsReturningAttribute = true;
			attr.AttributeGroup = group;
			attributes.Add(attr);

			group = new AttributeDefinitionGroup("Identity data");
			attributes.Add(new DbValueAttributeDefinition("ASE", "article", "bip", true, false, new AttributeType(AttributeUnitType.Logic), group));
			attributes.Add(new DbValueAttributeDefinition("BIM ID", "article", "bim_id", false, true, new AttributeType(AttributeUnitType.Text), group));
			attributes.Add(new DbValueAttributeDefinition("Budget price", "article", "price", false, false, new AttributeType(AttributeUnitType.Numeric), group));
			attributes.Add(new DbValueAttributeDefinition("Budget price date", "article", "price_date", true, false, new AttributeType(AttributeUnitType.Text), group));
			attributes.Add(new DbValueAttributeDefinition("Reference", "article", "price_reference", false, false, new AttributeType(AttributeUnitType.Text), group));

			var command = CSProject.CurrentInstance.RawConnection.CreateCommand();
			command.CommandText = "SELECT responsibility FROM article_responsibility ORDER BY responsibility";
			// The list starts with a null entry, so the first option is null, followed by the
			// values read in responsibility order.
			var values = new List<string>() { null };
			using (NpgsqlDataReader rdr = command.ExecuteReader())
			{
				while (rdr.Read())
				{
					var value = rdr[Responsibility].ToString();
					values.Add(value);
				}
			}
			attributes.Add(new DbOptionsValueAttributeDefinition("Responibility", "article", Responsibility, false, true, new AttributeType(AttributeUnitType.Text), group, values));

			command = CSProject.CurrentInstance.RawConnection.CreateCommand();
			command.CommandText = "SELECT no FROM budget_group ORDER BY name";

			// A new list, again with a leading null; the budget group numbers come in name order,
			// not number order.
			values = new List<string>() { null };
			using (NpgsqlDataReader rdr = command.ExecuteReader())
			{
				while (rdr.Read())
				{
					var value = rdr["no"].ToString();
					values.Add(value);
				}
			}

			attributes.Add(new DbOptionsValueAttributeDefinition("Budget group", "article", "budget_group", false, true, new AttributeType(AttributeUnitType.Text), group, values));

			attributes.Add(new DbValueAttributeDefinition("Note", "article", "spesification_note", false, false, new AttributeType(AttributeUnitType.Text), group));
			attributes.Add(new DbValueAttributeDefinition("To be modelled", "article", "to_be_drawn", false, false, new AttributeType(AttributeUnitType.Logic), group));
			attributes.Add(new DbValueAttributeDefinition("Permission", "article", Permission, true, false, new AttributeType(AttributeUnitType.ForeignKeyID), group) { IsReturningAttribute = true, IsDefaultIncludedInLoad = true });
			attributes.Add(new DbValueAttributeDefinition("LevelID", "article", "level_id", true, false, new AttributeType(AttributeUnitType.ForeignKeyID)));

			group = new AttributeDefinitionGroup("Groups");

			var queryLevels = CSProject.CurrentInstance.RawConnection.CreateCommand();
			queryLevels.CommandText = "SELECT name FROM article_func_structure_name ORDER BY no";

			// One row per function-structure level, ordered by no; the row count sets how many
			// level columns and self-joins are built.
			var daLevels = new NpgsqlDataAdapter(queryLevels);
			DataTable dtLevels = new DataTable();
			daLevels.Fill(dtLevels);

			string whereLevelCondition = string.Empty;
			string formatString = string.Empty;

			// For each level i, the alias is article_level_i and its column shows no - name. With
			// two levels, the loop yields 'article_func_structure article_level_0 LEFT JOIN
			// article_func_structure article_level_1 ON
			// (article_level_0.level_id=article_level_1.parent)' and the condition
			// 'article.level_id=article_level_0.level_id OR
			// article.level_id=article_level_1.level_id'. An article therefore joins wherever its
			// level_id appears in the chain.
			for (var i = 0; i < dtLevels.Rows.Count; i++)
			{
				var binder = "article_level_{0}".FormatWith(i);
				var formatter = "{0}.no||' - '||{0}.name".FormatWith(binder);
				DbSelectAttributeDefinition tSelectAttrib = new DbSelectAttributeDefinition(DBUtil.ToString(dtLevels.Rows[i][AttributeName]), formatter, binder, new AttributeType(AttributeUnitType.Text));
				tSelectAttrib.IsDefaultIncludedInLoad = true;
				if (i == 0)
				{
					formatString = "article_func_structure {0}".FormatWith(binder);
					whereLevelCondition = "article.level_id={0}.level_id".FormatWith(binder);
				}
				else
				{
					var precedentBinder = "article_level_{0}".FormatWith(i - 1);
					formatString += " LEFT JOIN article_func_structure {0} ON ({1}.level_id={0}.parent) ".FormatWith(binder, precedentBinder);
					whereLevelCondition += " OR article.level_id={0}.level_id".FormatWith(binder);
				}

				tSelectAttrib.AttributeGroup = group;
				attributes.Add(tSelectAttrib);

			}

			// Correlated subquery that returns the fileid of at most one attached file whose
			// document_type is rfa.
			DbSelectAttributeDefinition revitFamilyFileAttrib = new DbSelectAttributeDefinition(RevitFamilyFile, "(SELECT fileid FROM article_file JOIN article_file_map USING (fileid) WHERE article_id=article.article_id AND document_type='rfa' LIMIT 1)", RevitFamilyFile, new AttributeType(AttributeUnitType.ForeignKeyID));
			attributes.Add(revitFamilyFileAttrib);

			// Collects ids from both directions of article_children into one array: this article's
			// parents first, then its children, with duplicates kept by UNION ALL.
			DbSelectAttributeDefinition parentAndChildrenIds = new DbSelectAttributeDefinition(ParentAndChildrenIds, "array(SELECT parent_id FROM article_children WHERE child_id=article.article_id UNION ALL SELECT child_id FROM article_children WHERE parent_id=article.article_id)", ParentAndChildrenIds, new AttributeType(AttributeStorageType.Array, AttributeUnitType.ForeignKeyID));
			attributes.Add(parentAndChildrenIds);

			// With no levels there is nothing to join against, so building fails with
			// GaltenixException, after the option queries above have already run.
			if (dtLevels.Rows.Count > 0)
			{
				from = " FROM {0} JOIN article ON ({1})".FormatWith(formatString, whereLevelCondition);
			}
			else
			{
				throw new GaltenixException("Item list is not set up. Please define at least one Item Group");
			}

				// group still holds the Groups group here. A new group is created whenever
				// flag_name differs from the current label, and sorting the rows by flag_no keeps
				// each flag's fields together.
				command = CSProject.CurrentInstance.RawConnection.CreateCommand();
			command.CommandText = "SELECT *, article_flag.name as flag_name, article_flag.name || ' - ' || get_article_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM article_field JOIN article_flag USING (flag_no) LEFT JOIN article_group_element USING (flag_no, group_no, group_element_no) WHERE is_gui IS FALSE AND type != 'B' AND element_type = 'T' ORDER BY flag_no, field_name";

			using (NpgsqlDataReader rdr = command.ExecuteReader())
			{
				while (rdr.Read())
				{
					var groupName = DBUtil.ToString(rdr["flag_name"]);
					if (group.Label != groupName)
					{
						group = new AttributeDefinitionGroup(groupName);
					}

					// The direct string casts expect type, flag_no, group_no, group_element_no and
					// field_no to be non-null text; a NULL would raise InvalidCastException.
					var nameField = new ArticleSpecificationAttributeDefinition(rdr["field_name"].ToString(), (string)rdr["type"], (string)rdr["flag_no"], (string)rdr["group_no"], (string)rdr["group_element_no"], (string)rdr["field_no"], rdr["data_enum"], rdr["gui_num"], false);
					nameField.GuiChar = rdr["gui_char"].ToString();
					nameField.AttributeGroup = group;
					attributes.Add(nameField);
				}
			}

			return attributes;
		}

		/// <summary>
		/// New articles start with to_be_drawn set to true and the Permission attribute loaded with
		/// 1.
		/// </summary>
		protected override void AfterNewCreated(Article onItem)
		{
			onItem.SetValue("to_be_drawn", true);
			onItem.LoadValue(Permission, 1);
		}

		protected override void DoGetItems(IList<Article> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
		{
			// Only chains rooted at a level with no parent are joined, so article_level_0 is
			// always a top node. The call relies on from having been set by BuildAttributes.
			GetItemsHelper(listToPopulate, attributesToLoad, from, " WHERE article_level_0.parent IS NULL", filter, GetAttributeDefinition(AttributeArticleFunctionNumber));
		}
	}
}
