using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    public partial class SyncResultWindow : Window, IView
    {
        public SyncResultWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Content must be a StackPanel, or the cast throws. Min and Max get the same value, which
        /// pins the height. For example, content 340 high gives 400.
        /// </summary>
        private void WindowContent_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            //adjusts the size of the window to the size of its content;
            //necessary because of unresolved resize bug: WPF does not react on dynamic/programmatic content size change
            MinHeight = ((StackPanel)Content).ActualHeight + 60; //60 = header + footer
            MaxHeight = ((StackPanel)Content).ActualHeight + 60; //60 = header + footer
        }
    }
}
