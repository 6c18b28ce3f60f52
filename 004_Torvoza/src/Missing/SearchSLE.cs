using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The search field of the select dialogs (ExistingEquipmentSelectDialog): the same field as the
/// list windows' quick search (Enter sends SEARCH(cText) to the owner, Escape empties it).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchSLE : SearchSingleLineEdit
{
    [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension" })]
    public SearchSLE(params __Usual[] a) : base(a)
    {
    }
}
