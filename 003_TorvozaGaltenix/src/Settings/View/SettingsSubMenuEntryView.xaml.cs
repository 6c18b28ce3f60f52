/*
 * Code-behind for a settings submenu entry that reports mouse presses as Clicked, and signals
 * Hover with true on mouse enter and false on leave.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View
{
    /// <summary>
    /// Interaktionslogik für SettingsSubMenuEntryView.xaml
    /// </summary>
    public partial class SettingsSubMenuEntryView : UserControl, IView
    {
        #region Events

        public event Action Clicked;
        public event Action<bool> Hover;

        #endregion

        public SettingsSubMenuEntryView()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Raised on mouse down of any button, before release, so Clicked fires even if the
            // pointer then leaves the entry.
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
