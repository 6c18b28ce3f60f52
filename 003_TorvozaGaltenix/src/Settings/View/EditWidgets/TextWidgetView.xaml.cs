/*
 * Code-behind for a text edit widget that sizes its label, can take keyboard focus, and selects
 * all of its text when it gains focus.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.MVVM;
using System.Windows;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class TextWidgetView : UserControl, IWidgetView
    {
        public double LabelWidth
        {
            get
            {
                return label.ActualWidth;
            }
            set
            {
                label.Width = value;
            }
        }

        public TextWidgetView()
        {
            InitializeComponent();
        }

        public void FocusOnControl()
        {
            Keyboard.Focus(editControl);
        }

        private void UIElement_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting from 0 to Text.Length highlights the whole text so typing replaces the old
            // value; for "abc" this selects three characters.
            editControl.Select(0, editControl.Text.Length);
        }
    }
}
