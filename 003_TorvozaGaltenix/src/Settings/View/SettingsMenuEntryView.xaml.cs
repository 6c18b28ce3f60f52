/*
 * Code-behind for a settings menu entry that reports mouse presses as Clicked, and mouse entry and
 * exit as Hover with true or false.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaktionslogik für SettingsMenuEntryView.xaml
    /// </summary>
    public partial class SettingsMenuEntryView : UserControl, IView
    {
        #region Events

        public event Action Clicked;
        public event Action<bool> Hover;

        #endregion
        
        public SettingsMenuEntryView()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Raised on mouse down of any button, before release, not on a completed click.
            Clicked();
        }

        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            Hover(true);
        }

        private void UIElement_OnMouseLeave(object sender, MouseEventArgs e)
        {
            Hover(false);
        }
    }
}
