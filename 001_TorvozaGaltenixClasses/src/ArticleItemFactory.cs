/*
 * Builds the article level items for one level. Query selects the level's articles, adding the
 * nkkn_group name and description, the tender level name, whether files are attached and the image
 * count. The result can be narrowed by cExtraWhere and by the responsibilities mapped to the list
 * type. Create wraps each row in an ArticleLevelItem that carries an Article read from the same
 * row. The constructor turns lProjectIDParam off, and the query's own placeholder is the level id.
 */
using System.Linq;
using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ArticleItemFactory : LevelItemFactory
    {
        /// <summary>
        /// May be empty, and then no responsibility filter is added.
        /// </summary>
        protected EquipmentListType oListType;

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            LevelItem Return = default(LevelItem);
            
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oQuery)))
            {
                Return = null;
            }
            else
            {
                // Values are passed by position: article id, name, project, then level id.
                Vulcan.__Usual[] __arrayLiteral = new Vulcan.__Usual[4];
                __arrayLiteral[0] = oQuery.FieldGetByName("article_id");
                __arrayLiteral[1] = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                __arrayLiteral[2] = Vulcan.__Usual.op_Implicit((object)(oProject));
                __arrayLiteral[3] = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("level_id"));
                ArticleLevelItem oLevelItem = new ArticleLevelItem(__arrayLiteral);
                // The Article is filled from the same query row, so the row must carry the article
                // columns selected by Query.
                Article oArticle = new Article((int)oQuery.FieldGetByName("article_id"), oProject, oQuery, true);
                oLevelItem.Article = oArticle;
                Return = (LevelItem)oLevelItem;
            }
            return Return;
        }


        public ArticleItemFactory(Vulcan.__Usual oProject, EquipmentListType oListType) : 
                base((Project)Vulcan.__Usual.ToObject(oProject))
        {
            this.oListType = oListType;
            lProjectIDParam = false;
        }

        public override string Query
        {
            get
            {
                string Return = default(string);
                
                string result = "";
                result = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  WHERE level_id=?";
                if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cExtraWhere))
                {
                    result += " AND " + cExtraWhere;
                }
                // An article passes when the list type has no responsibility mappings at all, or
                // when its responsibility is one of the mapped ones. For example, a type mapped to
                // X and Y keeps only X and Y articles, while an unmapped type keeps them all. The
                // list type id is inserted as text rather than as a parameter.
                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oListType)))
                {
                    // A space comes before this AND, so it is separated from any preceding
                    // text; the ORDER BY below relies on the trailing space.
                    result += " AND ((SELECT count(*) from equipment_list_type_responsibility_map " + "WHERE equipment_list_type_id = " + VulcanRTFuncs.Functions.AsString(oListType.Id) + ") " + "= 0 OR (a.responsibility IN " + "(SELECT responsibility from equipment_list_type_responsibility_map " + "WHERE equipment_list_type_id = " + VulcanRTFuncs.Functions.AsString(oListType.Id) + "))) ";
                }
                result += "ORDER BY article_func_no";
                Return = result;
                
                return Return;
            }
        }

    }
}
