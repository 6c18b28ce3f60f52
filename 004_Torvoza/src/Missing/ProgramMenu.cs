using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The menu of the module windows (requirements, template requirements) (oProject,
/// nPermissionGroup): the windows' tool bars and drop-downs register their commands in it
/// (AppendItemAID / AddAIDAndRegister), so a chosen id finds its command; it shows no items of its own.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ProgramMenu : _Menu
{
    [ClipperCallingConvention(new string[] { "oProject", "nPermissionGroup" })]
    public ProgramMenu(params __Usual[] a) : base(a)
    {
    }

    public ProgramMenu(Project oProject, int nPermissionGroup) : this(new __Usual(oProject), nPermissionGroup)
    {
    }
}
