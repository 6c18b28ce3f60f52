/*
 * Builds ArticleLevel nodes for the article level tree: either an empty new child under a given
 * parent, or filled nodes from the rows returned by the SQL in Query. Query selects every row of
 * article_func_structure together with a no_articles count for each level. That count can be
 * narrowed by cExtraWhere and by the responsibilities mapped to the equipment list type passed to
 * the constructor. Rows are ordered by parent id, with NULL parents treated as 0, and then by
 * number.
 */
using System;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan;

using Library;

namespace Torvoza.Galtenix.Classes
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ArticleLevelItemFactory : Torvoza.Galtenix.Classes.LevelItemFactory
    {
        /// <summary>
        /// This is optional; when it is null the article count is not filtered by responsibility.
        /// </summary>
        protected EquipmentListType oListType;
        
        public ArticleLevelItemFactory(__Usual oProject, EquipmentListType oListType = null) : base((Project)__Usual.ToObject(oProject))
        {
            
            this.oListType = oListType;
        }
        [Vulcan.Internal.ClipperCallingConventionAttribute(new String[] { 
            "oParent", 
            "oProject", 
            "nType"})]
        public override LevelItem CreateChild(params __Usual[] args)
        {
        	
            LevelItem result;
            __Usual oParent = default(__Usual);
            __Usual oProject = default(__Usual);
            // Arguments are read by position as parent and then project; any that are missing stay
            // NIL.
            if (((args != null) && (args.Length > 0)))
            {
                oParent = args[0];
                if (args.Length > 1)
                {
                    oProject = args[1];
                    if (args.Length > 2)
                    {
                        __Usual oType = args[2];
                    }
                }
            }
            // A new child gets id 0, an empty name and number, and the parent's ID, read
            // late-bound from oParent, as nParentID. ArticleLevel.Save refuses to insert it until
            // a number is filled in.
            result = new ArticleLevel(new __Usual[] {
                0,
                "",
                oProject,
                "",
                VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oParent), "ID"),
                0
            });
            return result;
        }
        public override LevelItem Create(global::SQLQuery oQuery, Project oProject)
        {
            
            LevelItem result;
            if (VulcanRTFuncs.Functions.Empty(oQuery))
            {
                result = null;
            }
            else
            {
                // The row's values go into the constructor, and then Load reads no, parent,
                // no_articles and view_type again from the same row; view_type is set only by that
                // second step.
                ArticleLevel obj = new ArticleLevel(new __Usual[] {
                    oQuery.FieldGetByName("level_id"),
                    global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
                    new __Usual(this.oProject),
                    VulcanRTFuncs.Functions.AllTrim(global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"))),
                    global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("parent")),
                    oQuery.FieldGetByName("no_articles")
                });
                obj.Load(oQuery);
                result = obj;
            }
            return result;
        }
        public override string Query
        {
            
            get
            {
                string result;
                string sql = "";
                // The count subquery is correlated on level_id, and both optional conditions below
                // are appended inside it. They therefore restrict only which articles are counted,
                // not which levels are returned.
                sql = "SELECT *, (SELECT count(*) FROM article a WHERE a.level_id=f.level_id";
                int hasExtraWhere;
                if (VulcanRTFuncs.Functions.Empty(this.cExtraWhere) == false)
                {
                    hasExtraWhere = 1;
                }
                else
                {
                    hasExtraWhere = 0;
                }
                if (hasExtraWhere != 0)
                {
                    sql += " AND " + this.cExtraWhere;
                }
                int hasListType;
                if (VulcanRTFuncs.Functions.Empty(this.oListType) == false)
                {
                    hasListType = 1;
                }
                else
                {
                    hasListType = 0;
                }
                if (hasListType != 0)
                {
                    // When the list type has no responsibility mappings, the first test is true
                    // and every article counts. Otherwise only articles whose responsibility is
                    // mapped to that type count, so a type mapped to A and B counts articles with
                    // responsibility A or B.
                    sql += " AND ((SELECT count(*) from equipment_list_type_responsibility_map "+
                        "WHERE equipment_list_type_id = " +
                        VulcanRTFuncs.Functions.AsString(this.oListType.Id) + ") = 0 OR "+
                        "(a.responsibility IN (SELECT responsibility from equipment_list_type_responsibility_map "+
                        "WHERE equipment_list_type_id = " + VulcanRTFuncs.Functions.AsString(this.oListType.Id) + "))) ";
                }
                result = sql + ") AS no_articles "+
                    "FROM article_func_structure f "+
                    "ORDER BY CASE WHEN parent IS NULL THEN 0 ELSE parent END, "+
                    "no ";
                return result;
            }
        }
    }
}
