using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>A window that shows progress lines (the update check writes to it).</summary>
public interface IProgressWin
{
    void AddProgLine(string cLine);
}

/// <summary>
/// A progress dialog that keeps the user out of its owner while a long job runs on the UI
/// thread (room updates, download of a new version): a bar over Range, the current step's text
/// (ReportProgress) and a log of lines (AddProgLine). Each report lets waiting window events run,
/// so the dialog repaints. DoClose closes it and gives the owner back.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ModalProgressDialog : DialogWindow, IProgressWin
{
    protected System.Windows.Forms.ProgressBar oBar;
    protected System.Windows.Forms.Label oText;
    protected System.Windows.Forms.TextBox oLines;
    protected Range oRange = new Range(new __Usual[] { 0, 100 });

    [ClipperCallingConvention(new string[] { "oOwner", "cCaption" })]
    public ModalProgressDialog(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL, __Usual._NIL, false })
    {
        if (a != null && a.Length > 1 && !a[1].IsNil)
            this.Caption = Functions.AsString(a[1]);
        this.Form.ClientSize = new System.Drawing.Size(400, 160);
        this.Form.ControlBox = false;
        oText = new System.Windows.Forms.Label { Left = 10, Top = 8, Width = 380, Height = 18, AutoEllipsis = true };
        oBar = new System.Windows.Forms.ProgressBar { Left = 10, Top = 30, Width = 380, Height = 20, Minimum = 0, Maximum = 100 };
        oLines = new System.Windows.Forms.TextBox { Left = 10, Top = 58, Width = 380, Height = 92, Multiline = true, ReadOnly = true, ScrollBars = System.Windows.Forms.ScrollBars.Vertical };
        this.Form.Controls.Add(oText);
        this.Form.Controls.Add(oBar);
        this.Form.Controls.Add(oLines);
        this.Form.FormClosed += (s, e) => _EnableOwner(true);
    }

    public virtual Range Range
    {
        get { return oRange; }
        set
        {
            oRange = value ?? new Range(new __Usual[] { 0, 100 });
            oBar.Minimum = (int)oRange.Min;
            oBar.Maximum = Math.Max((int)oRange.Max, oBar.Minimum);
        }
    }

    protected virtual void _EnableOwner(bool lEnable)
    {
        Window oOwner = __Usual.ToObject(this.Owner) as Window;
        if (oOwner != null && oOwner.Form != null && !oOwner.Form.IsDisposed)
            oOwner.Form.Enabled = lEnable;
    }

    public override __Usual Show(params __Usual[] a)
    {
        __Usual uRet = base.Show(a);
        _EnableOwner(false);
        _Pump();
        return uRet;
    }

    protected virtual void _Pump()
    {
        VulcanVOGUIClasses.Functions.ApplicationExec(1);
    }

    /// <summary>Moves the bar to nPosition (kept inside Range) and shows cText.</summary>
    public virtual void ReportProgress(int nPosition, string cText)
    {
        oBar.Value = Math.Min(Math.Max(nPosition, oBar.Minimum), oBar.Maximum);
        oText.Text = cText ?? "";
        _Pump();
    }

    /// <summary>Adds a line to the log.</summary>
    public virtual void AddProgLine(string cLine)
    {
        oLines.AppendText((oLines.TextLength > 0 ? Environment.NewLine : "") + (cLine ?? ""));
        _Pump();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DoClose(params __Usual[] a)
    {
        _EnableOwner(true);
        this.EndDialog(0);
    }
}
