using System;
using System.Runtime.InteropServices;
using Torvoza.MVVM;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>
/// An MDI child window of the shell whose content is a WinForms form (WinForm): the form is
/// embedded without border and filling the window. When the embedded form closes itself, the
/// window closes (WindowCloseEventHandler → CloseWindow). The WPF kind (WpfChildWindow) hosts a
/// WPF user control in that form.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ChildWinForm : ChildAppWindow
{
    protected System.Windows.Forms.Form oWinForm;

    [ClipperCallingConvention(new string[] { "oOwner" })]
    public ChildWinForm(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
    }

    /// <summary>The embedded form; setting it puts it into the window.</summary>
    public virtual System.Windows.Forms.Form WinForm
    {
        get { return oWinForm; }
        set
        {
            if (oWinForm != null)
            {
                oWinForm.FormClosed -= _WinFormClosed;
                this.Form.Controls.Remove(oWinForm);
            }
            oWinForm = value;
            if (oWinForm != null)
            {
                oWinForm.TopLevel = false;
                oWinForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                oWinForm.Dock = System.Windows.Forms.DockStyle.Fill;
                oWinForm.FormClosed += _WinFormClosed;
                this.Form.Controls.Add(oWinForm);
                oWinForm.Show();
            }
        }
    }

    private void _WinFormClosed(object oSender, System.Windows.Forms.FormClosedEventArgs oArgs)
    {
        EventHandler oHandler = WindowCloseEventHandler;
        if (oHandler != null)
            oHandler(oSender, oArgs);
    }

    /// <summary>Called when the embedded form closed; the kinds close the window.</summary>
    public virtual void CloseWindow(object oSender, EventArgs oArgs)
    {
    }

    /// <summary>The handler run when the embedded form closes (none here).</summary>
    public virtual EventHandler WindowCloseEventHandler
    {
        get { return null; }
    }

    /// <summary>The command a view model gives to close the window (the WPF kind runs it on Close).</summary>
    public virtual DelegateCommand CloseCommand
    {
        set { }
    }

    /// <summary>The WPF user control shown (only the WPF kind has one).</summary>
    public virtual System.Windows.Controls.UserControl WpfUserControl
    {
        get { return null; }
    }
}
