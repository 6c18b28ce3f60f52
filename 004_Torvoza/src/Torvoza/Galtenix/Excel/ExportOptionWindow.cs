/*
 * Abstract base for export option pages that extends ReportOptionWindow with header and
 * description text. It also adds choosers for article, RFP and room surface treatment
 * specifications. Each chooser opens its search view window, and only when that ends with Result 1
 * and a non-empty search result does it store a method result under its symbol. The stored result
 * uses the search's name, or the LANG_SET text when unnamed, as display text and the WHERE part as
 * value. GetResult reads back the drawn input elements, leaving out fixed text.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Excel
{
    public abstract class ExportOptionWindow : ReportOptionWindow
    {
        /// <summary>
        /// Kept for subclasses; the base constructor is not given it.
        /// </summary>
        protected TabWindowDrawerProperties oTabWindowDrawerProperties;

        protected ExportOptionWindow(Vulcan.VO.Window oOwner, Project oProject, FlagCache oFlagCache, TabWindowDrawerProperties oTabWindowDrawerProperties)
            : base(oOwner, new __Usual(oProject), new __Usual(oFlagCache))
        {
            this.oTabWindowDrawerProperties = oTabWindowDrawerProperties;
        }

        /// <summary>
        /// Filled by subclasses. Header exposes cHeader read-only, while Description lets callers
        /// replace cDescription.
        /// </summary>
        protected string cHeader;
        protected string cDescription;
        protected string cDynTablePrefix;

        [ClipperCallingConvention(new string[] { })]
        public override void ChooseArticleSpesefication(params __Usual[] p)
        {
            ArticleExcelSearchViewWindow oWin;
            SearchViewWindowResult oResult;
            string cWherePart = "";

            oWin = new ArticleExcelSearchViewWindow(this, this.oProject);
            oWin.Show(3);

            if (oWin.Result == 1)
            {
                oResult = oWin.SearchBuilderResult;

                // Even after Result 1 the search result can be empty, and then any earlier method
                // result is left as it was.
                if (!VulcanRTFuncs.Functions.Empty(oResult))
                {
                    cWherePart = oResult.WherePartAsText;
                    // Without a saved search name the localized LANG_SET label is shown instead;
                    // the WHERE text is stored either way.
                    if (!VulcanRTFuncs.Functions.Empty(oResult.Name))
                        this.SetMethodResult(new __Symbol("CHOOSEARTICLESPESEFICATION"), oResult.Name, cWherePart);
                    else
                        this.SetMethodResult(new __Symbol("CHOOSEARTICLESPESEFICATION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SET"), cWherePart);
                }
            }
        }

        public virtual string Description
        {
            get
            {
                string __retval;
                __retval = this.cDescription;
                return __retval;
            }

            set
            {
                this.cDescription = value;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void ChooseRFPSpesefication(params __Usual[] p)
        {
            RfpExcelSearchViewWindow oWin;
            SearchViewWindowResult oResult;
            string cWherePart = "";

            oWin = new RfpExcelSearchViewWindow(this, this.oProject);
            oWin.Show(3);

            if (oWin.Result == 1)
            {
                oResult = oWin.SearchBuilderResult;

                // Same flow as the article chooser, stored under the RFP symbol.
                if (!VulcanRTFuncs.Functions.Empty(oResult))
                {
                    cWherePart = oResult.WherePartAsText;
                    if (!VulcanRTFuncs.Functions.Empty(oResult.Name))
                        this.SetMethodResult(new __Symbol("CHOOSERFPSPESEFICATION"), oResult.Name, cWherePart);
                    else
                        this.SetMethodResult(new __Symbol("CHOOSERFPSPESEFICATION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SET"), cWherePart);
                }
            }
        }

        public virtual string Header
        {
            get
            {
                string __retval;

                __retval = this.cHeader;

                return __retval;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void ChooseRoomSurfaceTreatmentSpesefication(params __Usual[] p)
        {
            RoomSurfaceTreatmentExcelSearchViewWindow oWin;
            SearchViewWindowResult oResult;
            string cWherePart = "";

            // When RoomSurfaceTreatmentRights is above 3, no window opens and the method result
            // stays unchanged.
            if (this.oProject.User.RoomSurfaceTreatmentRights > 3)
            {
            }
            else
            {
                oWin = new RoomSurfaceTreatmentExcelSearchViewWindow(this, this.oProject);
                oWin.Show(3);

                if (oWin.Result == 1)
                {
                    oResult = oWin.SearchBuilderResult;

                    if (!VulcanRTFuncs.Functions.Empty(oResult))
                    {
                        cWherePart = oResult.WherePartAsText;
                        if (!VulcanRTFuncs.Functions.Empty(oResult.Name))
                            this.SetMethodResult(new __Symbol("CHOOSEROOMSURFACETREATMENTSPESEFICATION"), oResult.Name, cWherePart);
                        else
                            this.SetMethodResult(new __Symbol("CHOOSEROOMSURFACETREATMENTSPESEFICATION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SET"), cWherePart);
                    }
                }
            }
        }

        /// <summary>
        /// Returns AllDrawedFlatNoFixedTextGUIElements as is, without checking whether the controls
        /// are drawn.
        /// </summary>
        public virtual __Array GetResult()
        {
            __Array __retval;
            __Array aRes = this.AllDrawedFlatNoFixedTextGUIElements;
            __retval = aRes;
            return __retval;
        }

        /// <summary>
        /// Unlike GetResult(), this returns null until the controls have been drawn. lIncludeEmpty
        /// is cast to bool and passed on.
        /// </summary>
        public virtual __Array GetResult(__Usual lIncludeEmpty)
        {
            __Array __retval;
            if (ControlsDrawn)
                __retval = this.GUIElementCollection.GetGUIElementsFlatNoFixedText((bool)lIncludeEmpty);
            else
                __retval = null;

            return __retval;
        }
    }

    /// <summary>
    /// Abstract subclass that only exposes a public constructor forwarding all four arguments to
    /// ExportOptionWindow.
    /// </summary>
    public abstract class DynamicGuiData2ExcelOptionWindow : ExportOptionWindow
    {
        public DynamicGuiData2ExcelOptionWindow(Vulcan.VO.Window oOwner,
                                                Torvoza.Galtenix.Classes.Project oProject,
                                                Torvoza.Galtenix.Classes.FlagCache oFlagCache,
                                                TabWindowDrawerProperties oTabWindowDrawerProperties)
            : base(oOwner, oProject, oFlagCache, oTabWindowDrawerProperties)
        {
        }
    }
}
