using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// One room-template link choice (WPF): a check box with the label, and beside it how many of
    /// the rooms get the link ("RoomCountToCreateRelationFor / RoomCountTotal"), shown as the view
    /// model's StatusVisibility says.
    /// </summary>
    public class RoomTemplateRelationControl : UserControl
    {
        public RoomTemplateRelationControl()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };

            var checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding("Label"));
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
            checkBox.SetBinding(IsEnabledProperty, new Binding("IsEnabled"));
            panel.Children.Add(checkBox);

            var status = new TextBlock { Margin = new Thickness(5, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            var count = new MultiBinding { StringFormat = "({0}/{1})" };
            count.Bindings.Add(new Binding("RoomCountToCreateRelationFor"));
            count.Bindings.Add(new Binding("RoomCountTotal"));
            status.SetBinding(TextBlock.TextProperty, count);
            status.SetBinding(VisibilityProperty, new Binding("StatusVisibility"));
            panel.Children.Add(status);

            Content = panel;
        }
    }
}
