/*
 * Child window for the settings view that asks its owning project window to refresh settings
 * whenever it closes; everything else is left to WpfChildWindow.
 */
using Vulcan;
using Vulcan.Internal;

using Torvoza.Galtenix.Classes;
using System.Windows.Controls;

public class SettingsWindow : WpfChildWindow
{
    protected ProjectWindow oWin;

    /// <summary>(oOwner, oUserControl[, cWindowKey]): the settings view in a child window of the project window.</summary>
    [ClipperCallingConvention("oOwner", "oUserControl", "cWindowKey")]
    public SettingsWindow(params __Usual[] args) : base(args)
    {
        // Null when the first argument is missing or not a ProjectWindow.
        oWin = args != null && args.Length > 0 ? __Usual.ToObject(args[0]) as ProjectWindow : null;
    }

    [ClipperCallingConvention("oEvent")]
    public override __Usual Close(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        oWin.RefreshSettings();
        ret = base.Close(new __Usual[] { oEvent });
        return ret;
    }
}
