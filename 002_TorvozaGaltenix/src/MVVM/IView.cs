/*
 * Lets code give any view its view model through a DataContext that can be set but never read
 * back.
 */
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.MVVM
{
    public interface IView
    {
        object DataContext { set; }
    }
}
