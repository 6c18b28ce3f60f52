using System.Drawing;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The client's icon resources (IDT_…) as GDI+ bitmaps of a given square size, for WPF views
    /// that show the same icons as the VO windows.
    /// </summary>
    public static class VOIcons
    {
        public static Bitmap GetIcon(string resourceName, int size)
        {
            Vulcan.VO.Bitmap resource = new Vulcan.VO.Bitmap(resourceName, 0, size, size);
            return new Bitmap(resource.Value, size, size);
        }
    }
}
