using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// The detail pane of the supplier module (SupplierViewWindow): a tab control with the DETAIL
/// page (the supplier's name, e-mail, organization number and note, as the supplier dialog shows
/// them) and the TENDERGROUPS page (the tender groups the supplier is assigned to, with the
/// contact person of each: SupplierTenderGroupRelationListWndow). Load shows a supplier (none:
/// the pages are emptied); Save writes the DETAIL page into it and, when that changed it, tells
/// the owner (SupplierChanged) and saves it. (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SupplierDetailTabWindow : ChildAppWindow
{
    protected Project oProject;
    protected Supplier oSupplier;
    protected bool lReadOnly;
    protected bool lSaving;
    protected TabControl oTabControl;
    protected ChildAppWindow oDetailPage;
    protected DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
    protected GUIElementText oName, oEmail, oOrgNo, oNote;
    protected SupplierTenderGroupRelationListWndow oTenderGroupList;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public SupplierDetailTabWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oTabControl = new TabControl(new __Usual[] { this, 100, new Point(new __Usual[] { 0, 0 }), new Dimension(new __Usual[] { 400, 300 }) });
        oTabControl.Surface.Dock = System.Windows.Forms.DockStyle.Fill;

        oDetailPage = new ChildAppWindow(new __Usual[] { this });
        oName = new GUIElementText(new Dimension(new __Usual[] { 250, 20 }));
        oEmail = new GUIElementText(new Dimension(new __Usual[] { 250, 20 }));
        oOrgNo = new GUIElementText(new Dimension(new __Usual[] { 250, 20 }));
        oNote = new GUIElementMultiLine(new __Array(new __Usual[] { 250, 6 }), 2);
        oDrawer.Add(Language.GetLang("LANG_NAME") + ":", oName);
        oDrawer.Add(Language.GetLang("LANG_EMAIL") + ":", oEmail);
        oDrawer.Add(Language.GetLang("LANG_ORGANIZATIONNO") + ":", oOrgNo);
        oDrawer.Add(Language.GetLang("LANG_NOTE") + ":", oNote);
        oDrawer.Draw(oDetailPage, new Point(new __Usual[] { 5, oDetailPage.CanvasArea.Height - 5 }));

        oTenderGroupList = new SupplierTenderGroupRelationListWndow(this, new __Usual(oProject));
        oTenderGroupList.AddAccessColumn(Language.GetLang("LANG_TENDER_GROUP"), new __Symbol("TENDERGROUP"), new __Symbol("NAME"), 30, "C", 1);
        oTenderGroupList.AddAccessColumn(Language.GetLang("LANG_CONTACT_PERSON"), new __Symbol("CONTACT"), new __Symbol("NAME"), 25, "C", 1);
        oTenderGroupList.BuildListView();

        oTabControl.AppendTab(new __Symbol("DETAIL"), Language.GetLang("LANG_DETAILS"), oDetailPage);
        oTabControl.AppendTab(new __Symbol("TENDERGROUPS"), Language.GetLang("LANG_TENDER_GROUP"), oTenderGroupList);
        Load(__Usual._NIL, true);
    }

    public virtual TabControl TabControl
    {
        get { return oTabControl; }
    }

    /// <summary>The supplier shown (null for none).</summary>
    public virtual Supplier Supplier
    {
        get { return oSupplier; }
    }

    /// <summary>
    /// Load(oItem, lReadOnly): shows the supplier oItem on the pages, editable unless lReadOnly;
    /// no supplier empties them and leaves them read-only. False when oItem is no supplier.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oItem", "lReadOnly" })]
    public virtual bool Load(params __Usual[] a)
    {
        object oItem = a != null && a.Length > 0 ? __Usual.ToObject(a[0]) : null;
        oSupplier = oItem as Supplier;
        lReadOnly = oSupplier == null || (a.Length > 1 && !a[1].IsNil && (bool)a[1]);
        oName.Value = oSupplier == null ? "" : oSupplier.Name;
        oEmail.Value = oSupplier == null ? "" : oSupplier.Email;
        oOrgNo.Value = oSupplier == null ? "" : oSupplier.OrgNo;
        oNote.Value = oSupplier == null ? "" : oSupplier.Note;
        foreach (__Usual uElement in oDrawer.GUIElementsFlat)
            ((GUIElement)__Usual.ToObject(uElement)).SetReadOnly(lReadOnly);
        // A new supplier has no tender groups yet.
        oTenderGroupList.Items = oSupplier == null || oSupplier.IsNew ? new __Array() : oSupplier.TenderGroups;
        return oItem == null || oSupplier != null;
    }

    /// <summary>
    /// Writes the DETAIL page into the supplier; when that changed it, the owner is told
    /// (SupplierChanged: a new supplier is listed, a listed one's row is written again; it reads
    /// IsNew, so it is told before the save) and the supplier is saved. False when saving fails.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params __Usual[] a)
    {
        if (oSupplier == null || lReadOnly || lSaving)
            return true;
        oSupplier.Name = Functions.AsString(oName.Value);
        oSupplier.Email = Functions.AsString(oEmail.Value);
        oSupplier.OrgNo = Functions.AsString(oOrgNo.Value);
        oSupplier.Note = Functions.AsString(oNote.Value);
        if (!oSupplier.HasChanged)
            return true;
        bool lSaved;
        // Listing a new supplier selects its row, which loads it here again: that must not save twice.
        lSaving = true;
        try
        {
            object oOwner = __Usual.ToObject(this.Owner);
            if (oOwner != null && Functions.IsMethod(oOwner, "SUPPLIERCHANGED"))
                Functions.Send(this.Owner, new __Symbol("SUPPLIERCHANGED"), new __Usual(oSupplier));
            lSaved = oSupplier.Save();
        }
        finally
        {
            lSaving = false;
        }
        if (!lSaved)
            new ErrorBox(new __Usual[] { this, Language.GetLang("LANG_ERROR") }).Show();
        return lSaved;
    }
}
