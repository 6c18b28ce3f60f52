/*
 * Code-behind for a window whose create and copy buttons ask for a name in a modal text-input
 * dialog centered on this window. The name and a copy flag then go to the view model held in
 * DataContext.
 */
using System.Windows;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Views;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for AttributeConfigurationEditWindow.xaml
    /// </summary>
    public partial class AttributeConfigurationEditWindow : Window
    {
        public AttributeConfigurationEditWindow()
        {
            this.InitializeComponent();
        }

        private void CreateNewClick(object sender, RoutedEventArgs e)
        {
            CreateNewOrCopied(false);
        }

        private void CopyClick(object sender, RoutedEventArgs e)
        {
            CreateNewOrCopied(true);
        }

        private void CreateNewOrCopied( bool copyFromSelected )
        {
            // Cancel leaves Value null, so only OK with a non-empty name creates one.
            var utiw = new UserTextInputWindow
                           {
                               Label = "Name:",  Title = "Choose name", Owner = this, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner
                           };
            utiw.ShowDialog();
            // The cast expects DataContext to be the edit view model; any other type throws
            // InvalidCastException.
            if(!string.IsNullOrEmpty(utiw.Value))
                ((AttributeConfigurationEditViewModel)DataContext).
                    CreateNewAttributeConfiguration(utiw.Value, copyFromSelected);
        }
    }
}
