/*
 * Code-behind for a combo box edit widget that lets callers read and set its label width and move
 * keyboard focus to its edit control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    /// <summary>
    /// Interaktionslogik für ComboWidgetView.xaml
    /// </summary>
    public partial class ComboWidgetView : UserControl, IWidgetView
    {
        public double LabelWidth
        {
            get
            {
                return label.ActualWidth;
            }
            set
            {
                // Sets the requested Width; the getter reports ActualWidth, which follows only
                // after the next layout pass.
                label.Width = value;
            }
        }

        public ComboWidgetView()
        {
            InitializeComponent();
        }

        public void FocusOnControl()
        {
            Keyboard.Focus(editControl);
        }
    }
}
