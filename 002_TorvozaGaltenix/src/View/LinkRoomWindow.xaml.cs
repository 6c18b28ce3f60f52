/*
 * Code-behind that, when the tree view loads, attaches a selected-item behavior to it. The
 * behavior is bound two-way to SelectedLevel on the data context, so tree selection and that
 * property follow each other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for LinkRoomWindow.xaml.
    /// </summary>
    public partial class LinkRoomWindow : Window
    {
        public LinkRoomWindow()
        {
            this.InitializeComponent();
        }

        #region Methods

        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            var behavior = new BindableSelectedItemBehaviour();
            Interaction.GetBehaviors((TreeView)sender).Add(behavior);
            var bindingpath = new Binding("SelectedLevel");
            bindingpath.Mode = BindingMode.TwoWay;

            // UpdateTarget makes the behavior start from the current SelectedLevel value instead
            // of waiting for the first change.
            BindingOperations.SetBinding(behavior, BindableSelectedItemBehaviour.SelectedItemProperty, bindingpath).UpdateTarget();
        }
        #endregion
    }
}
