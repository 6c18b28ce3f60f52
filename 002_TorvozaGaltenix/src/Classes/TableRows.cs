/*
 * Holds the column names of the article, occurrence and article level tables as string constants.
 * Each table's names sit in a nested Attribute class, so code writes a column as
 * ArticleTableRow.Attribute.name. Each constant's value is the same as its own identifier.
 */
namespace Torvoza.Galtenix.Classes
{
    /// <summary>Column names of table article.</summary>
    public static class ArticleTableRow
    {
        /// <summary>
        /// Being const, these values are compiled into every caller, so a change needs the callers
        /// rebuilt, and they can serve as switch case labels.
        /// </summary>
        public static class Attribute
        {
            public const string article_func_no = "article_func_no";
            public const string article_permission = "article_permission";
            public const string bip = "bip";
            public const string name = "name";
            public const string price_reference = "price_reference";
            public const string responsibility = "responsibility";
        }
    }

    /// <summary>Column names of the occurrence rows (purchase_occurrence / article_occurence).</summary>
    public static class OccurrenceTableRow
    {
        public static class Attribute
        {
            public const string article_id = "article_id";
            public const string owner = "owner";
            public const string quantity_id = "quantity_id";
            public const string room_id = "room_id";
            public const string table_name = "table_name";
        }
    }

    /// <summary>Column names of table article_func_structure.</summary>
    public static class ArticleLevelTableRow
    {
        public static class Attribute
        {
            public const string level_id = "level_id";
            public const string parent = "parent";
            public const string no = "no";
            public const string name = "name";
            public const string full_article_level_no = "full_article_level_no";
            public const string full_article_level_no_and_name = "full_article_level_no_and_name";
        }
    }
}
