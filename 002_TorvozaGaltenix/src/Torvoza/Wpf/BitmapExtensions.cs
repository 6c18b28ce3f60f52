using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Torvoza.Wpf
{
    /// <summary>
    /// GDI+ images and icons as WPF image sources.
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>The image encoded as PNG and decoded by WPF (frozen, usable from any thread).</summary>
        public static ImageSource ToImageSource(this Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        public static ImageSource ToImageSource(this Icon icon)
        {
            using (Bitmap bitmap = icon.ToBitmap())
            {
                return bitmap.ToImageSource();
            }
        }

        public static ImageSource BitmapToImageSource(this Bitmap bitmap)
        {
            return bitmap.ToImageSource();
        }
    }
}
