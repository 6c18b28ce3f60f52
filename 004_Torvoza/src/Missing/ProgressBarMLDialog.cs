using Vulcan;
using Vulcan.Internal;
using SWF = System.Windows.Forms;

/// <summary>
/// The progress dialog with a list of lines (the rule run over all room levels): each
/// AppendProgress adds its line under the ones before, AdvanceProgress moves the bar one step (the
/// caller's Range counts the steps); EnableCancelButton shows a Cancel button, IsCanceled tells that it was
/// pressed. (oOwner, nWidth, nHeight, l1, l2): the two logicals of its one caller (false, true) are
/// not read here — what they chose is not in the caller.
/// </summary>
public class ProgressBarMLDialog : ProgressBarDialog
{
    protected SWF.ListBox oLines;
    protected SWF.Button oCancelButton;
    protected bool lCanceled;

    [ClipperCallingConvention(new string[] { "oOwner", "nWidth", "nHeight", "l1", "l2" })]
    public ProgressBarMLDialog(params __Usual[] args) : base(args)
    {
        oLines = new SWF.ListBox { Dock = SWF.DockStyle.Fill, IntegralHeight = false };
        oForm.Controls.Add(oLines);
        oLines.BringToFront();
    }

    public virtual bool IsCanceled
    {
        get { return lCanceled; }
    }

    public virtual void EnableCancelButton()
    {
        if (oCancelButton != null)
            return;
        oCancelButton = new SWF.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL"), Dock = SWF.DockStyle.Bottom };
        oCancelButton.Click += (s, e) => lCanceled = true;
        oForm.Controls.Add(oCancelButton);
    }

    /// <summary>Adds cText as a line under the ones before.</summary>
    public override void AppendProgress(string cText)
    {
        oLines.Items.Add(cText ?? "");
        oLines.TopIndex = oLines.Items.Count - 1;
        SWF.Application.DoEvents();
    }

    /// <summary>Moves the bar one step.</summary>
    public virtual void AdvanceProgress()
    {
        IncrementProgressBy(1);
    }
}
