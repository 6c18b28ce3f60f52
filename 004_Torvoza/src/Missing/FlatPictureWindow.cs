using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;

/// <summary>The pictures of the item a flat flag window shows, as a panel stacked under its flags. (oOwner, oProject)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class FlatPictureWindow : PictureWindow
{
    public FlatPictureWindow(FlatFlagWindow oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
    {
    }
}
