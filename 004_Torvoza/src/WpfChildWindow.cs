/*
 * Hosts a WPF user control inside a WinForms form through an ElementHost and wraps that form in a
 * child window. Show restores the window's position and size from the registry, clamped to the
 * owner's canvas, and Close writes them back under a per-window key. An optional DelegateCommand
 * set through CloseCommand decides in QueryClose whether closing is allowed and runs in Close
 * before the geometry is saved. Resize, Show and Dispatch keep the hosted form sized to the canvas
 * and refresh the host.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Media;

using Torvoza.MVVM;
using Torvoza.Galtenix.Classes;



public class WpfChildWindow : ChildWinForm
{
    /// <summary>
    /// Stays null unless CloseCommand is set; while null, QueryClose allows closing and Close runs
    /// no command.
    /// </summary>
    DelegateCommand oCloseCommand;
    EventHandler oWindowCloseEventHandler;
    string cWindowKey;

    /// <summary>
    /// (oOwner, oUserControl[, cWindowKey]): the user control in a WpfWindowsForm; the window's
    /// place and size are kept in the registry under cWindowKey (default: the control's type name).
    /// </summary>
    [ClipperCallingConvention("oOwner", "oUserControl", "cWindowKey")]
    public WpfChildWindow(params __Usual[] args) : base(args != null && args.Length > 0 ? args[0] : __Usual._NIL)
    {
        System.Windows.Controls.UserControl oUserControl = args != null && args.Length > 1 ? __Usual.ToObject(args[1]) as System.Windows.Controls.UserControl : null;
        // The key is args[2] when given and not NIL, otherwise the control's type name, or this
        // window's own type name when no control was passed.
        cWindowKey = args != null && args.Length > 2 && !args[2].IsNil ? (string)args[2] : (oUserControl == null ? GetType().Name : oUserControl.GetType().Name);
        oWindowCloseEventHandler = CloseWindow;
        // WinForm is only assigned here when a control is passed.
        if (oUserControl != null)
        {
            WinForm = new WpfWindowsForm(oUserControl);
        }
    }

    public override void CloseWindow(object oSender, EventArgs oArgs)
    {
        // Sender and arguments are ignored; the window just ends.
        EndWindow();
    }

    public override EventHandler WindowCloseEventHandler
    {
        get
        {
            return this.oWindowCloseEventHandler;
        }
    }

    public override DelegateCommand CloseCommand
    {
        set
        {
            this.oCloseCommand = value;
        }
    }

    public override System.Windows.Controls.UserControl WpfUserControl
    {
        get
        {
            WpfWindowsForm oWinForm = (WpfWindowsForm)WinForm;
            return (System.Windows.Controls.UserControl)oWinForm.oHost.Child; // returns null if no child assigned!
        }
    }

    [ClipperCallingConvention("oResizeEvent")]
    public override __Usual Resize(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        ret = base.Resize(new __Usual[] { oEvent });
        // After the base resize the form is matched to the canvas size, but only when WinForm
        // exists and either dimension differs.
        if (!Functions.Empty(WinForm) && (WinForm.Size.Width != Functions.IVarGet(CanvasArea, "Width") || WinForm.Size.Height != Functions.IVarGet(CanvasArea, "Height")))
        {
            WinForm.Size = new System.Drawing.Size((int)Functions.IVarGet(CanvasArea, "Width"), (int)Functions.IVarGet(CanvasArea, "Height"));
        }
        return ret;
    }

    [ClipperCallingConvention("oEvent")]
    public unsafe override __Usual Close(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        if (oCloseCommand != null)
        {
            // The command runs before the geometry is saved and before the base close.
            oCloseCommand.Execute(new EventArgs());
        }
        // Save window position
        if (Functions.IsInstanceOf(Owner, "SHELLWINDOW") && !IsZoomed() && !IsIconic() && !Functions.IsInstanceOf(this, "IMAGEWINDOW") && (Functions.IVarGet(Size, "Width") > 0 && Functions.IVarGet(Size, "Height") > 0))
        {
            // Reached only for children of a shell window that are neither maximized nor
            // minimized, not image windows and have a positive size, so a maximized or minimized
            // state is never stored.
            FabRegistry oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
            oReg.WriteInt(cWindowKey, "OriginX", (int)Functions.IVarGet(Origin, "X"));
            oReg.WriteInt(cWindowKey, "OriginY", (int)Functions.IVarGet(Origin, "Y"));
            oReg.WriteInt(cWindowKey, "Width", (int)Functions.IVarGet(Size, "Width"));
            oReg.WriteInt(cWindowKey, "Height", (int)Functions.IVarGet(Size, "Height"));
        }
        ret = base.Close(oEvent);
        return ret;
    }

    [ClipperCallingConvention("oEvent")]
    public override __Usual QueryClose(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        bool lReturn = true;
        if (oCloseCommand != null)
        {
            // A command that cannot execute vetoes the close.
            lReturn = oCloseCommand.CanExecute(null);
        }
        ret = lReturn;
        return ret;
    }

    [ClipperCallingConvention("kShowState")]
    public unsafe override __Usual Show(params __Usual[] args)
    {
        __Usual kShowState = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            kShowState = args[0];
        }
        if (!Functions.IsInstanceOf(this, "IMAGEWINDOW") && Functions.IsInstanceOf(Owner, "SHELLWINDOW"))
        {
            FabRegistry oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)2147483649L);
            int iOriginX;
            int iOriginY;
            int iWidth;
            int iHeight;
            // A saved key supplies all four values, each defaulting to 0 when missing; otherwise
            // the current origin and size are used before clamping.
            if (oReg.KeyExist(cWindowKey))
            {
                iOriginX = oReg.GetInt(cWindowKey, "OriginX", 0);
                iOriginY = oReg.GetInt(cWindowKey, "OriginY", 0);
                iWidth = oReg.GetInt(cWindowKey, "Width", 0);
                iHeight = oReg.GetInt(cWindowKey, "Height", 0);
            }
            else
            {
                iOriginX = (int)Functions.IVarGet(Origin, "x");
                iOriginY = (int)Functions.IVarGet(Origin, "y");
                iWidth = (int)Functions.IVarGet(Size, "width");
                iHeight = (int)Functions.IVarGet(Size, "height");
            }
            int iOwnerWidth = (int)Functions.IVarGet(Functions.IVarGet(Owner, "CanvasArea"), "width");
            int iOwnerHeight = (int)Functions.IVarGet(Functions.IVarGet(Owner, "CanvasArea"), "height");
            // Origins are raised to at least 0 and sizes to at least 50 before fitting into the
            // owner's canvas.
            iOriginX = (int)Functions.Max(iOriginX, 0);
            iOriginY = (int)Functions.Max(iOriginY, 0);
            iWidth = (int)Functions.Max(iWidth, 50);
            iHeight = (int)Functions.Max(iHeight, 50);
            // A window overrunning the right edge is shifted left if it fits, otherwise pinned to
            // 0 and narrowed: with owner width 800, origin 700 and width 300 the origin becomes
            // 500; with width 900 it becomes origin 0, width 800. Checked arithmetic throws on
            // overflow.
            if (checked(iOriginX + iWidth) > iOwnerWidth)
            {
                if (iWidth <= iOwnerWidth)
                {
                    iOriginX = checked(iOriginX - (iOriginX + iWidth - iOwnerWidth));
                }
                else
                {
                    iOriginX = 0;
                    iWidth = iOwnerWidth;
                }
            }
            // The same fitting applies vertically against the owner's height.
            if (checked(iOriginY + iHeight) > iOwnerHeight)
            {
                if (iHeight <= iOwnerHeight)
                {
                    iOriginY = checked(iOriginY - (iOriginY + iHeight - iOwnerHeight));
                }
                else
                {
                    iOriginY = 0;
                    iHeight = iOwnerHeight;
                }
            }
            // After moving and resizing, the hosted form is matched to the new canvas and its host
            // refreshed before the base Show.
            this.Origin = new Vulcan.VO.Point(new __Usual[] { (__Usual)(iOriginX), (__Usual)(iOriginY) });
            this.Size = new Vulcan.VO.Dimension(new __Usual[] { (__Usual)(iWidth), (__Usual)(iHeight) });
            ((WpfWindowsForm)WinForm).Size = new System.Drawing.Size((int)Functions.IVarGet(CanvasArea, "Width"), (int)Functions.IVarGet(CanvasArea, "Height"));
            ((WpfWindowsForm)WinForm).oHost.Refresh();
        }
        ret = base.Show(new __Usual[] { kShowState });
        return ret;
    }

    [ClipperCallingConvention("oE")]
    public override __Usual Dispatch(params __Usual[] args)
    {
        __Usual oE = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            oE = args[0];
        }
        Vulcan.VO.Event oLocalEvent = (Vulcan.VO.Event)__Usual.ToObject(oE);
        // Events with message code 3 refresh the host before the base dispatch handles them.
        if (oLocalEvent.Message == 3u && !Functions.Empty(WinForm))
        {
            ((WpfWindowsForm)WinForm).oHost.Refresh();
        }
        ret = base.Dispatch(new __Usual[] { oLocalEvent });
        return ret;
    }
}



public class WpfWindowsForm : Form
{
    /// <summary>
    /// Public so WpfChildWindow can refresh the host and read its child control.
    /// </summary>
    public ElementHost oHost;
    /// <summary>
    /// The control fills the form through a single docked ElementHost.
    /// </summary>
    public WpfWindowsForm(System.Windows.Controls.UserControl oUserControl) : base()
    {
        this.oHost = new ElementHost();
        this.oHost.Dock = DockStyle.Fill;
        this.oHost.Child = (System.Windows.UIElement)oUserControl;
        this.Controls.Add(this.oHost);
    }

}
