/*
 * Lays out an abstract import dialog with a folder picker group and an options group, then loads
 * every project article from the database into a lookup keyed by the identification field chosen
 * in the combo box. Initialize has to run before LoadArticleMaps, because it creates the combo box
 * that LoadArticleMaps reads. Derived dialogs supply the labels for the delete and comment rows
 * and implement DoActions. Each key maps to an array of articles, so articles sharing a key are
 * grouped rather than replaced.
 */
using System.Collections.Generic;
using Vulcan;
using System.Windows.Forms;
using Torvoza.Galtenix.Language;
using Vulcan.VO;
using VulcanRTFuncs;
using Point = Vulcan.VO.Point;
using Size = Vulcan.VO.Dimension;

namespace Torvoza.Galtenix.Dialogs
{
    // generic dialog to choose files before import
    public abstract class ArticleImporterDialog : FileImportDialog
    {
        // gui variables
        protected GUIElementComboBox oArticleOptions;
        protected GUIElementLogical oGEDeleteExisting;
        protected GUIElementText oGESplitChar;
        protected GUIElementText oGEComment;

        // from database
        protected Dictionary<string, __Array> oAllArticles;

        public abstract void DoActions();

        /// <summary>
        /// These localized labels serve as the combo box's display text, its stored values and the
        /// values LoadArticleMaps compares against. The selected option is therefore matched by its
        /// translated text, and if two translations were equal the earlier branch there would win.
        /// </summary>
        private string OPTION_ARTICLE_BIM_ID = Language.Language.GetLang("LANG_BIM_ID");
        private string OPTION_ARTICLE_NAME = Language.Language.GetLang("LANG_NAME");
        private string OPTION_ARTICLE_NUMBER = Language.Language.GetLang("LANG_ARTICLE_NO");
        private string OPTION_ARTICLE_REFERENCE = Language.Language.GetLang("LANG_REFERENCE");

        public ArticleImporterDialog(Window oOwner, Classes.Project oProject) : base(oOwner, oProject)
        {
        }

        protected virtual void Initialize(string cDeleteExistingLabel, string cCommentLabel)
        {
            Size = new Vulcan.VO.Dimension(500, 300);
            base.oProject = oProject;

            DynamicGUIDrawer oGUIDrawer;

            // Datafolder
            var iGBWidth = 250;
            // The element column gets the canvas width left over after the 250-wide label column
            // and two fixed margins. For example, a canvas 500 wide gives 500 - 250 - 22 - 10 =
            // 218.
            var iGEWidth = (int)VulcanRTFuncs.Functions.IVarGet(CanvasArea, "width") - iGBWidth - 22 - 10;
            //
            var oDrawerProperties = new DrawerProperties();
            oDrawerProperties.ColumnWidth = new __Array(iGBWidth);
            oDrawerProperties.DrawBorder = true;
            oDrawerProperties.BorderLabel = Language.Language.GetLang("LANG_FOLDER");
            oGUIDrawer = new DynamicGUIDrawer(oDrawerProperties);
            oGUIDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_SELECT_FOLDER"), 
                new __Usual(oGEFolderButton = new GUIElementButton("ChooseFolder", 2, "", "", new Size(iGEWidth, 20)))
            });
            oGUIDrawer.Add(new __Usual[] { Language.Language.GetLang("LANG_INCLUDE_SUB_DIRECTORIES"),
                new __Usual(oGEIncludeSubDirs = new GUIElementLogical())
            });
            // Draw returns the bounds of the folder group, and the options group below is
            // positioned from them.
            var aDataFolderBounds = oGUIDrawer.Draw(this, new Point(5, (int)VulcanRTFuncs.Functions.IVarGet(CanvasArea, "Top") - 10));

            // The same properties object is reused with only the label changed, so both groups
            // share the column width and border setting.
            oDrawerProperties.BorderLabel = Language.Language.GetLang("LANG_SELECT_OPTIONS");
            oGUIDrawer = new DynamicGUIDrawer(oDrawerProperties);
            // Article identification options

            var aOptions = new __Array();
            // Each entry pairs the label with itself as the value, so the CurrentItem read in
            // LoadArticleMaps is exactly one of the four option strings.
            VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER));
            VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME));
            VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID));
            VulcanRTFuncs.Functions.AAdd(aOptions, new __Array(OPTION_ARTICLE_REFERENCE, OPTION_ARTICLE_REFERENCE));
          
            oArticleOptions = new GUIElementComboBox(aOptions, 4, new Size(210, 20), "", false);
            // Article number is the default, which matches the first branch checked in
            // LoadArticleMaps.
            oArticleOptions.DefaultVal = OPTION_ARTICLE_NUMBER;

            oGUIDrawer.Add(new __Usual[]
            {
                Language.Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), 
                new __Usual(oArticleOptions)
            });

            // other settings
            oGUIDrawer.Add(new __Usual[]
            {
                Language.Language.GetLang("LANG_SPLIT_CHAR"), 
                new __Usual(oGESplitChar = new GUIElementText(new Size(20,20)))
            });

            oGUIDrawer.Add(new __Usual[]
            {
                cDeleteExistingLabel, 
                new __Usual(oGEDeleteExisting = new GUIElementLogical())
            });

            // comment line
            oGUIDrawer.Add(new __Usual[]
            {
                cCommentLabel, 
                new __Usual(oGEComment = new GUIElementText(new Size(iGEWidth,20)))
            });

            // The options group starts at the folder group's left edge and overlaps its bottom by
            // 10 so the two borders sit close together.
            oGUIDrawer.Draw(this, new Point(aDataFolderBounds.Left, aDataFolderBounds.Bottom-10));

            // Buttons
            AddButtons(false);
        }

        // load articles from database to the map
        protected virtual void LoadArticleMaps()
        {
            SQLQuery oQry;
            Classes.Article oArticle;
            string identifierKey = "";

            // A fresh dictionary is created on every call, so reloading discards earlier results,
            // and a failed query leaves it empty.
            oAllArticles = new Dictionary<string, __Array>();

            // get the selected option from combobox
            string identifierField = (string)((Vulcan.VO.ComboBox)(object)oArticleOptions.Control).CurrentItem;

            // The query returns one row per article, adding its group name and description, a
            // tender level name, a documents flag and an image count. Ordering by article_func_no
            // also sets the order of articles within each key's array.
            oQry = new SQLQuery(oProject.Connection, "SELECT a.*, " + 
                                                        "n.name as nkkn_name, n.description as nkkn_description, " + 
                                                        "tendergroup_name(a.tender_id) as tender_level_name, " +
                                                        "(select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, " +
                                                        "(SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                                                    " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + 
                                                    " ORDER BY article_func_no", (__Array)null);

            // query failed
            if (!oQry.Success)
            {
                // The query is closed before the early return, leaving oAllArticles empty but not
                // null.
                oQry.Close();
                return;
            }

            while (!oQry.EOF)
            {
                // create the article and set the loaded flag
                oArticle = new Classes.Article(global::Library.Functions.FromDBToInt(oQry.FieldGetByName("article_id")), oProject, oQry, true);

                // use the selected article identification
                if (identifierField == OPTION_ARTICLE_NUMBER)
                {
                    identifierKey = oArticle.ArticleNumber;
                }
                else if (identifierField == OPTION_ARTICLE_NAME)
                {
                    identifierKey = oArticle.Name;
                }
                else if (identifierField == OPTION_ARTICLE_BIM_ID)
                {
                    identifierKey = oArticle.BimID;
                }
                else if (identifierField == OPTION_ARTICLE_REFERENCE)
                {
                    identifierKey = oArticle.PriceReference;
                }

                // add to the org list
                if (oAllArticles.ContainsKey(identifierKey))
                {
                    // A repeated key appends to the existing array. For example, two articles with
                    // the same name end up together in one two-element array.
                    VulcanRTFuncs.Functions.AAdd(oAllArticles[identifierKey], oArticle);
                }
                else
                {
                    // The first article for a key starts a one-element array.
                    oAllArticles.Add(identifierKey, new __Array(new __Usual[] { new __Usual(oArticle) }));
                }
                // Moving to the next row is what eventually reaches EOF and ends the loop.
                oQry.Skip(1);
            }            
            oQry.Close();
        }
    }
}
