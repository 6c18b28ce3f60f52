using Torvoza.MVVM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace Torvoza.Galtenix.ArchiCAD.Views
{
    /// <summary>
    /// Interaction logic for LinkArchiCADItemsWindow.xaml
    /// </summary>
    public partial class LinkArchiCADItemsWindow : Window
    {
        public LinkArchiCADItemsWindow()
        {
            InitializeComponent();
        }

        //Overcome the known limitation in MVVM when binding the SelectedItem of a TreeView
        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            var tree = sender as TreeView;
            var selItemBehavior = new BindableSelectedItemBehaviour();
            Interaction.GetBehaviors(tree).Add(selItemBehavior);
            BindingOperations.SetBinding(selItemBehavior, BindableSelectedItemBehaviour.SelectedItemProperty,
                new Binding("SelectedLevel") { Mode = BindingMode.TwoWay }).UpdateTarget();
        }
    }
}
