/*
 * Code-behind that, once the tree view loads, attaches a selected-item behavior bound two-way to
 * SelectedLevel on the data context.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Interactivity;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// Interaction logic for NewArticleView.xaml
    /// </summary>
    public partial class NewArticleView : Window
    {
        public NewArticleView()
        {
            InitializeComponent();
        }

        private void TreeView_Loaded(object sender, RoutedEventArgs e)
        {
            var behavior = new BindableSelectedItemBehaviour();
            var bindingPath = new Binding("SelectedLevel");
            bindingPath.Mode = BindingMode.TwoWay;

            // The binding is set before the behavior is attached. The behavior goes on the field
            // tv, not on the event's sender.
            BindingOperations.SetBinding(behavior, BindableSelectedItemBehaviour.SelectedItemProperty, bindingPath);

            Interaction
                .GetBehaviors(this.tv)
                .Add(behavior);
        }
    }
}
