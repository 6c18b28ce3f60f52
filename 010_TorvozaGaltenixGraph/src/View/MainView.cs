using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Torvoza.Galtenix.Graph.ViewModel;

namespace Torvoza.Galtenix.Graph.View
{
    /// <summary>
    /// The drawing module (function planner) the client opens in a WPF child window: a tool bar
    /// (diagram choice, save, undo/redo, zoom, layout, print), the project's room level tree on
    /// the left, the diagram in the middle and the properties of the selected item on the right,
    /// the status text below. The DataContext is the MainViewModel given; the diagram's events go
    /// to the view model's commands, and the diagram itself is handed over once it is loaded.
    /// </summary>
    public class MainView : UserControl
    {
        private readonly MainViewModel _viewModel;
        private readonly MindFusion.Diagramming.Wpf.Diagram _diagram;

        public MainView(MainViewModel viewModel)
        {
            _viewModel = viewModel;
            DataContext = viewModel;

            DockPanel panel = new DockPanel();

            ToolBar toolBar = new ToolBar();
            ComboBox diagrams = new ComboBox { DisplayMemberPath = "Name", MinWidth = 160 };
            diagrams.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CurrentDiagrams"));
            diagrams.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedDiagram") { Mode = BindingMode.TwoWay });
            toolBar.Items.Add(diagrams);
            toolBar.Items.Add(CommandButton(Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"), "EditCommand"));
            toolBar.Items.Add(CommandButton(Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"), "SaveCommand"));
            toolBar.Items.Add(CommandButton("Save all", "SaveAllCommand"));
            toolBar.Items.Add(CommandButton("Undo", "UndoCommand"));
            toolBar.Items.Add(CommandButton("Redo", "RedoCommand"));
            toolBar.Items.Add(CommandButton("Zoom +", "IncreaseZoomCommand"));
            toolBar.Items.Add(CommandButton("Zoom -", "DecreaseZoomCommand"));
            toolBar.Items.Add(CommandButton("Fit", "ResizeToFitCommand"));
            toolBar.Items.Add(CommandButton("Layout", "LayoutCommand"));
            toolBar.Items.Add(CommandButton(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRINT_PREVIEW"), "PrintPreviewCommand"));
            DockPanel.SetDock(toolBar, Dock.Top);
            panel.Children.Add(toolBar);

            TextBlock status = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
            status.SetBinding(TextBlock.TextProperty, new Binding("StatusText"));
            DockPanel.SetDock(status, Dock.Bottom);
            panel.Children.Add(status);

            Grid grid = new Grid();
            ColumnDefinition treeColumn = new ColumnDefinition();
            treeColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("TreeViewPanelWidth") { Mode = BindingMode.TwoWay });
            ColumnDefinition propertiesColumn = new ColumnDefinition();
            propertiesColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("PropertiesPanelWidth") { Mode = BindingMode.TwoWay });
            grid.ColumnDefinitions.Add(treeColumn);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(propertiesColumn);

            TreeView tree = new TreeView();
            tree.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TreeViewVM.ProjectItems"));
            HierarchicalDataTemplate itemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("Children") };
            FrameworkElementFactory label = new FrameworkElementFactory(typeof(TextBlock));
            label.SetBinding(TextBlock.TextProperty, new Binding("Label"));
            itemTemplate.VisualTree = label;
            tree.ItemTemplate = itemTemplate;
            tree.SelectedItemChanged += (s, e) => Execute(_viewModel.TreeViewVM == null ? null : _viewModel.TreeViewVM.TreeViewSelectedItemChangedCommand, e);
            grid.Children.Add(tree);

            AddSplitter(grid, 1);

            _diagram = new MindFusion.Diagramming.Wpf.Diagram();
            ScrollViewer diagramView = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, Content = _diagram };
            Grid.SetColumn(diagramView, 2);
            grid.Children.Add(diagramView);
            _diagram.ItemAdded += (s, e) => Execute(_viewModel.ItemAddedCommand, e);
            _diagram.NodeDeleted += (s, e) => Execute(_viewModel.NodeDeletedCommand, e);
            _diagram.NodePasted += (s, e) => Execute(_viewModel.NodePastedCommand, e);
            _diagram.LinkDeleted += (s, e) => Execute(_viewModel.LinkDeletedCommand, e);
            _diagram.LinkPasted += (s, e) => Execute(_viewModel.LinkPastedCommand, e);
            _diagram.SelectionChanged += (s, e) => Execute(_viewModel.SelectionChangedCommand, e);
            _diagram.DirtyChanged += (s, e) => Execute(_viewModel.DirtyChangedCommand, e);
            _diagram.Drop += (s, e) => Execute(_viewModel.PreviewDropCommand, e);

            AddSplitter(grid, 3);

            ContentControl properties = new ContentControl();
            properties.SetBinding(ContentControl.ContentProperty, new Binding("CurrentProperties"));
            Grid.SetColumn(properties, 4);
            grid.Children.Add(properties);

            panel.Children.Add(grid);
            Content = panel;

            // The view model takes the diagram once it is shown, and stores the panel widths when
            // the view goes away.
            Loaded += (s, e) => Execute(_viewModel.DiagramLoadedCommand, _diagram);
            Unloaded += (s, e) => Execute(_viewModel.WindowCloseCommand, null);
        }

        private static void Execute(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        private static void AddSplitter(Grid grid, int column)
        {
            GridSplitter splitter = new GridSplitter { Width = 4, HorizontalAlignment = HorizontalAlignment.Stretch };
            Grid.SetColumn(splitter, column);
            grid.Children.Add(splitter);
        }

        private static Button CommandButton(string text, string commandPath)
        {
            Button button = new Button { Content = text, Margin = new Thickness(2, 0, 2, 0) };
            button.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return button;
        }
    }
}
