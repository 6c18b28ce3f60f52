/*
 * Holds one image as bytes and lets an ImageEditView replace, download, delete or preview it. Edit
 * checks the picked file's size, resizes it through ImageResizer to maxHeight, converts the result
 * to bytes and marks the model dirty. The display properties (weight, border colour, Image,
 * HasImage) are all re-notified from the IsDirty setter, so every change to ImageData is followed
 * by an IsDirty assignment. Label and HelpText are looked up through Language with the label key
 * and the label plus "_HELP_TEXT".
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Settings.View;
using Torvoza.MVVM;
using Torvoza.Wpf;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.IO;
using Drawing = System.Drawing;
using System.Security.Policy;
using System.Windows;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class ImageEditViewModel : ViewModelBase<ImageEditView>
    {
        private readonly string label;
        private bool isDirty;
        private double maxHeight;
        /// <summary>
        /// 50 * 1024 * 1024 = 52,428,800 bytes; only files strictly larger are rejected, so one of
        /// exactly this size is accepted.
        /// </summary>
        private const int FilesizeThreshold = 50 * 1024 * 1024; // 50 MB

        public ImageEditViewModel(ImageEditView view, byte[] image, string label, double maxHeight = 100000)
            : base(view)
        {
            this.ImageData = image;
            this.label = label;

            this.maxHeight = maxHeight;

            view.Edit += this.View_Edit;
            view.Download += this.View_Download;
            view.Delete += this.View_Delete;
            view.DisplayFullPicture += this.View_DisplayFullPicture;
            // Goes through the setter rather than the field, so bindings are told to read the
            // initial image and style.
            this.IsDirty = false;
        }

        /// <summary>
        /// Decodes ImageData into a new BitmapImage on every read, so each notification gives the
        /// view a fresh bitmap; returns null when there is no data.
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                if (this.ImageData != null)
                {
                    var bi = new BitmapImage();
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(ImageData);
                    bi.EndInit();
                    return bi;
                }

                return null;
            }
        }

        public string HelpText
        {
            get
            {
                return Language.Language.GetLang(label + "_HELP_TEXT");
            }
        }

        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;
                // Nothing else notifies these four properties, which is why the Delete and Edit
                // handlers set IsDirty right after changing ImageData.
                this.Notify(() => this.FontWeight);
                this.Notify(() => this.BorderColor);
                this.Notify(() => this.Image);
                this.Notify(() => this.HasImage);
            }
        }

        public byte[] ImageData { get; private set; }

        public string FontWeight
        {
            get
            {
                if (IsDirty)
                {
                    return "bold";
                }

                return "normal";
            }
        }

        public string BorderColor
        {
            get
            {
                if (IsDirty)
                {
                    return "Red";
                }

                return "Gray";
            }
        }

        public string Label
        {
            get
            {
                return Language.Language.GetLang(this.label);
            }
        }

        public bool HasImage
        {
            get
            {
                return this.ImageData != null;
            }
        }

        private void View_DisplayFullPicture()
        {
            var preview = new PicturePreview(this.Image);
            WpfUtil.ShowDialog(preview, this, true);
        }

        private void View_Delete()
        {
            // Clearing the bytes and marking dirty means a later save writes null for this image.
            this.ImageData = null;
            this.IsDirty = true;
        }

        private void View_Download(string filename)
        {
            var image = Drawing.Image.FromStream(new MemoryStream(this.ImageData));
            image.Save(filename);
        }

        private void View_Edit(string filename)
        {
            // cancel if user selected a file larger than the acceptable treshold
            var fi = new FileInfo(filename);
            if(fi.Length > FilesizeThreshold)
            {
                Error(Language.Language.GetLang("LANG_FILE_TOO_BIG"));
                return;
            }

            ImageConverter ic = new ImageConverter();
            string outputFile;
            // The resized copy is written to outputFile, which is then loaded and turned into a
            // byte array by ImageConverter.
            new ImageResizer().Resize(filename, maxHeight, out outputFile);
            var convertedImage = (byte[])ic.ConvertTo(Drawing.Image.FromFile(outputFile), typeof(byte[]));
            this.ImageData = convertedImage;
            this.IsDirty = true;
        }
    }
}
