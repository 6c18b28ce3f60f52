/*
 * Reads a project's existing-equipment records from the database. It can build a list of
 * ExistingArticle objects row by row, count the rows, and supply two lookup lists of level and
 * status names that are loaded once and kept in fields. Every query is closed before returning,
 * including when it fails. A failed query makes GetAll, Levels and Status return null and makes
 * GetNoItems return 0.
 */
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using static global::Library.Functions;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public class ExistingArticleManager : OldManager
    {

        /// <summary>
        /// Lazily filled name lists; the getters reload a list only while it is empty.
        /// </summary>
        protected __Array aStatus, aLevels;

        public ExistingArticleManager(Project oProject) : base(oProject)
        {
        }
        
        
        [ClipperCallingConvention(new string[] { })]
        public virtual __Array GetAll(params __Usual[] a)
        {
            __Array exArticles = new __Array();
            // Each row carries the equipment columns, its image count from existing_article_image,
            // and details of its room and linked article; rows are limited to the project's number
            // and ordered by article_name.
            SQLQuery query = new SQLQuery(oProject.Connection, "SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, e.created, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price " +
                " FROM article_existing_equipment e LEFT JOIN room r ON e.room_id=r.id LEFT JOIN article a USING (article_id) " +
                " WHERE project_id = ? " + " ORDER BY article_name;", new __Array(oProject.Number));
            
            if (!query.Success)
            {
                query.Close();
                return null;
            }
            

            while (!query.EOF)
            {
                // Each ExistingArticle is built from the query while it sits on the current row,
                // with NIL as the second argument, before Skip moves to the next row.
                AAdd(exArticles, new __Usual(new ExistingArticle(new __Usual(oProject), __Usual._NIL, new __Usual(query))));
                query.Skip(1);
            };
            
            query.Close();
            
            return exArticles;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual int GetNoItems(params __Usual[] a)
        {
            SQLQuery query = new SQLQuery(oProject.Connection, "SELECT count(*) FROM article_existing_equipment WHERE project_id=?", new __Array(oProject.Number));

            if (!query.Success)
            {
                query.Close();
                return 0;
            }
            // The count is read from the first column of the single result row.
            int result = (int)query.FieldGet(1);
            query.Close();
            return result;
        }

        public virtual void ShowLog(ExistingArticle oEA)
        {
            if (oEA == null)
            {
                return;
            }

            LogViewWindowItem Window;

            Window = new LogViewWindowItem(oProject.ShellWindow, oProject, "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT", oEA);
            Window.Show();                      
        }
        
        public virtual __Array Levels
        {
            get {
                
                // Empty is checked rather than null, so a project with no levels runs the query
                // again on every access. After a failed query the field is left as an empty array,
                // so the next access retries.
                if (Empty(aLevels))
                {
                    
                    aLevels = new __Array();
                    SQLQuery query = new SQLQuery(oProject.Connection, "SELECT name FROM article_existing_equipment_level WHERE project_id=? ORDER BY no", new __Array(oProject.Number));
                    if (!query.Success)
                    {
                        query.Close();
                        return null;
                    }
                    while (!query.EOF)
                    {
                        AAdd(aLevels, AsString(query.FieldGet(1)));
                        query.Skip(1);
                    }
                    query.Close();
                }
                return aLevels;
            }
        }



        public virtual __Array Status
        {
            get
            {

                if (Empty(aStatus))
                {
                    
                    aStatus = new __Array();
                    // Unlike Levels, the status names are not filtered by project or ordered, so
                    // they come in whatever order the database returns.
                    SQLQuery query = new SQLQuery(oProject.Connection, "SELECT name FROM article_existing_equipment_status");
                    if (!query.Success)
                    {
                        query.Close();
                        return null;
                    }
                    while (!query.EOF)
                    {
                        AAdd(aStatus, AsString(query.FieldGetByName("name")));
                        query.Skip(1);
                    }
                    query.Close();
                }
                return aStatus;
            }
        }
        
    }
}
