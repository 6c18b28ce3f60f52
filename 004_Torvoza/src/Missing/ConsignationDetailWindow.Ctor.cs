using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of ConsignationDetailWindow (the consignment tab window's DETAIL page of an order): the
/// order's number, its delivery dates and consignment comments, a status per order status type (Order.GetStatus /
/// SetStatus, a choice of the type's options), the quantity ordered and received, and, read-only, the quantity of
/// the order's equipment in each equipment status (oEquipmentStatusContainer: Order.GetEquipmentStatusCount, which
/// Load fills through LoadEquipmentStatuses). (oOwner, oProject)
/// </summary>
public partial class ConsignationDetailWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ConsignationDetailWindow(params __Usual[] a) : base(a)
    {
        Dimension oSize = new Dimension(new __Usual[] { 200, 20 });
        oEquipmentStatusContainer = new GUIElementDBItemContainer();
        oDrawer.Add(Language.GetLang("LANG_ORDER") + ":", oContainer.bindOnlyRead(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("NO")));
        oDrawer.Add(Language.GetLang("LANG_DELIVERYDATE") + ":", oContainer.bind(new GUIElementDateTimePicker(), new __Symbol("VALUE"), new __Symbol("DELIVERYDATE")));
        oDrawer.Add(Language.GetLang("LANG_CONFIRMED_DELIVERYDATE") + ":", oContainer.bind(new GUIElementDateTimePicker(), new __Symbol("VALUE"), new __Symbol("CONFIRMEDDELIVERYDATE")));
        oDrawer.Add(Language.GetLang("LANG_COMMENT") + ":", oContainer.bind(new GUIElementMultiLine(new __Array(new __Usual[] { 200, 3 }), 2), new __Symbol("CURRENTTEXT"), new __Symbol("CONSIGNATIONCOMMENT")));
        oDrawer.Add(Language.GetLang("LANG_SUPPLIER") + " - " + Language.GetLang("LANG_COMMENT") + ":", oContainer.bind(new GUIElementMultiLine(new __Array(new __Usual[] { 200, 3 }), 2), new __Symbol("CURRENTTEXT"), new __Symbol("CONSIGNATIONSUPPLIERCOMMENT")));
        ConsignationManager oManager = (ConsignationManager)oProject.ConsignationManager;
        foreach (__Usual uType in oManager.ConsignationOrderStatusTypes)
        {
            __Array aType = (__Array)uType;
            GUIElement oStatus = new GUIElementComboBox(new __Usual[] { aType.__GetElement(1), 4, oSize, __Usual._NIL, false });
            oDrawer.Add((string)aType.__GetElement(0) + ":", oContainer.bindMethod(new __Usual(oStatus), new __Symbol("VALUE"), "Status", aType.__GetElement(0)));
        }
        oDrawer.Add(Language.GetLang("LANG_ORDERED_QUANTITY") + ":", oContainer.bindOnlyRead(new GUIElementNumeric(), new __Symbol("VALUE"), new __Symbol("ORDEREDQUANTITY")));
        oDrawer.Add(Language.GetLang("LANG_QUANTITY_RECEIVED") + ":", oContainer.bindOnlyRead(new GUIElementNumeric(), new __Symbol("VALUE"), new __Symbol("CONSIGNATIONQUANTITY")));
        foreach (__Usual uStatus in oManager.ConsignationEquipmentStatusOptions)
        {
            GUIElement oCount = new GUIElementNumeric();
            oCount.SetReadOnly(true);
            oDrawer.Add((string)uStatus + ":", oEquipmentStatusContainer.bindMethod(new __Usual(oCount), new __Symbol("VALUE"), "EquipmentStatusCount", uStatus));
        }
    }
}

namespace Torvoza.Galtenix.Modules.Supplier
{
    /// <summary>
    /// The lost constructor of AbstractSupplierWindow (a supplier's detail page): the supplier's name, e-mail and
    /// organization number (oContainer) and a contact of it (oContactContainer: first and last name, e-mail),
    /// both saved by Save. (oOwner, oProject)
    /// </summary>
    public partial class AbstractSupplierWindow
    {
        [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
        public AbstractSupplierWindow(params __Usual[] a) : base(a)
        {
            oContactContainer = new GUIElementDBItemContainer();
            Dimension oSize = new Dimension(new __Usual[] { 250, 20 });
            oDrawer.Add(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER") + ":", oContainer.bind(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("NAME")));
            oDrawer.Add(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_EMAIL") + ":", oContainer.bind(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("EMAIL")));
            oDrawer.Add(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_ORGANIZATIONNO") + ":", oContainer.bind(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("ORGNO")));
            oDrawer.Add(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_FIRSTNAME") + ":", oContactContainer.bind(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("FIRSTNAME")));
            oDrawer.Add(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_LASTNAME") + ":", oContactContainer.bind(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("LASTNAME")));
            oDrawer.Add(global::Torvoza.Galtenix.Language.Language.GetLang("LANG_EMAIL") + ":", oContactContainer.bind(new GUIElementText(oSize), new __Symbol("TEXTVALUE"), new __Symbol("EMAIL")));
        }
    }
}

/// <summary>The lost constructor of ConsignationSupplierWindow (the consignment tab window's SUPPLIER page of an order). (oOwner, oProject)</summary>
public partial class ConsignationSupplierWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ConsignationSupplierWindow(params __Usual[] a) : base(a)
    {
    }
}
