/*
 * Code-behind for the view of an exception note. Two hyperlinks toggle the details and report the
 * new state through ToggleDetailsVisibility.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    public partial class ExceptionNoteView : UserControl, IView
    {
        /// <summary>
        /// Raised with true when the details are shown and with false when they are hidden.
        /// </summary>
        public event Action<bool> ToggleDetailsVisibility;

        public ExceptionNoteView()
        {
            InitializeComponent();
        }

        private void ShowDetailsHyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            ToggleDetailsVisibility(true);
            // Swapping the two links keeps exactly one of them visible at a time.
            ShowDetailsHyperlink.Visibility = Visibility.Collapsed;
            HideDetailsHyperlink.Visibility = Visibility.Visible;
        }

        private void HideDetailsHyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            ToggleDetailsVisibility(false);
            ShowDetailsHyperlink.Visibility = Visibility.Visible;
            HideDetailsHyperlink.Visibility = Visibility.Collapsed;
        }
    }
}
