/*
 * Dialog with one fixed text control, docked to fill the window, whose text is set through
 * SetInfoText.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

public class FunctionProgramInfoWindow : DialogWindow
{
    protected FixedText oInfoText;

    /// <summary>
    /// Only the first argument, the owner, reaches the base dialog, with NIL and false as its other
    /// two arguments.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oOwner", "oProject" })]
    public FunctionProgramInfoWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, __Usual._NIL, false })
    {
        oInfoText = new FixedText(new __Usual[] { this, 100, new Point(new __Usual[] { 10, 10 }), new Dimension(new __Usual[] { 400, 60 }), "" });
        oInfoText.Surface.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Wraps both typed arguments as usuals and forwards them to the params constructor.
    /// </summary>
    public FunctionProgramInfoWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : this(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    public virtual void SetInfoText(string cText)
    {
        oInfoText.TextValue = cText;
    }



}
