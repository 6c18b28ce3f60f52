/*
 * Code-behind for the general settings view; it only loads its XAML.
 */
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View
{
	public partial class SettingsGeneralView : UserControl, IView
	{
		public SettingsGeneralView()
		{
			InitializeComponent();
		}
	}
}
