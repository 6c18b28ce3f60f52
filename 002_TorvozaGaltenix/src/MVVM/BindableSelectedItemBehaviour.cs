using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Torvoza.MVVM
{
    /// <summary>
    /// Makes a TreeView's selected item bindable (TreeView.SelectedItem is read-only): the tree's
    /// selection is written to SelectedItem, and setting SelectedItem selects the matching node.
    /// </summary>
    public class BindableSelectedItemBehaviour : Behavior<TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehaviour),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        private static void OnSelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var behaviour = (BindableSelectedItemBehaviour)sender;
            if (behaviour.AssociatedObject == null)
            {
                return;
            }
            if (e.NewValue is TreeViewItemViewModel node)
            {
                node.IsSelected = true;
            }
            else if (behaviour.AssociatedObject.ItemContainerGenerator.ContainerFromItem(e.NewValue) is TreeViewItem item)
            {
                item.IsSelected = true;
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject != null)
            {
                AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            }
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = e.NewValue;
        }
    }
}
