using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of TenderSendtListWindow: the window's project and the columns of the
/// fields its Load reads (supplier name and e-mail, when the tender was sent, when the offer was
/// received, whether it is approved). (oOwner, oProject)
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
    }
}
