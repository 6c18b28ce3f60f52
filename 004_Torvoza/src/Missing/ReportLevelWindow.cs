using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// Right pane of the report window (ReportViewWindow) for a level of the report tree that is no
/// report itself: its name as heading and its description below, read-only. (oOwner)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ReportLevelWindow : ChildAppWindow
{
    protected FixedText oHeading;
    protected MultiLineEdit oMultiLine;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public ReportLevelWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        Font oFont = new Font(__Usual._NIL, 12, "Microsoft Sans Serif");
        oFont.Bold = true;
        oHeading = new FixedText(new __Usual[] { this, -1, new Point(new __Usual[] { 10, 10 }), new Dimension(new __Usual[] { 500, 24 }), "" });
        oHeading.Font(oFont, false);
        oHeading.Show();
        oMultiLine = new MultiLineEdit(new __Usual[] { this, -1, new Point(new __Usual[] { 10, 40 }), new Dimension(new __Usual[] { 500, 200 }) });
        oMultiLine.ReadOnly = true;
        oMultiLine.Show();
    }

    public virtual string Heading
    {
        set { oHeading.TextValue = value; }
    }

    public virtual string Description
    {
        set { oMultiLine.CurrentText = value; }
    }
}
