using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The search field of the select dialogs (ExistingEquipmentSelectDialog): the same field as the
/// list windows' quick search (Enter sends SEARCH(cText) to the owner, Escape empties it). Enter in
/// it is also the dialog's OK (IDOK, as the dialog manager sends it), which the dialog's Ok takes
/// for the Enter of the search.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchSLE : SearchSingleLineEdit
{
    [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension" })]
    public SearchSLE(params __Usual[] a) : base(a)
    {
        this.Surface.KeyDown += (s, e) =>
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "OK"))
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("OK"));
        };
    }
}
