/*
 * Code-behind for a settings page that relays three button handlers as the Save, Undo and Close
 * events and keeps no state.
 */
using System;
using System.Windows.Controls;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View
{
	public partial class SettingsPageView : UserControl, IView
	{
        #region Events

        public event Action Save;
        public event Action Undo;
        public event Action Close;

        #endregion

		public SettingsPageView()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Which button calls which of these handlers is set in the XAML, not here.
        /// </summary>
        private void ButtonBase_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Save();
        }

        private void ButtonBase_OnClick2(object sender, System.Windows.RoutedEventArgs e)
        {
            Undo();
        }

        private void ButtonBase_OnClick3(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
