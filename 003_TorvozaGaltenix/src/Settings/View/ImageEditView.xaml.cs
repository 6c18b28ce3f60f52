/*
 * A user control that turns clicks into events for its owner and does no file work itself. Edit
 * and Download first open a WinForms file dialog and raise their event with the chosen path only
 * when the dialog returns OK, so cancelling raises nothing. Delete and DisplayFullPicture carry no
 * data, and IView.DataContext writes through to the control's own DataContext.
 */
using Torvoza.Galtenix.MVVM;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaction logic for ImageEditView.xaml
    /// </summary>
    public partial class ImageEditView : System.Windows.Controls.UserControl, IView
    {
        public ImageEditView()
        {
            InitializeComponent();
        }

        public event Action<string> Edit;
        public event Action<string> Download;
        public event Action Delete;
        public event Action DisplayFullPicture;

        private void Edit_OnClick(object sender, RoutedEventArgs e)
        {
            // Allows a single selection, limited to jpg, jpeg and png files.
            var dialog = new OpenFileDialog
            {
                Multiselect = false,
                Filter = "All images|*.jpg;*.jpeg;*.png",
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Edit(dialog.FileName);
            }
        }

        private void Download_OnClick(object sender, RoutedEventArgs e)
        {
            // A typed name without an extension gets .png appended, and choosing an existing file
            // asks before overwriting it.
            var dialog = new SaveFileDialog
            {
                AddExtension = true,
                DefaultExt = "png",
                OverwritePrompt = true,
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Download(dialog.FileName);
            }
        }

        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            this.Delete();
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            DisplayFullPicture.Invoke();
        }

        object IView.DataContext { set => DataContext = value; }
    }
}
