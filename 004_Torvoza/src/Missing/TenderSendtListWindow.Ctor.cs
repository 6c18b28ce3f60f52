using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderSendtListWindow: the window's project and the columns of the
/// fields its Load reads (supplier name and e-mail, when the tender was sent, when the offer was
/// received, whether it is approved), and the context menu of its commands: add (1296, AddMenuCommand: the supplier
/// dialog), the sent date (1405, EditSendt), delete (1138, Delete) and the supplier (1202, PropertiesMenuCommand).
/// (oOwner, oProject)
/// </summary>
public partial class TenderSendtListWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TenderSendtListWindow(params __Usual[] a) : base(a)
    {
        this.oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        aListViewColumFields = new __Array(new __Usual[] { "name", "email", "sendt", "recived", "approved" });
        aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_SUPPLIER") + ":", Language.GetLang("LANG_EMAIL") + ":", Language.GetLang("LANG_SENDT") + ":", Language.GetLang("LANG_RECEIVED") + ":", Language.GetLang("LANG_APPROVED_OFFER") + ":" });
        aListViewColumWidth = new __Array(new __Usual[] { 24, 24, 12, 12, 8 });
        BuildListView();
        oListView.ContextMenu = new global::ContextMenu(new __Array(new __Usual[] { 1296, 1405, 1138, 1202 }), oProject, 4, 1);
    }
}
