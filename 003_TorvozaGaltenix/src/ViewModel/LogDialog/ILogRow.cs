/*
 * Declares a log row that exposes a WPF user control as its view.
 */
using System.Windows.Controls;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public interface ILogRow
    {
        UserControl View { get; }
    }
}
