using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// The quick search field of the list windows: Enter sends SEARCH(cText) to the owner window
/// (when it has a Search method), Escape empties the field.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchSingleLineEdit : SingleLineEdit
{
    [ClipperCallingConvention(new string[] { "oOwner", "xID", "oPoint", "oDimension", "kStyle" })]
    public SearchSingleLineEdit(params __Usual[] a) : base(a)
    {
        this.Surface.KeyDown += (s, e) =>
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                object oOwner = __Usual.ToObject(this.Owner);
                if (oOwner != null && Functions.IsMethod(oOwner, "SEARCH"))
                    Functions.Send(this.Owner, new __Symbol("SEARCH"), this.TextValue);
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                e.Handled = true;
                this.TextValue = "";
            }
        };
    }
}
