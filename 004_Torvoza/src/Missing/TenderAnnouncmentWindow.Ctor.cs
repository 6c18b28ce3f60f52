using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace galteNix
{
    /// <summary>
    /// The lost constructor of TenderAnnouncmentWindow (the purchase tab window's announcement page
    /// of a tender): the tender's announcements (TenderAnnouncmentListWindow) above, the suppliers it
    /// was sent to or that made an offer (TenderSendtListWindow) below; Load gives both the tender.
    /// (oOwner, oProject)
    /// </summary>
    public partial class TenderAnnouncmentWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public TenderAnnouncmentWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
        {
            __Usual uProject = a != null && a.Length > 1 ? a[1] : __Usual._NIL;
            this.Layout = new Dimension(new __Usual[] { 1, 2 });
            oAnnouncments = new TenderAnnouncmentListWindow(this, uProject);
            oSentTo = new TenderSendtListWindow(this, uProject);
            this.SetPaneClient(oAnnouncments, 1);
            this.SetPaneClient(oSentTo, 2);
        }

        /// <summary>The tender's announcements (upper pane).</summary>
        public virtual TenderAnnouncmentListWindow AnnouncementWin
        {
            get { return oAnnouncments; }
        }

        /// <summary>The suppliers the tender went to (lower pane).</summary>
        public virtual TenderSendtListWindow SentToWin
        {
            get { return oSentTo; }
        }
    }

    /// <summary>
    /// The lost constructor of TenderAnnouncmentListWindow: a row per announcement of the tender
    /// (Tender.Announcements) with its date, announcer and reference. (oOwner, oProject)
    /// </summary>
    public partial class TenderAnnouncmentListWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public TenderAnnouncmentListWindow(params __Usual[] a) : base(a)
        {
            AddSimpleColumn(Language.GetLang("LANG_DATE") + ":", new __Symbol("AnnouncementDate"), 12, "D", 1);
            AddSimpleColumn(Language.GetLang("LANG_NAME") + ":", new __Symbol("Announcer"), 20, "C", 1);
            AddSimpleColumn(Language.GetLang("LANG_REFERENCE") + ":", new __Symbol("Reference"), 30, "C", 1);
            BuildListView();
        }
    }
}
