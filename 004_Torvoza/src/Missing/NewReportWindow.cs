/*
 * Builds simple WPF dialogs in code on a two-column grid. The base class supplies AddRow and
 * helpers that add a labelled text box, a check box or the OK/Cancel row, each taking the next
 * grid row. The subclasses call these in display order. All values and actions come through
 * bindings to whatever view model is set as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lang = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The rows of the report/export dialogs: a label column and an input column, OK and Cancel
    /// (bound to OkCommand / CancelCommand) at the bottom.
    /// </summary>
    public abstract class NameDescriptionDialogWindow : Window
    {
        private readonly Grid oGrid = new Grid { Margin = new Thickness(8) };

        protected NameDescriptionDialogWindow(string cTitle)
        {
            Title = cTitle;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            oGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The label column sizes to the widest label and the input column takes the rest of
            // the fixed 420 width. SizeToContent lets the height grow with the rows.
            oGrid.ColumnDefinitions.Add(new ColumnDefinition());
            Content = oGrid;
        }

        protected void AddRow(string cLabel, FrameworkElement oInput)
        {
            // The new row's index is the current row count, so rows appear in call order; the
            // third call lands in row 2.
            int nRow = oGrid.RowDefinitions.Count;
            oGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var oLabel = new Label { Content = cLabel };
            Grid.SetRow(oLabel, nRow);
            // Any margin the caller set on the input is replaced.
            oInput.Margin = new Thickness(2);
            Grid.SetRow(oInput, nRow);
            Grid.SetColumn(oInput, 1);
            oGrid.Children.Add(oLabel);
            oGrid.Children.Add(oInput);
        }

        protected TextBox AddText(string cLabel, string cPath, bool lMultiLine)
        {
            // Multi-line boxes accept Enter, wrap and are at least 60 high. Single-line ones have
            // no minimum height.
            var oText = new TextBox { AcceptsReturn = lMultiLine, TextWrapping = lMultiLine ? TextWrapping.Wrap : TextWrapping.NoWrap, MinHeight = lMultiLine ? 60 : 0 };
            // PropertyChanged pushes every keystroke to the view model instead of waiting for the
            // box to lose focus.
            oText.SetBinding(TextBox.TextProperty, new Binding(cPath) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            AddRow(cLabel, oText);
            return oText;
        }

        protected void AddCheck(string cLabel, string cPath)
        {
            var oCheck = new CheckBox();
            // IsChecked binds two-way by default, so the tick is written back.
            oCheck.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(cPath));
            AddRow(cLabel, oCheck);
        }

        protected void AddButtons()
        {
            // IsDefault makes Enter press OK and IsCancel makes Escape press Cancel. Both still
            // act through the bound commands.
            var oOk = new Button { Content = Lang.GetLang("LANG_OK"), IsDefault = true, MinWidth = 80, Margin = new Thickness(2) };
            oOk.SetBinding(Button.CommandProperty, new Binding("OkCommand"));
            var oCancel = new Button { Content = Lang.GetLang("LANG_CANCEL"), IsCancel = true, MinWidth = 80, Margin = new Thickness(2) };
            oCancel.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            var oPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            oPanel.Children.Add(oOk);
            oPanel.Children.Add(oCancel);
            // The button row gets an empty label, so the buttons sit in the input column.
            AddRow("", oPanel);
        }
    }

    /// <summary>View of NewReportViewModel: name, description, shared, folder.</summary>
    public class NewReportWindow : NameDescriptionDialogWindow
    {
        public NewReportWindow() : base(Lang.GetLang("LANG_NEW_SAVE_REPORT"))
        {
            AddText(Lang.GetLang("LANG_NAME"), "Name", false);
            AddText(Lang.GetLang("LANG_DESCRIPTION"), "Description", true);
            AddCheck(Lang.GetLang("LANG_SHARED"), "Shared");
            var oParent = new ComboBox { DisplayMemberPath = "Label" };
            oParent.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Parents"));
            // SelectedItem binds two-way by default. The combo box lists Parents by their Label.
            oParent.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedParent"));
            AddRow(Lang.GetLang("LANG_FOLDER"), oParent);
            // AddButtons comes last so OK and Cancel end up in the bottom row.
            AddButtons();
        }
    }

    /// <summary>View of NewExcelExportViewModel: name, description, shared.</summary>
    public class NewExcelExportWindow : NameDescriptionDialogWindow
    {
        public NewExcelExportWindow() : base(Lang.GetLang("LANG_NEW_SAVE_EXPORT"))
        {
            AddText(Lang.GetLang("LANG_NAME"), "Name", false);
            AddText(Lang.GetLang("LANG_DESCRIPTION"), "Description", true);
            AddCheck(Lang.GetLang("LANG_SHARED"), "Shared");
            AddButtons();
        }
    }
}
