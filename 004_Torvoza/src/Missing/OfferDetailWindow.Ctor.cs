using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of OfferDetailWindow (the purchase tab window's page of an offer): the
/// offer's contact person, a combo box that Load fills with the supplier's contacts and Save
/// writes to the offer's TenderContact. (oOwner, oProject)
/// </summary>
public partial class OfferDetailWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public OfferDetailWindow(params __Usual[] a) : base(a)
    {
        oContactList = new GUIElementComboBox(new __Array(), 5, new Dimension(new __Usual[] { 250, 20 }));
        oDrawer.Add(Language.GetLang("LANG_CONTACT_PERSON"), oContactList);
    }
}
