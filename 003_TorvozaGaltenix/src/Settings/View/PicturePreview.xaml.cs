/*
 * A window that shows one bitmap, sizes itself to that image and uses itself as DataContext so
 * bindings can reach Image.
 */
using Torvoza.Galtenix.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for PicturePreview.xaml
    /// </summary>
    public partial class PicturePreview : Window, IView
    {
        public PicturePreview(BitmapImage image)
        {
            InitializeComponent();
            Image = image;
            DataContext = this;

            // Width and Height come from the image in device-independent units, and the title
            // rounds them, e.g. 640.4 by 480 reads "640 x 480".
            Height = Image.Height;
            Width = Image.Width;
            Title = $"{Math.Round(Image.Width)} x {Math.Round(Image.Height)}";
        }

        public BitmapImage Image { get; private set; }

        object IView.DataContext { set => DataContext = value; }
    }
}
