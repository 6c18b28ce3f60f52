using System.Windows;
using Torvoza.MVVM;

namespace Torvoza.Wpf.Dialogs
{
    /// <summary>
    /// Shows a window over its view model: the view model becomes the data context and its close
    /// request closes the window.
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>Shows the window without blocking; a topmost window stays over Revit.</summary>
        public static void Show(this Window window, object viewModel, bool topmost)
        {
            window.DataContext = viewModel;
            window.Topmost = topmost;
            var closable = viewModel as ViewModelBase;
            if (closable != null)
                closable.RequestClose += (sender, e) => window.Close();
            window.Show();
        }
    }
}
