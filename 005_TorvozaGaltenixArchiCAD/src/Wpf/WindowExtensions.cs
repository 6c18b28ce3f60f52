using System.Windows;

namespace Torvoza.Wpf
{
    /// <summary>
    /// Shows the add-on's windows over their view models (006 has the same extension in
    /// Torvoza.Wpf.Dialogs, which 005 does not import).
    /// </summary>
    internal static class WindowExtensions
    {
        /// <summary>Shows the window modally with the view model as DataContext; true when it was confirmed.</summary>
        public static bool ShowModalDialog(this Window window, object viewModel)
        {
            return WpfUtil.ShowModalDialog(window, viewModel);
        }
    }
}
