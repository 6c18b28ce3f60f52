using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

/// <summary>
/// A dialog that runs a long job (the file and Excel imports): AddButtons draws Start and Close at
/// the bottom; Start runs the kind's DoActions with lInProgress set (the button then reads Stop,
/// and pressing it clears lInProgress so the kind's loop stops at the next item); ShowProgress /
/// HideProgress show a progress bar dialog over it while the job runs. (oOwner)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class DialogWithProgressWindow : DialogWindow
{
    protected PushButton oStartStopButton;
    protected PushButton oCloseButton;
    protected bool lInProgress;
    protected ProgressBarDialog oProgressDialog;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public DialogWithProgressWindow(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        this.Form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
        this.Form.ClientSize = new System.Drawing.Size(600, 450);
    }

    /// <summary>Start (enabled with lStartEnabled) and Close, at the bottom right of the canvas.</summary>
    public virtual void AddButtons(bool lStartEnabled)
    {
        int nWidth = (int)this.CanvasArea.Width;
        oStartStopButton = new PushButton(new __Usual[] { this, 9001, new Point(nWidth - 180, 8), new Dimension(80, 24), Lang.GetLang("LANG_START") });
        oStartStopButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("STARTSTOP"), Lang.GetLang("LANG_START") });
        oCloseButton = new PushButton(new __Usual[] { this, 9002, new Point(nWidth - 90, 8), new Dimension(80, 24), Lang.GetLang("LANG_CLOSE") });
        oCloseButton.HyperLabel = new HyperLabel(new __Usual[] { new __Symbol("CLOSEBUTTON"), Lang.GetLang("LANG_CLOSE") });
        if (!lStartEnabled)
            oStartStopButton.Disable();
    }

    /// <summary>Start: runs the kind's DoActions; pressed while it runs (Stop), it ends the run after the current item.</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void StartStop(params __Usual[] a)
    {
        if (lInProgress)
        {
            lInProgress = false;
            return;
        }
        lInProgress = true;
        oStartStopButton.TextValue = Lang.GetLang("LANG_STOP");
        oCloseButton.Disable();
        try
        {
            if (Functions.IsMethod(this, "DOACTIONS"))
                Functions.Send(new __Usual(this), new __Symbol("DOACTIONS"));
        }
        finally
        {
            lInProgress = false;
            HideProgress();
            if (this.Form != null && !this.Form.IsDisposed)
            {
                oStartStopButton.TextValue = Lang.GetLang("LANG_START");
                oCloseButton.Enable();
                this.Pointer = new Pointer(6);
            }
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void CloseButton(params __Usual[] a)
    {
        if (!lInProgress)
            this.EndDialog(0);
    }

    /// <summary>A progress bar dialog over this one for nCount steps (lShow: shown at once).</summary>
    public virtual ProgressBarDialog ShowProgress(bool lShow, int nCount)
    {
        HideProgress();
        oProgressDialog = new ProgressBarDialog(new __Usual[] { this, 400, 90 });
        oProgressDialog.Caption = this.Caption;
        oProgressDialog.Initialize(0, System.Math.Max(1, nCount));
        if (lShow)
            oProgressDialog.Show();
        return oProgressDialog;
    }

    public virtual void HideProgress()
    {
        if (oProgressDialog != null)
        {
            if (oProgressDialog.Form != null && !oProgressDialog.Form.IsDisposed)
                oProgressDialog.Form.Close();
            oProgressDialog = null;
        }
    }

    /// <summary>The files under cPath (the file importers list them; see FileImportDialog).</summary>
    public virtual void _GetFiles(string cPath, bool lFollowSubDirs, string cFileExtentions, __Array aFilesRes)
    {
    }

    /// <summary>The folder chooser's method (the file importers choose their folder; see FileImportDialog).</summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void ChooseFolder(params __Usual[] a)
    {
    }
}
