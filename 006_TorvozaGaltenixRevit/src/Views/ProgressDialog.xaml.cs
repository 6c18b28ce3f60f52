using System.Windows;
using System.Windows.Controls;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// Progress-Dialog
    /// </summary>
    public partial class ProgressDialog : Window
    {        
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="title">Fenster-Title</param>
        public ProgressDialog(string title)
        {
            // Title is set before InitializeComponent, so a Title attribute in the XAML would
            // overwrite it.
            this.Title = title;
            InitializeComponent();
        }

        /// <summary>
        /// Setzt (ersetzt) Textzeile im Progress-dialog.
        /// </summary>
        /// <param name="text"></param>
        public void SetProgressText(string text)
        {
            tb.Text = text;
            // Pumps the dispatcher so the new text is drawn even while the caller keeps the UI
            // thread busy.
            WpfUtil.DoEvents();
        }
    }
}
