using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The consignment module window (ProjectWindow.OpenConsignationWindow, module CONSIGNATION): the
/// locked orders and addition orders (ConsignationOrderLevelItemFactory) in a
/// ConsignationOrderListWindow in the left pane, the selected one in a ConsignationTabWindow in the
/// right pane; its menu's search (1292, SearchAdvanced) opens the equipment search of all locked orders
/// (ConsignationEquipmentSearchWindow). (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ConsignationViewWindow : FixedSplitWindow
{
    protected Project oProject;
    protected ConsignationOrderListWindow oOrderWindow;
    protected ConsignationTabWindow oTabWindow;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ConsignationViewWindow(params __Usual[] a) : base(a)
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        this.Caption = Language.GetLang("LANG_CONSIGNATION");
        this.EnableStatusBar(true);
        this.Layout = new Dimension(new __Usual[] { 2, 1 });
        this.SetPaneSize(new __Usual[] { new Dimension(new __Usual[] { 260, 0 }), 1 });
        oOrderWindow = new ConsignationOrderListWindow(this, new __Usual(oProject));
        oTabWindow = new ConsignationTabWindow(this, new __Usual(oProject));
        this.SetPaneClient(oOrderWindow, 1);
        this.SetPaneClient(oTabWindow, 2);
        _Menu oMenu = new _Menu(new __Usual(oProject), 7);
        oMenu.AppendItem(1292);
        this.Menu = oMenu;
        LoadOrders();
    }

    /// <summary>Opens the consignment's equipment search (its criteria beside the list, ConsignationEquipmentSearchOptionWindow).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void SearchAdvanced(params __Usual[] a)
    {
        ConsignationEquipmentSearchWindow oSearch = new ConsignationEquipmentSearchWindow(new __Usual(this), new __Usual(oProject), null);
        oSearch.Caption = Language.GetLang("LANG_SEARCH") + " - " + Language.GetLang("LANG_CONSIGNATION");
        oSearch.Show();
    }

    public virtual ConsignationOrderListWindow OrderWindow
    {
        get { return oOrderWindow; }
    }

    public virtual ConsignationTabWindow TabWindow
    {
        get { return oTabWindow; }
    }

    /// <summary>Lists the locked orders (one per order, the factory's query); false when the query fails.</summary>
    public virtual bool LoadOrders()
    {
        ConsignationOrderLevelItemFactory oFactory = new ConsignationOrderLevelItemFactory(oProject);
        SQLQuery oQuery = new SQLQuery(oProject.Connection, oFactory.Query);
        bool lSuccess = oQuery.Success;
        __Array aOrders = new __Array();
        while (lSuccess && !oQuery.EOF)
        {
            LevelItem oOrder = oFactory.Create(oQuery, oProject);
            if (Functions.AScan(aOrders, new __Usual(oOrder)) == 0)
                Functions.AAdd(aOrders, oOrder);
            oQuery.Skip(1);
        }
        oQuery.Close();
        oOrderWindow.Items = aOrders;
        return lSuccess;
    }

    /// <summary>An order was selected in the list: the tab window shows it as it is now (its pages reloaded, so the
    /// detail page's totals, which ConsignationDetailWindow.Load reads again, are shown even for the order shown before).</summary>
    public virtual void OrderChanged(Order oOrder)
    {
        if (oOrder != null)
            oTabWindow.Load(new __Usual(oOrder), true);
    }
}

/// <summary>
/// The lost constructor of ConsignationOrderListWindow: the consignment module's orders (number,
/// name, delivery date); a selection goes to the module window's OrderChanged. (oOwner, oProject)
/// </summary>
public partial class ConsignationOrderListWindow
{
    protected ConsignationViewWindow oViewWindow;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ConsignationOrderListWindow(params __Usual[] a) : base(a)
    {
        oViewWindow = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) as ConsignationViewWindow : null;
        aListViewColumFields = new __Array(new __Usual[] { "No", "Label", "DeliveryDate" });
        aListViewColumNames = new __Array(new __Usual[] { Language.GetLang("LANG_ORDER"), Language.GetLang("LANG_NAME"), Language.GetLang("LANG_DELIVERYDATE") });
        aListViewColumWidth = new __Array(new __Usual[] { 6, 20, 10 });
        aListViewColumType = new __Array(new __Usual[] { "", "", "D" });
        BuildListView();
    }

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        base.ListViewSelectionChanged(a);
        if (oViewWindow != null)
            oViewWindow.OrderChanged(GetSelectedDBRecord() as Order);
        return __Usual._NIL;
    }
}

/// <summary>
/// The lost constructor of ConsignationTabWindow and its pages of an order (or addition order): OCCURRENCES, its
/// consignment — the bar that edits all its equipment (ConsignationOccurrenceTopWindow) above its articles over
/// their equipment per room and individual (ConsignationOccurrenceSplitWindow, whose Load gives the equipment window
/// the order); DETAIL, the order in consignment with its equipment's statuses (ConsignationDetailWindow); SUPPLIER,
/// the order's supplier and the offer's contact (ConsignationSupplierWindow). (oOwner, oProject)
/// </summary>
public partial class ConsignationTabWindow
{
    protected ConsignationDetailWindow oDetailWindow;
    protected ConsignationSupplierWindow oOrderSupplierWindow;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public ConsignationTabWindow(params __Usual[] a) : base(a)
    {
    }

    protected override bool _LoadPurchasePages(DBItem oItem, __Usual lForceReload)
    {
        if (!(oItem is Order))
            return true;
        bool lForce = !lForceReload.IsNil && (bool)lForceReload;
        if (oOccurrenceSplitWindow == null)
        {
            FixedSplitWindow oPage = new FixedSplitWindow(this);
            oPage.Layout = new Dimension(new __Usual[] { 1, 2 });
            oOccurrenceSplitWindow = new ConsignationOccurrenceSplitWindow(oPage, oProject, null);
            ConsignationArticleWindow oArticleWin = (ConsignationArticleWindow)__Usual.ToObject(oOccurrenceSplitWindow.GetPaneClient(1));
            oPage.SetPaneClient(new ConsignationOccurrenceTopWindow(oPage, oProject, oArticleWin), 1);
            oPage.SetPaneClient(oOccurrenceSplitWindow, 2);
            oTabControl.InsertTab(1, new __Symbol("OCCURRENCES"), Language.GetLang("LANG_CONSIGNATION"), new __Usual(oPage), 0);
            oDetailWindow = new ConsignationDetailWindow(this, new __Usual(oProject));
            oTabControl.InsertTab(2, new __Symbol("DETAIL"), Language.GetLang("LANG_DETAILS"), new __Usual(oDetailWindow), 0);
            oOrderSupplierWindow = new ConsignationSupplierWindow(this, new __Usual(oProject));
            oTabControl.InsertTab(3, new __Symbol("SUPPLIER"), Language.GetLang("LANG_SUPPLIER"), new __Usual(oOrderSupplierWindow), 0);
            oTabControl.SelectTab(new __Symbol("OCCURRENCES"));
        }
        bool lSuccess = oOccurrenceSplitWindow.Load((LevelItem)oItem, lForce);
        lSuccess = oDetailWindow.Load((DBRecord)oItem, lForce) && lSuccess;
        return oOrderSupplierWindow.Load((DBRecord)oItem, lForce) && lSuccess;
    }
}
