using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// The base of the client's field trees (FieldTreeWindow and its kinds, as the rule edit window's
/// pickers RFPFieldTreeWindowBoolAndNumAndRadio / ArticleFieldTreeWindowBoolAndNumAndRadio): a pane
/// placed in its owner's canvas at oPoint with the size oDimension (VO coordinates, from the bottom
/// left), whose chosen value the owner reads with GetSelectedValue. (oOwner, oPoint, oDimension)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TreeWindow : SplitWindow
{
    [ClipperCallingConvention(new string[] { "oOwner", "oPoint", "oDimension" })]
    public TreeWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        a = a ?? new __Usual[0];
        Window oOwner = a.Length > 0 ? __Usual.ToObject(a[0]) as Window : null;
        Point oPoint = a.Length > 1 ? __Usual.ToObject(a[1]) as Point : null;
        Dimension oDim = a.Length > 2 ? __Usual.ToObject(a[2]) as Dimension : null;
        if (oDim != null)
            this.Form.Size = new System.Drawing.Size((int)oDim.Width, (int)oDim.Height);
        if (oOwner != null && oPoint != null)
        {
            // Sits in the owner's canvas as one of its controls, not as a window the owner owns (WinForms takes an
            // owned form out of its parent when the owner lets it go, as the owner closes).
            this.Form.Owner = null;
            this.Form.TopLevel = false;
            this.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Form.Location = new System.Drawing.Point((int)oPoint.X, oOwner.Form.ClientSize.Height - (int)oPoint.Y - this.Form.Height);
            oOwner.Form.Controls.Add(this.Form);
            this.Form.Show();
        }
    }

    /// <summary>The value of the chosen item; NIL when none.</summary>
    public virtual __Usual GetSelectedValue()
    {
        return __Usual._NIL;
    }
}
