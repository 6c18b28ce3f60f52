using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The purchase tree's commands (its items' ContextMenuAIDs, through the action table). New items
/// are made as the 001 classes make them: tender groups, subgroups and tenders by the factory of
/// the selected item with its type (TenderGroupLevelItemFactory / PurchaseItemFactory: 1 a tender,
/// numbered from its group by Save; 2 a tender group; 4 a subgroup), an agreement's orders by
/// AgreementLevelItemFactory (1 an additional order, else an order of the agreement), an offer for
/// a chosen supplier of the tender, an agreement on an offer (its supplier); each is shown and
/// selected in the tree. Delete is the tree's DeleteLevelItem.
/// </summary>
public partial class PurchaseViewWindow
{
    /// <summary>1141: a new tender group (the purchase top item, a tender group); on an agreement its new order.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void NewTenderGroup(params __Usual[] a)
    {
        _NewChild(2);
    }

    /// <summary>1139: a new tender in the selected tender group; on an agreement its new additional order.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void NewTender(params __Usual[] a)
    {
        _NewChild(1);
    }

    /// <summary>1189: a new subgroup in the selected tender group.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void NewSubgroup(params __Usual[] a)
    {
        _NewChild(4);
    }

    /// <summary>The selected item's factory makes (and saves) its child of nType; it is shown below the item.</summary>
    protected virtual void _NewChild(int nType)
    {
        LevelItem oParent = oTreeWindow.GetSelectedLevelItem();
        if (oParent == null || oParent.Factory == null)
            return;
        LevelItem oChild = oParent.Factory.CreateChild(new __Usual[] { new __Usual(oParent), new __Usual(oProject), nType });
        if (oChild != null)
            _ShowNewItem(oParent, oChild);
    }

    protected virtual void _ShowNewItem(LevelItem oParent, LevelItem oChild)
    {
        oParent.AppendChild(oChild);
        oTreeWindow.AddLevelItem(oChild);
    }

    /// <summary>1158: an offer in the selected tender from a supplier chosen among those without one.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void NewOffer(params __Usual[] a)
    {
        Tender oTender = oTreeWindow.GetSelectedLevelItem() as Tender;
        int nSupplierId = oTender == null ? 0 : _ChooseSupplierId("SELECT s.supplier_id, s.name FROM supplier s WHERE NOT EXISTS (SELECT * FROM offer o WHERE o.supplier_id=s.supplier_id AND o.tender_id=?) ORDER BY s.name", oTender.ID);
        if (nSupplierId == 0)
            return;
        Supplier oSupplier = new Supplier(new __Usual(oProject), nSupplierId);
        Offer oOffer = new Offer(nSupplierId, oTender.ID, oSupplier.Name, oProject, true);
        oOffer.Parent = oTender;
        if (!oOffer.Save())
            return;
        oOffer.Supplier = oSupplier;
        _ShowNewItem(oTender, oOffer);
    }

    /// <summary>
    /// 1159: an agreement with the selected offer's supplier (on a tender: with the supplier of one
    /// of its offers, chosen); it is made in the offer's tender.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void NewAgreement(params __Usual[] a)
    {
        LevelItem oLI = oTreeWindow.GetSelectedLevelItem();
        Offer oOffer = oLI as Offer;
        if (oLI is Tender)
        {
            int nSupplierId = _ChooseSupplierId("SELECT s.supplier_id, s.name FROM supplier s JOIN offer o USING (supplier_id) WHERE o.tender_id=? ORDER BY s.name", oLI.ID);
            foreach (__Usual uChild in oLI.Children)
            {
                Offer oChild = __Usual.ToObject(uChild) as Offer;
                if (oChild != null && nSupplierId != 0 && oChild.SupplierID == nSupplierId)
                    oOffer = oChild;
            }
        }
        Tender oTender = oOffer == null ? null : oOffer.Parent as Tender;
        if (oTender == null)
            return;
        Agreement oAgreement = new Agreement(0, oOffer.SupplierID, oTender.ID, "", oOffer.Name, oProject);
        oAgreement.Parent = oTender;
        if (!oAgreement.Save())
            return;
        oAgreement.Offer = oOffer;
        _ShowNewItem(oTender, oAgreement);
    }

    /// <summary>A supplier chosen among the rows of cQuery (parameter nId); 0 when cancelled.</summary>
    protected virtual int _ChooseSupplierId(string cQuery, int nId)
    {
        SelectSupplierDialog oDlg = new SelectSupplierDialog(this, oProject);
        SQLQuery oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { nId }), false);
        if (oQuery.Success)
            oDlg.FillListView(oQuery);
        oQuery.Close();
        oDlg.Show(3);
        if ((int)oDlg.Result != 1)
            return 0;
        __Array aIds = oDlg.GetSelectedValues(new __Symbol("SUPPLIER_ID"));
        return Functions.ALen(aIds) == 0 ? 0 : global::Library.Functions.FromDBToInt(aIds.__GetElement(0));
    }

    /// <summary>1142: the log of the selected tender group, tender, offer, agreement or order.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ShowLog(params __Usual[] a)
    {
        LevelItem oLI = oTreeWindow.GetSelectedLevelItem();
        if (oLI != null)
            new LogViewWindowItem(oProject.ShellWindow, oProject, "ENUM_LOG_VIEW_TYPE_PURCHASE", oLI).Show();
    }
}
