using System.Windows;

namespace Torvoza.Galtenix.Views
{
    /// <summary>
    /// Interaction logic for UserTextInputWindow.xaml
    /// </summary>
    public partial class UserTextInputWindow : Window
    {
        private string textValue;

        public UserTextInputWindow()
        {
            InitializeComponent();
            textBox.Focus();
        }

        public string Label
        {
            set { label.Text = value; }
        }

        public string Value
        {
            // textValue is set only when OK is clicked; Cancel leaves it null, so Cancel or
            // closing the window yields null.
            get { return textValue; }
            set { textBox.Text = value; }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Snapshot the trimmed text so Value keeps returning it after the window has closed.
            textValue = textBox.Text.Trim();
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
