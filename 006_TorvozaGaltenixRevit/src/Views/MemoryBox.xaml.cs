using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// An dialogbox used to remember some dialog decisions.
    /// </summary>
    public partial class MemoryBox : Window
    {
        /// <summary>
        /// Kontruktor.
        /// </summary>
        public MemoryBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the label text <br/>
        /// (label is often called a question)
        /// </summary>
        public string LabelText
        {
            get
            {
                return labelBody.Text;
            }
            set
            {
                labelBody.Text = value;
            }
        }

        /// <summary>
        /// Holds the dialog result
        /// </summary>
        private MemoryBoxResult result = MemoryBoxResult.Cancel;

        /// <summary>
        /// Das Ergebnis
        /// </summary>
        public MemoryBoxResult Result
        {
            get
            {
                // Stays Cancel when the window is closed without a button, because result starts
                // as Cancel.
                return result; 
            }
            set
            {
                result = value;
            }
        }

        /// <summary>
        /// Displays the humble box
        /// </summary>
        /// <param name="label"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public MemoryBoxResult ShowMemoryDialog(string label, string title)
        {
            this.Title = title;
            this.LabelText = label;
            // Blocks until a button sets DialogResult or the window is closed.
            this.ShowDialog();
            
            // Result is not reset between calls, so reusing one instance after a close without a
            // button returns the previous choice.
            return result;
        }

        #region Button events

        /// <summary>
        /// Click auf [Ja]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonYes_Click(object sender, RoutedEventArgs e)
        {
            // Yes and YesToAll close with DialogResult true; No, NoToAll and Cancel close with
            // false, so callers must read Result to tell them apart.
            result = MemoryBoxResult.Yes;
            this.DialogResult = true;
        }

        /// <summary>
        /// Click auf [YesToAll]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonYestoAll_Click(object sender, RoutedEventArgs e)
        {
            result = MemoryBoxResult.YesToAll;
            this.DialogResult = true;
        }

        /// <summary>
        /// Click auf [Nein]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonNo_Click(object sender, RoutedEventArgs e)
        {
            result = MemoryBoxResult.No;
            this.DialogResult = false;
        }

        /// <summary>
        /// Click auf [NoToAll]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonNotoAll_Click(object sender, RoutedEventArgs e)
        {
            result = MemoryBoxResult.NoToAll;
            this.DialogResult = false;
        }

        /// <summary>
        /// Click auf [Cancel]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            result = MemoryBoxResult.Cancel;
            this.DialogResult = false;
        } 

        #endregion
    }
}
