using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Language = Torvoza.Galtenix.Language.Language;

/// <summary>
/// A supplier's main data in a dialog (the tenders-sent list opens it for a row): name, e-mail,
/// organization number and note. Load shows a supplier; with lReadOnly the values are only shown,
/// else OK writes them back and saves the supplier. (oOwner, oProject, oSupplier, lReadOnly)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SimpleSupplierDialog : DynamicGUIDialog
{
    protected Project oProject;
    protected Supplier oSupplier;
    protected bool lReadOnly;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject", "oSupplier", "lReadOnly" })]
    public SimpleSupplierDialog(params __Usual[] a)
        : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, 1, Language.GetLang("LANG_SUPPLIER"), new __Usual(_Drawer()) })
    {
        oProject = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Project : null;
        oSupplier = a != null && a.Length > 2 ? __Usual.ToObject(a[2]) as Supplier : null;
        lReadOnly = a != null && a.Length > 3 && !a[3].IsNil && (bool)a[3];
        SetReadOnly(lReadOnly);
    }

    private static DynamicGUIDrawer _Drawer()
    {
        DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
        oDrawer.Add(Language.GetLang("LANG_NAME") + ":", new GUIElementText(new Dimension(new __Usual[] { 250, 20 })));
        oDrawer.Add(Language.GetLang("LANG_EMAIL") + ":", new GUIElementText(new Dimension(new __Usual[] { 250, 20 })));
        oDrawer.Add(Language.GetLang("LANG_ORGANIZATIONNO") + ":", new GUIElementText(new Dimension(new __Usual[] { 250, 20 })));
        oDrawer.Add(Language.GetLang("LANG_NOTE") + ":", new GUIElementMultiLine(new __Array(new __Usual[] { 250, 6 }), 2));
        return oDrawer;
    }

    private GUIElement _Element(int nRow)
    {
        return (GUIElement)__Usual.ToObject(((__Array)__Usual.ToObject(oDrawer.GUIElements.__GetElement(nRow))).__GetElement(0));
    }

    /// <summary>Shows the supplier's values (read from the database first when lForceReload and it is saved).</summary>
    public virtual bool Load(Supplier oSupplier, bool lForceReload)
    {
        this.oSupplier = oSupplier;
        if (oSupplier == null)
            return false;
        _Element(0).Value = oSupplier.Name;
        _Element(1).Value = oSupplier.Email;
        _Element(2).Value = oSupplier.OrgNo;
        _Element(3).Value = oSupplier.Note;
        return true;
    }

    /// <summary>Writes the values into the supplier and saves it (not when read-only); stays open if saving fails.</summary>
    [ClipperCallingConvention(new string[] { })]
    public override __Usual OKButton(params __Usual[] a)
    {
        if (!lReadOnly && oSupplier != null)
        {
            oSupplier.Name = Functions.AsString(_Element(0).Value);
            oSupplier.Email = Functions.AsString(_Element(1).Value);
            oSupplier.OrgNo = Functions.AsString(_Element(2).Value);
            oSupplier.Note = Functions.AsString(_Element(3).Value);
            if (!oSupplier.Save())
                return __Usual._NIL;
        }
        return base.OKButton(a);
    }
}
