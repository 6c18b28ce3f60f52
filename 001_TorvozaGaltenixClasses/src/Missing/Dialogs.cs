using System;
using SWF = System.Windows.Forms;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// A small window with a progress bar and a line of text, shown while a long task runs. Range
/// and Position set the bar directly; AdvanceAndProgress moves it on by UnitSize and shows the
/// step's text. It stays open, without blocking, until EndDialog or DoClose.
/// </summary>
public partial class ProgressBarDialog : DialogWindow, Torvoza.Galtenix.Classes.IProgress
{
    protected SWF.ProgressBar oProgressBar;
    protected SWF.Label oText;
    protected Range oRange;
    protected float nUnitSize = 1.0f;
    protected float nDone;

    [ClipperCallingConvention(new string[] { "oOwner", "nWidth", "nHeight" })]
    public ProgressBarDialog(params __Usual[] args) : base(args ?? new __Usual[0])
    {
        int nWidth = (args != null && args.Length > 1 && !args[1].IsNil) ? (int)args[1] : 350;
        int nHeight = (args != null && args.Length > 2 && !args[2].IsNil) ? (int)args[2] : 100;
        oForm.ClientSize = new System.Drawing.Size(nWidth, nHeight);
        oForm.StartPosition = SWF.FormStartPosition.CenterParent;
        oText = new SWF.Label { Dock = SWF.DockStyle.Fill, AutoSize = false };
        oProgressBar = new SWF.ProgressBar { Dock = SWF.DockStyle.Bottom, Minimum = 0, Maximum = 100 };
        oForm.Controls.Add(oText);
        oForm.Controls.Add(oProgressBar);
        this.Range = new Range(0, 100);
    }

    /// <summary>Shown without waiting, so the caller's work goes on while the dialog is open.</summary>
    public override __Usual Show(params __Usual[] a)
    {
        oForm.Show();
        oForm.Refresh();
        return __Usual._NIL;
    }

    public virtual Range Range
    {
        get
        {
            return oRange;
        }
        set
        {
            oRange = value;
            oProgressBar.Minimum = (int)value.Min;
            oProgressBar.Maximum = Math.Max((int)value.Min, (int)value.Max);
            nDone = oProgressBar.Minimum;
            oProgressBar.Value = oProgressBar.Minimum;
        }
    }

    public virtual uint Position
    {
        get
        {
            return (uint)oProgressBar.Value;
        }
        set
        {
            nDone = Math.Min(Math.Max((int)value, oProgressBar.Minimum), oProgressBar.Maximum);
            oProgressBar.Value = (int)nDone;
            oForm.Refresh();
        }
    }

    /// <summary>How far AdvanceAndProgress moves the bar.</summary>
    public virtual float UnitSize
    {
        get
        {
            return nUnitSize;
        }
        set
        {
            nUnitSize = value;
        }
    }

    /// <summary>Moves the bar on by UnitSize and shows cText as the current step.</summary>
    public virtual void AdvanceAndProgress(string cText)
    {
        nDone = Math.Min(nDone + nUnitSize, oProgressBar.Maximum);
        oProgressBar.Value = (int)nDone;
        this.AddProgLine(cText);
    }

    public virtual void Initialize(int nFrom, int nTo, int nUnitSize = 1)
    {
        this.Range = new Range(nFrom, nTo);
        this.UnitSize = nUnitSize;
    }

    public virtual void IncrementProgressBy(int nDifference)
    {
        this.Position = (uint)Math.Max(0f, nDone + nDifference);
    }

    /// <summary>Shows cText as the current step without moving the bar.</summary>
    public virtual void AddProgLine(string cText)
    {
        oText.Text = cText ?? "";
        oForm.Refresh();
        SWF.Application.DoEvents();
    }

    public virtual void DoClose()
    {
        this.EndDialog(0);
    }

    /// <summary>Shows cText as the current step (a step within the current unit).</summary>
    public virtual void AppendProgress(string cText)
    {
        this.AddProgLine(cText);
    }
}

/// <summary>The progress dialog of a file upload or download: its text is the transfer under way.</summary>
public class FileRecordProgressDialog : ProgressBarDialog
{
    [ClipperCallingConvention(new string[] { "oOwner", "nWidth", "nHeight" })]
    public FileRecordProgressDialog(params __Usual[] args) : base(args)
    {
    }

    public override void AppendProgress(string cText)
    {
        this.AddProgLine(cText);
    }
}

/// <summary>
/// A dialog asking for a few values: one label and one edit per entry of aLabels, with the types
/// of aTypes ("P" a password, any other a plain text) and the start values of aValues. OK ends it
/// with Result 1 and the entered texts in Values; Cancel ends it with 0.
/// </summary>
public class _DialogWindow : DialogWindow
{
    protected __Array aLabels;
    protected __Array aTypes;
    protected __Array aValues;
    protected SWF.TextBox[] aEdits = new SWF.TextBox[0];

    [ClipperCallingConvention(new string[] { "oOwner", "nMode", "cCaption", "aLabels", "aTypes", "aValues", "uOption", "aLabelWidths", "aEditWidths" })]
    public _DialogWindow(params __Usual[] args) : base(args == null || args.Length == 0 ? new __Usual[0] : new __Usual[] { args[0] })
    {
        args = args ?? new __Usual[0];
        oForm.Text = args.Length > 2 && !args[2].IsNil ? (string)args[2] : "";
        aLabels = args.Length > 3 && !args[3].IsNil ? (__Array)args[3] : new __Array();
        aTypes = args.Length > 4 && !args[4].IsNil ? (__Array)args[4] : new __Array();
        aValues = args.Length > 5 && !args[5].IsNil ? (__Array)args[5] : new __Array();
        __Array aLabelWidths = args.Length > 7 && !args[7].IsNil ? (__Array)args[7] : null;
        __Array aEditWidths = args.Length > 8 && !args[8].IsNil ? (__Array)args[8] : null;
        int nCount = (int)VulcanRTFuncs.Functions.ALen(aLabels);
        aEdits = new SWF.TextBox[nCount];
        int nY = 10;
        int nMaxRight = 200;
        for (int i = 0; i < nCount; i++)
        {
            int nLabelWidth = aLabelWidths != null && i < (int)VulcanRTFuncs.Functions.ALen(aLabelWidths) ? (int)aLabelWidths.__GetElement(i) : 120;
            int nEditWidth = aEditWidths != null && i < (int)VulcanRTFuncs.Functions.ALen(aEditWidths) ? (int)aEditWidths.__GetElement(i) : 160;
            SWF.Label oLabel = new SWF.Label { Text = VulcanRTFuncs.Functions.AsString(aLabels.__GetElement(i)), Left = 10, Top = nY + 3, Width = nLabelWidth };
            SWF.TextBox oEdit = new SWF.TextBox { Left = 15 + nLabelWidth, Top = nY, Width = nEditWidth };
            if (i < (int)VulcanRTFuncs.Functions.ALen(aTypes) && VulcanRTFuncs.Functions.AsString(aTypes.__GetElement(i)) == "P")
            {
                oEdit.UseSystemPasswordChar = true;
            }
            if (i < (int)VulcanRTFuncs.Functions.ALen(aValues) && !aValues.__GetElement(i).IsNil)
            {
                oEdit.Text = VulcanRTFuncs.Functions.AsString(aValues.__GetElement(i));
            }
            oForm.Controls.Add(oLabel);
            oForm.Controls.Add(oEdit);
            aEdits[i] = oEdit;
            nMaxRight = Math.Max(nMaxRight, oEdit.Right + 10);
            nY += 28;
        }
        SWF.Button oOK = new SWF.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"), Left = nMaxRight - 170, Top = nY + 5, Width = 75 };
        SWF.Button oCancel = new SWF.Button { Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL"), Left = nMaxRight - 85, Top = nY + 5, Width = 75 };
        oOK.Click += (s, e) => this.OKButton();
        oCancel.Click += (s, e) => this.EndDialog(0);
        oForm.Controls.Add(oOK);
        oForm.Controls.Add(oCancel);
        oForm.AcceptButton = oOK;
        oForm.CancelButton = oCancel;
        oForm.ClientSize = new System.Drawing.Size(nMaxRight, nY + 40);
    }

    /// <summary>The entered texts, one per edit; setting it fills the edits.</summary>
    public virtual __Array Values
    {
        get
        {
            __Array aResult = new __Array();
            foreach (SWF.TextBox oEdit in aEdits)
            {
                VulcanRTFuncs.Functions.AAdd(aResult, oEdit.Text);
            }
            return aResult;
        }
        set
        {
            aValues = value;
            for (int i = 0; i < aEdits.Length && i < (int)VulcanRTFuncs.Functions.ALen(value); i++)
            {
                aEdits[i].Text = VulcanRTFuncs.Functions.AsString(value.__GetElement(i));
            }
        }
    }

    /// <summary>Fills the dialog from an article occurrence; a dialog for occurrences says how.</summary>
    public virtual void FillData(Torvoza.Galtenix.Classes.ArticleOccurrence oAO)
    {
    }

    /// <summary>OK ends the dialog with Result 1.</summary>
    public virtual void OKButton()
    {
        this.EndDialog(1);
    }

    /// <summary>The edits as elements with a Value (IVarPut(aElems[n], "Value", x) shows x as its text, a logical as .T./.F.).</summary>
    protected __Array aElems
    {
        get
        {
            __Array aResult = new __Array();
            foreach (SWF.TextBox oEdit in aEdits)
                VulcanRTFuncs.Functions.AAdd(aResult, new __Usual(new _DialogWindowElement(oEdit)));
            return aResult;
        }
    }
}

/// <summary>One edit of a _DialogWindow as an element with a Value (its text).</summary>
public class _DialogWindowElement
{
    protected SWF.TextBox oEdit;

    public _DialogWindowElement(SWF.TextBox oEdit)
    {
        this.oEdit = oEdit;
    }

    public virtual __Usual Value
    {
        get { return oEdit.Text; }
        set { oEdit.Text = VulcanRTFuncs.Functions.AsString(value); }
    }
}

/// <summary>
/// The bitmap of the shell window's menu, the client's resource "ShellMenuBitmap". The resource
/// itself is not in the repository, so the Bitmap gets the resource name and loads what it finds.
/// </summary>
public class ShellMenuBitmap : Bitmap
{
    public ShellMenuBitmap() : base(new __Usual[] { "ShellMenuBitmap" })
    {
    }
}
