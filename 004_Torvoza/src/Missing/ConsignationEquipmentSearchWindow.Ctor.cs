using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The lost constructor of ConsignationEquipmentSearchWindow: the consignment equipment list
/// (ConsignationEquipmentWindow, its own columns from SetColumns) with its search options
/// (ConsignationEquipmentSearchOptionWindow) beside it; Show turns the focus to the options.
/// (oOwner, oProject, oListType)
/// </summary>
public partial class ConsignationEquipmentSearchWindow
{
    public ConsignationEquipmentSearchWindow(__Usual oOwner, __Usual oProject, EquipmentListType oListType)
        : base(oOwner, oProject, oListType)
    {
        this.oOptionWindow = new ConsignationEquipmentSearchOptionWindow(this, this.oProject);
        this.oOptionWindow.Show();
    }
}

/// <summary>
/// The lost constructor of ConsignationEquipmentSearchOptionWindow: a field per criterion of
/// ConsignationEquipmentFilter (the texts, follow-up and its responsible, the deadline range, not in
/// consignment), bound to the filter's field of the same name, and a Search button; Search fills a
/// new filter from the fields and lists what the search window's GetEquipmentWithFilter finds.
/// The first field takes the focus. (oSearchWin, oProject)
/// </summary>
public partial class ConsignationEquipmentSearchOptionWindow
{
    public ConsignationEquipmentSearchOptionWindow(ConsignationEquipmentSearchWindow oSearchWin, Project oProject)
        : base(new __Usual(oSearchWin), "IDD_DEFDLG", false)
    {
        this.oSearchWin = oSearchWin;
        this.oContainer = new GUIElementDBItemContainer();
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
        string[,] aTexts = {
            { "LANG_SUPPLIER", "Supplier" }, { "LANG_ORDER", "Order" }, { "LANG_AGREEMENT", "Agreement" },
            { "LANG_TENDER_GROUP", "TenderGroup" }, { "LANG_ROOM", "Room" }, { "LANG_ARTICLE", "Article" },
            { "LANG_BARCODE", "BarCode" }, { "LANG_SERIAL_NO", "SerialNo" }, { "LANG_ALT_ID", "AltID" }, { "LANG_BIM_ID", "BimID" } };
        for (int i = 0; i < aTexts.GetLength(0); i++)
        {
            GUIElement oText = new GUIElementText(new Dimension(new __Usual[] { 150, 20 }));
            oDrawer.Add(Language.GetLang(aTexts[i, 0]), oText);
            oContainer.bind(oText, new __Symbol("CURRENTTEXT"), new __Symbol(aTexts[i, 1]));
            if (oGE == null)
                oGE = oText;
        }
        GUIElement oFollowUp = new GUIElementLogical();
        oDrawer.Add(Language.GetLang("LANG_FOLLOWUP"), oFollowUp);
        oContainer.bind(oFollowUp, new __Symbol("VALUE"), new __Symbol("FollowUp"));
        GUIElement oFollowUpBy = new GUIElementText(new Dimension(new __Usual[] { 150, 20 }));
        oDrawer.Add(Language.GetLang("LANG_RESPONSIBILITY"), oFollowUpBy);
        oContainer.bind(oFollowUpBy, new __Symbol("CURRENTTEXT"), new __Symbol("FollowUpBy"));
        GUIElement oFrom = new GUIElementDateTimePicker();
        oDrawer.Add(Language.GetLang("LANG_DEADLINE") + " " + Language.GetLang("LANG_FROM"), oFrom);
        oContainer.bind(oFrom, new __Symbol("VALUE"), new __Symbol("DeadlineFrom"));
        GUIElement oTo = new GUIElementDateTimePicker();
        oDrawer.Add(Language.GetLang("LANG_DEADLINE"), oTo);
        oContainer.bind(oTo, new __Symbol("VALUE"), new __Symbol("DeadlineTo"));
        GUIElement oNotIn = new GUIElementLogical();
        oDrawer.Add(Language.GetLang("LANG_CONSIGNATION_STATUS_NOT_SET"), oNotIn);
        oContainer.bind(oNotIn, new __Symbol("VALUE"), new __Symbol("NotInConsignation"));
        BoundingBox oBox = oDrawer.Draw(this, new Point(new __Usual[] { 10, (int)CanvasArea.Height - 10 }));
        // The deadline range is a criterion only once a date is picked.
        ((DateTimePicker)oFrom.Control).SelectedDate = System.DateTime.MinValue;
        ((DateTimePicker)oTo.Control).SelectedDate = System.DateTime.MinValue;
        PushButton oSearch = new PushButton(new __Usual[] { this, 300, new Point(new __Usual[] { 10, 10 }), new Dimension(new __Usual[] { 100, 22 }), Language.GetLang("LANG_SEARCH") });
        oSearch.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("SEARCH"), Language.GetLang("LANG_SEARCH") });
        oSearch.Show();
    }
}
