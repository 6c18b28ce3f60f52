using Vulcan;
using Vulcan.Internal;

using Torvoza.Galtenix.Classes;
using System.Windows.Controls;

public class SettingsWindow : WpfChildWindow
{
    protected ProjectWindow oWin;

    [ClipperCallingConvention("oEvent")]
    public override __Usual Close(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        __Usual ret;
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        // The owning project window refreshes its settings before the base close runs, so oWin
        // must be set by the time this window closes.
        oWin.RefreshSettings();
        ret = base.Close(new __Usual[] { oEvent });
        return ret;
    }
}
