/*
 * Dialog that binds to itself and shows the system error icon. OK closes it only once the trimmed
 * text is at least one character long. The trimmed text is exposed through ReportDescription.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for ErrorReportDialog.xaml
    /// </summary>
    public partial class ErrorReportDialog
    {
        private const int MinimumInputToEnableButton = 1;
        private readonly DelegateCommand buttonCommand;
        public ErrorReportDialog()
        {
            InitializeComponent();
            DataContext = this;
            buttonCommand = new DelegateCommand(OK, CanOK);
        }

        public DelegateCommand OKCommand
        {
            get { return buttonCommand; }
        }

        public string ReportDescription
        {
            get { return textbox.Text.Trim(); }
        }

        public ImageSource ErrorIcon
        {
            get { return SystemIcons.Error.ToImageSource(); }
        }


        bool CanOK(object param)
        {
            // Text made only of whitespace trims to length zero, so OK stays disabled until real
            // characters are typed.
            return ReportDescription.Length >= MinimumInputToEnableButton;
        }

        void OK(object param)
        {
            Close();
        }

        private void Textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // CanOK depends on text the command cannot observe, so without this the OK button
            // would keep its state from the last evaluation.
            buttonCommand.RaiseCanExecuteChanged();
        }
    }
}
