// Stand-in for the FabPaintLib VO image library (outside library no registry serves): one image
// in memory over System.Drawing - load from a file or a GDI bitmap, copy, save as JPEG.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Vulcan;

public unsafe class FabPaintLib
{
    private Bitmap oBitmap;

    public FabPaintLib() { }

    /// <summary>Loads the image file; IsValid tells whether it could be read.</summary>
    public FabPaintLib(__Usual cFileName, object oOwner)
    {
        try
        {
            // read through a stream, so the file is opened as the runtime opens files (a VO path's backslashes too)
            using (System.IO.Stream oStream = System.IO.File.OpenRead((string)cFileName))
            using (Image oImage = Image.FromStream(oStream))
                oBitmap = new Bitmap(oImage);
        }
        catch (Exception e) when (e is OutOfMemoryException || e is System.IO.IOException || e is ArgumentException)
        {
            oBitmap = null;
        }
    }

    private FabPaintLib(Bitmap oBitmap) { this.oBitmap = oBitmap; }

    public bool IsValid { get { return oBitmap != null; } }
    public int Width { get { return oBitmap == null ? 0 : oBitmap.Width; } }
    public int Height { get { return oBitmap == null ? 0 : oBitmap.Height; } }
    public Bitmap Bitmap { get { return oBitmap; } }

    /// <summary>Takes its own copy of the GDI bitmap; the caller still owns hBitmap.</summary>
    public bool CreateFromHBitmap(void* hBitmap)
    {
        try
        {
            using (Image oImage = Image.FromHbitmap(new IntPtr(hBitmap)))
                oBitmap = new Bitmap(oImage);
            return true;
        }
        catch (Exception e) when (e is ArgumentException || e is System.Runtime.InteropServices.ExternalException || e is NotImplementedException)
        {
            return false;
        }
    }

    /// <summary>An independent copy (nFlags unused).</summary>
    public FabPaintLib Copy(int nFlags)
    {
        return new FabPaintLib(oBitmap == null ? null : new Bitmap(oBitmap));
    }

    public bool SaveAsJPEG(string cFileName)
    {
        if (oBitmap == null) return false;
        oBitmap.Save(cFileName, ImageFormat.Jpeg);
        return true;
    }

    public void Destroy()
    {
        if (oBitmap != null) oBitmap.Dispose();
        oBitmap = null;
    }
}

namespace _Fab_PaintLib3
{
    public sealed class Functions
    {
        private Functions() { }
        /// <summary>Init routine of the image library; it keeps no global state.</summary>
        public static void __n9f7b49565799606c48825301() { }
    }
}

namespace _Fab_PaintLib3_Control
{
    public sealed class Functions
    {
        private Functions() { }
        /// <summary>Init routine of the image control library; it keeps no global state.</summary>
        public static void __n9f7b49565799606c48825301() { }
    }
}
