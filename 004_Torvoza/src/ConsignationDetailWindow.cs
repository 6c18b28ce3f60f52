/*
 * Several partial window classes for orders and their equipment. The detail window loads an
 * order's equipment statuses before the base load. The option dialog copies its fields into a
 * ConsignationEquipmentFilter and passes it to its search window. That window asks the project's
 * ConsignationManager for matching equipment and fills its list view. Focus moves between the two
 * windows: Show and Tab from the list go to the options, and a search with results goes to the
 * list. The list and tab windows pick an image or icon by whether a record is an ADDITIONORDER,
 * and the tab window also relays Notify to its owner.
 */
using System.Linq;

using Vulcan;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Modules.Supplier;
using Torvoza.Galtenix.Language;

public partial class ConsignationDetailWindow : DBItemDetailWindow
{
    protected GUIElementDBItemContainer oEquipmentStatusContainer;

	/// <summary>
	/// An empty item returns true without touching the container or calling base.Load. If
	/// LoadEquipmentStatuses fails, it returns false and the base load is skipped too.
	/// </summary>
	public override bool Load(DBRecord oItem, bool lForceReload)
	{
	// The flag is saved here and restored before base.Load, so assigning the container item leaves
	// lHasChanged as it was on entry.
	bool lHasChanged = this.lHasChanged;
	Order order;
	if (VulcanRTFuncs.Functions.Empty(oItem))
	{
	return true;
	}
	order = (Order)oItem;
	if (!order.LoadEquipmentStatuses())
	{
	return false;
	}
	this.oEquipmentStatusContainer.Item = order;
	this.lHasChanged = lHasChanged;
	return base.Load(oItem, lForceReload);
	}
}

public partial class ConsignationEquipmentSearchOptionWindow : DialogWindow
{
    protected GUIElementDBItemContainer oContainer;
    protected ConsignationEquipmentSearchWindow oSearchWin;
    protected GUIElement oGE;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual FocusChange(params __Usual[] a)
    {
        // A missing or null argument array leaves oEvent as NIL rather than indexing out of range.
        __Usual oEvent = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;

        Library.Functions.DebugOutput(new __Usual[]{VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent),
	"GotFocus")});
        // Only focus gained, not focus lost, forwards focus to oGE; the base handler runs in both
        // cases.
        if ((bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"))
        {
            this.oGE.SetFocus();
        }
        return base.FocusChange(oEvent);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Search(params __Usual[] a)
    {
        // Pointer 5 is set before the work and Pointer 6 after it, matching the same pair around
        // batch updates elsewhere.
        this.Pointer = new Vulcan.VO.Pointer(5);
        ConsignationEquipmentFilter oFilter = new ConsignationEquipmentFilter();
        // The filter is filled from the container's current field values, so the search uses
        // whatever the user has typed at the moment of the call.
        this.oContainer.SaveToItem((DBRecord)oFilter);
        this.oSearchWin.Search(oFilter);
        this.Pointer = new Vulcan.VO.Pointer(6);
        return;
    }
}

public partial class ConsignationEquipmentSearchWindow : ConsignationEquipmentWindow
{
    protected ConsignationEquipmentSearchOptionWindow oOptionWindow;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "lNext" })]
    public virtual __Usual OnTabKey(params __Usual[] a)
    {
        __Usual oControl = (a != null && a.Length > 0) ? a[0] : __Usual._NIL;

        // Only Tab from the list view jumps to the option window; for any other control nothing
        // happens, and NIL is returned either way.
        if (oControl == (__Usual)this.oListView)
        {
            ((Window)this.oOptionWindow).SetFocus();
        }
        return __Usual._NIL;
    }

    public virtual void Search(ConsignationEquipmentFilter oFilter)
    {
        ConsignationManager oConsignationManager = (ConsignationManager)this.oProject.ConsignationManager;

        // The previous aItems is replaced outright, not merged, and the list view is refreshed
        // from it.
        this.aItems = oConsignationManager.GetEquipmentWithFilter(oFilter);
        this.RefreshListView();
        // Focus moves to the list only when the search returned rows, so an empty result leaves
        // focus where it was.
        if (!this.Empty)
        {
            this.oListView.SetFocus();
        }
        return;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void SetColumns(params __Usual[] a)
    {
        // Entries are either a plain field name or a three-element array of {2, table symbol,
        // field name}. There are 22 fixed entries, and all four column arrays must stay in the
        // same order.
        this.aListViewColumFields = new __Array(
	new __Usual[]{
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"TenderArticleNumber"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"TenderArticleName"}),
	(__Usual)"BimID",
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"ModelNo"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"Name"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"ModelName"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ITEM"), (__Usual)"Fabricate"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"RoomFunctionNumber"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"ArcitectNumber"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"UserRoomNumber"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ROOM"), (__Usual)"Name"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"AlternativID"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("INDIVID"), (__Usual)"SerialNo"}),
	(__Usual)"OrderedQuantity",
	(__Usual)"Quantity",
	(__Usual)"Status",
	(__Usual)"Comment",
	(__Usual)"FollowUpText",
	(__Usual)"Owner",
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("ORDER"), (__Usual)"No"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("AGREEMENT"), (__Usual)"No"}),
	(__Usual)new __Array(new __Usual[]{(__Usual)2, (__Usual)new __Symbol("SUPPLIER"), (__Usual)"Name"})});
        // Header texts match aListViewColumFields by position; some get a trailing colon appended.
        this.aListViewColumNames = new __Array(
             new __Usual[]{
	(__Usual)Language.GetLang("LANG_ARTICLE_NO"),
	(__Usual)(Language.GetLang("LANG_ARTICLE_NAME") + ":"),
	(__Usual)Language.GetLang("LANG_BIM_ID"),
	(__Usual)Language.GetLang("LANG_SUPPLIER_ARTICLE_NO"),
	(__Usual)Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"),
	(__Usual)(Language.GetLang("LANG_MODEL") + ":"),
	(__Usual)(Language.GetLang("LANG_MANUFACTURE") + ":"),
	(__Usual)Language.GetLang("LANG_ROOM_FUNC_NO"),
	(__Usual)(Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":"),
	(__Usual)Language.GetLang("LANG_USERROOMNO"),
	(__Usual)(Language.GetLang("LANG_NAME") + ":"),
	(__Usual)(Language.GetLang("LANG_ALT_ID") + ":"),
	(__Usual)(Language.GetLang("LANG_SERIAL_NO") + ":"),
	(__Usual)Language.GetLang("LANG_ORDERED_QUANTITY"),
	(__Usual)Language.GetLang("LANG_QUANTITY_RECEIVED"),
	(__Usual)Language.GetLang("LANG_STATUS"),
	(__Usual)Language.GetLang("LANG_COMMENT"),
	(__Usual)Language.GetLang("LANG_FOLLOWUP"),
	(__Usual)Language.GetLang("LANG_OWNER"),
	(__Usual)Language.GetLang("LANG_ORDER"),
	(__Usual)Language.GetLang("LANG_AGREEMENT"),
	(__Usual)Language.GetLang("LANG_SUPPLIER")});
        // One width per fixed column (22 values); the loop below appends 12 for each status
        // column.
        this.aListViewColumWidth = new __Array(
	new __Usual[]{
	(__Usual)10,
	(__Usual)10,
	(__Usual)10,
	(__Usual)10,
	(__Usual)10,
	(__Usual)10,
	(__Usual)10,
	(__Usual)10,
	(__Usual)8,
	(__Usual)8,
	(__Usual)10,
	(__Usual)7,
	(__Usual)7,
	(__Usual)7,
	(__Usual)7,
	(__Usual)10,
	(__Usual)10,
	(__Usual)7,
	(__Usual)7,
	(__Usual)7,
	(__Usual)7,
	(__Usual)7});
        // Only the two quantity columns (positions 14 and 15) are typed "N"; the status columns
        // added below use "C".
        this.aListViewColumType = new __Array(
	new __Usual[]{
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"N",
	(__Usual)"N",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)"",
	(__Usual)""});
        ConsignationManager oConsignationManager = (ConsignationManager)this.oProject.ConsignationManager;
        __Array aStatus = oConsignationManager.ConsignationOrderStatusTypes;
        long count = VulcanRTFuncs.Functions.ALen(aStatus);
        // One extra column is appended per order status type. For example, with 3 status types the
        // list ends with 25 columns. The field entry has the form {1, #GETORDERSTATUS, status},
        // unlike the {2, symbol, field} form of the fixed columns.
        for (long i = 1L; i <= count; i++)
        {
            VulcanRTFuncs.Functions.AAdd(this.aListViewColumFields, (__Usual)new __Array(new __Usual[]{(__Usual)1,
		(__Usual)new __Symbol("GETORDERSTATUS"), aStatus.__GetElement(new int[]{(int)i - 1, 0})}));
            // The header is the status's first element followed by the LANG_ORDER text in
            // parentheses, e.g. "X (Order)" if that text is "Order".
            VulcanRTFuncs.Functions.AAdd(this.aListViewColumNames, aStatus.__GetElement(new int[]{(int)i - 1, 0}) + (__Usual)" (" + (__Usual)Language.GetLang("LANG_ORDER") + (__Usual)")");
            VulcanRTFuncs.Functions.AAdd(this.aListViewColumType, (__Usual)"C");
            VulcanRTFuncs.Functions.AAdd(this.aListViewColumWidth, (__Usual)12);
        }
        return;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "n", "p" })]
    public virtual __Usual Show(params __Usual[] a)
    {
        __Usual n = (a != null && a.Length > 0) ? a[0] : __Usual._NIL,
    p = (a != null && a.Length > 1) ? a[1] : __Usual._NIL;

        // Focus goes to the option window after the base Show, so the user starts on the search
        // fields.
        base.Show(n, p);
        ((Window)this.oOptionWindow).SetFocus();
        return __Usual._NIL;
    }

}

public partial class ConsignationOrderListWindow : LevelItemListWindow
{
    public override int GetImageIndex(DBRecord oItem)
    {
        // Additional orders get image index 2, and every other record gets 1.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(new __Usual(oItem), "ADDITIONORDER"))
        {
            return 2;
        }
        return 1;
    }
}

public partial class ConsignationSupplierWindow : AbstractSupplierWindow
{

    public override bool Load(DBRecord oItem, bool lForce)
    {
        // The cast assumes oItem is an Order. The supplier window is then loaded with the
        // agreement's supplier, and the contact container with the offer's tender contact.
        Order order = (Order)oItem;
        Agreement oAgreement = order.Agreement;
        ((DBItem)oAgreement.Offer).MakeValid();
        this.oContactContainer.Item = (DBRecord)oAgreement.Offer.TenderContact;
        bool lResult = base.Load((DBRecord)oAgreement.Supplier, lForce);
        // base.Load received the supplier, so oItem is reset to the order afterwards.
        this.oItem = oItem;
        return lResult;
    }
}

public partial class ConsignationTabWindow : PurchaseTabWindow
{
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
    public override bool Load(params __Usual[] a)
    {
        __Usual oItem = (a != null && a.Length > 0) ? a[0] : __Usual._NIL,
    lForceReload = (a != null && a.Length > 1) ? a[1] : __Usual._NIL;

        // An empty item returns true with no base load and no icon change.
        if (VulcanRTFuncs.Functions.Empty(oItem))
        {
            return true;
        }
        // The base load's result is returned unchanged; the icon choice below does not affect it.
        bool lHasChanged = base.Load(oItem, lForceReload);
        // ADDITIONORDER records get the IDT_ADDORDER icon, and all others get IDT_ORDER, both at
        // 32x32.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "ADDITIONORDER"))
        {
            this.oFixedIcon.SetIcon(
	    (__Usual)new Vulcan.VO.Icon(
	(__Usual)new Resource_IDT_ADDORDER(), __Usual._NIL, 32, 32));
        }
        else
        {
            this.oFixedIcon.SetIcon(
	    (__Usual)new Vulcan.VO.Icon(
	(__Usual)new Resource_IDT_ORDER(), __Usual._NIL, 32, 32));
        }
        return lHasChanged;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
    public override __Usual Notify(params __Usual[] a)
    {
        __Usual sEvent = (a != null && a.Length > 0) ? a[0] : __Usual._NIL,
	oItem = (a != null && a.Length > 1) ? a[1] : __Usual._NIL;

        // The event is relayed to the owner only if the owner has a NOTIFY method, so owners
        // without one are skipped silently.
        if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
        {
            VulcanRTFuncs.Functions.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("NOTIFY"), sEvent, oItem });
        }
        // The heading is rewritten only for ORDER instances, as TypeText, colon and Label. Any
        // other item leaves the heading untouched.
        if (!VulcanRTFuncs.Functions.Empty(oItem) && VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oItem), "ORDER"))
        {
            LevelItem oOrder = (LevelItem)__Usual.ToObject(oItem);
            ((TextControl)this.oHeading).TextValue = string.Concat(oOrder.TypeText, ": ", oOrder.Label);
        }
        return __Usual._NIL;
    }
}
