using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace galteNix
{
    /// <summary>
    /// The lost constructor of SupplierTenderContactsListWindow (the purchase tab window's contacts page
    /// of a tender): the window's own project (it redeclares oProject) and the columns of the fields its
    /// Load reads that have a caption: each offer's supplier and e-mail, the contact chosen on the offer
    /// page and its e-mail. (oOwner, oProject)
    /// </summary>
    public partial class SupplierTenderContactsListWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public SupplierTenderContactsListWindow(params __Usual[] a) : base(a)
        {
            this.oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
            aListViewColumFields = new __Array(new __Usual[] { "name", "email", "contact_name", "contact_email" });
            aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_SUPPLIER") + ":", Language.GetLang("LANG_EMAIL") + ":", Language.GetLang("LANG_CONTACT_PERSON") + ":", Language.GetLang("LANG_EMAIL") + ":" });
            aListViewColumWidth = new __Array(new __Usual[] { 24, 24, 24, 24 });
            BuildListView();
        }
    }
}
