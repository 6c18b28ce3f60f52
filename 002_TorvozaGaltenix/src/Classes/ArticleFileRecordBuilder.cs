/*
 * Describes the article_file table as attribute definitions for file records. These are a
 * returning serial fileid plus the name, type, description, size and compressed size columns, all
 * in one Identity group. The base builder receives the current project, the table name and
 * document_name.
 */
using Torvoza.Galtenix.Classes.Item;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleFileRecordBuilder : DbItemBuilderSimple<FileRecord>
	{
		/// <summary>
		/// The current project is read when the builder is constructed, not when it is used.
		/// </summary>
		public ArticleFileRecordBuilder() : base(CSProject.CurrentInstance, "article_file", "document_name")
		{
		}

		protected override List<DbAttributeDefinition> BuildAttributes()
		{
			var group = new AttributeDefinitionGroup("Identity");
			List<DbAttributeDefinition> attributes = new List<DbAttributeDefinition>();
			// The serial id is the only returning attribute in this list.
			DbAttributeDefinition attr = new DbSerialAttributeDefinition("fileid");
			attr.IsReturningAttribute = true;
			attr.AttributeGroup = group;
			attributes.Add(attr);

			attributes.Add(new DbValueAttributeDefinition("Name", "document_name", false, false, new AttributeType(AttributeUnitType.Text)) {AttributeGroup = group });
			attributes.Add(new DbValueAttributeDefinition("Type", "document_type", false, false, new AttributeType(AttributeUnitType.Text)) {AttributeGroup = group });
			attributes.Add(new DbValueAttributeDefinition("Description", "description", false, false, new AttributeType(AttributeUnitType.Text)) {AttributeGroup = group });
			attributes.Add(new DbValueAttributeDefinition("Size", "size", false, false, new AttributeType(AttributeUnitType.Integer)) {AttributeGroup = group });
			attributes.Add(new DbValueAttributeDefinition("Compressed Size", "compressed_size", false, false, new AttributeType(AttributeUnitType.Integer)) {AttributeGroup = group });

			return attributes;
		}
	}
}
