using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The detail page of a TIDA item (component): the fields of the item, with choosers (room, supplier, manufacturer,
/// component type, standard component) whose buttons call the Choose… / ClearChoose… methods; the kinds make the
/// choice (TdbComponentChooseManager). ReloadStandardComponentData shows the standard component's data again.
/// (oOwner, oProject)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbItemDetailWindow : DBItemDetailWindow
{
    /// <summary>Whether the page is read-only (the kinds set it in SetReadOnly).</summary>
    protected bool lIsReadOnly;

    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public TdbItemDetailWindow(params __Usual[] a) : base(a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseRoom(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ClearChooseRoom(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseSupplier(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ClearChooseSupplier(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseManufacturer(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ClearChooseManufacturer(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseType(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseStandardComponent(params __Usual[] a)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void ClearChooseStandardComponent(params __Usual[] a)
    {
    }

    /// <summary>Shows the item again (its standard component's data may have changed).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ReloadStandardComponentData(params __Usual[] a)
    {
        if (oItem != null)
            Load(oItem, true);
    }
}
