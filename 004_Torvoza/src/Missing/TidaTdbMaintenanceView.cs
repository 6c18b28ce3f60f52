using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The maintenance routine list when TIDA runs as its own program (TdbManager.RunningAsTidaExe): owned by the
/// application instead of a project window, otherwise the project's maintenance view. (oOwner, oProject, lFill)
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TidaTdbMaintenanceView : up_sync.TdbMaintenanceView
{
    public TidaTdbMaintenanceView(object oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lFill = true) : base(oOwner, oProject, lFill)
    {
    }
}
