using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The lost constructor of ConsignationOccurrenceTopWindow: the bar above an order's consignment
    /// articles (its owner's pane 1, kept 26 high by Resize) with the button that edits all the
    /// order's equipment at once (EditAll). (oOwner, oProject, oArticleWin)
    /// </summary>
    public partial class ConsignationOccurrenceTopWindow
    {
        public ConsignationOccurrenceTopWindow(Window oOwner, Project oProject, ConsignationArticleWindow oArticleWin)
            : base(new __Usual(oOwner), "IDD_DEFDLG", false)
        {
            this.oProject = oProject;
            this.oArticleWin = oArticleWin;
            PushButton oEditAll = new PushButton(new __Usual[] { this, 100, new Point(new __Usual[] { 2, 2 }), new Dimension(new __Usual[] { 120, 22 }), Language.Language.GetLang("LANG_EDIT") });
            oEditAll.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("EDITALL"), Language.Language.GetLang("LANG_EDIT") });
            oEditAll.Show();
        }
    }
}
