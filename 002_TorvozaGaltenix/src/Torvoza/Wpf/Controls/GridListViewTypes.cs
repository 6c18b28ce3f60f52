using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Wpf.Controls
{
    /// <summary>How a column is offered: shown by default, hidden by default, or always shown.</summary>
    public enum ListViewColumnIncludeOption
    {
        OPTIONAL_DEFAULT_ON,
        OPTIONAL_DEFAULT_OFF,
        MANDATORY,
        Default, Included, NotIncluded, NotListed, IncludeAsGroupingColumn,
        DefaultInclude = OPTIONAL_DEFAULT_ON,
        DefaultExcludePassiveInclude = OPTIONAL_DEFAULT_OFF,
        Always = MANDATORY,
        ShowHide = OPTIONAL_DEFAULT_ON,
        Visible = OPTIONAL_DEFAULT_ON,
        /// <summary>Hidden at first; shown or hidden with the item type of the list.</summary>
        ShowHideOnItemType = IncludeAsGroupingColumn + 1,
        // Export attributes (001 ExportAttribute, 014 exporters): stored numbers 1 Default,
        // 2 NotIncluded, 3 Included, any other NotListed.
        Include = Included,
        Exclude = NotIncluded,
        AreaPlaceExcluded = ShowHideOnItemType + 1
    }

    /// <summary>How a column's values are shown.</summary>
    public enum ListViewColumnDataFormat
    {
        Text,
        Integer,
        Decimal,
        // named by the lists of 004/005/006
        Number,
        DecimalForceInteger,
        AlignRight,
        AlignRightWith2Desimals,
        Color,
        ColorWithDropDown,
        TextCustomValuesAndFreeText
    }

    /// <summary>A column (or export attribute) a user can choose: label, group and inclusion.</summary>
    public interface IAttributeDefinition
    {
        string Label { get; }
        string GroupName { get; }
        string HelpText { get; }
        int DefaultPosition { get; }
        int CurrentPosition { get; }
        ListViewColumnIncludeOption IncludeOption { get; }
        bool IsIncluded { get; }
        void Reset();
    }

    /// <summary>A grid column: what it shows and its current layout.</summary>
    public interface IGridListViewColumnDefinition
    {
        string BindingPath { get; }
        string MethodName { get; }
        string ObjectPath { get; }
        string Label { get; }
        int CurrentWidth { get; set; }
        int CurrentPosition { get; set; }
        bool IsIncluded { get; set; }
        ListViewColumnIncludeOption IncludeOption { get; }
    }

    /// <summary>The columns of one grid.</summary>
    public class GridListViewColumnDefinitionCollection : ObservableCollection<GridListColumnDefinition>
    {
        public GridListViewColumnDefinitionCollection()
        {
        }

        public GridListViewColumnDefinitionCollection(IEnumerable<GridListColumnDefinition> columns) : base(columns)
        {
        }
    }

    /// <summary>Keeps a grid's column layout (position, width, shown) between sessions.</summary>
    public interface IGridListViewSaver
    {
        void Load(GridListViewColumnDefinitionCollection columns);
        void Save(GridListViewColumnDefinitionCollection columns);
    }

    /// <summary>
    /// Column layout saved in the project's registry key, one value per grid name:
    /// "objectPath|bindingPath=position;width;included" entries separated by newlines. Columns not
    /// in the saved value keep their defaults.
    /// </summary>
    public class GridListViewRegistrySaver : IGridListViewSaver
    {
        private readonly string name;
        private readonly IProject project;

        public GridListViewRegistrySaver(string name, IProject project)
        {
            this.name = name;
            this.project = project;
        }

        private string ValueName { get { return "gridlayout-" + name; } }

        private static string KeyOf(IGridListViewColumnDefinition column)
        {
            return (column.ObjectPath ?? string.Empty) + "|" + (column.MethodName ?? string.Empty) + "|" + (column.BindingPath ?? string.Empty);
        }

        public void Load(GridListViewColumnDefinitionCollection columns)
        {
            string saved = project.ReadRegistryProjectPreference(ValueName);
            if (string.IsNullOrEmpty(saved))
            {
                return;
            }
            var layout = new Dictionary<string, string[]>();
            foreach (string line in saved.Split('\n'))
            {
                int split = line.LastIndexOf('=');
                if (split > 0)
                {
                    layout[line.Substring(0, split)] = line.Substring(split + 1).Split(';');
                }
            }
            foreach (GridListColumnDefinition column in columns)
            {
                string[] values;
                int position, width;
                bool included;
                if (layout.TryGetValue(KeyOf(column), out values) && values.Length == 3
                    && int.TryParse(values[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out position)
                    && int.TryParse(values[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
                    && bool.TryParse(values[2], out included))
                {
                    column.CurrentPosition = position;
                    column.CurrentWidth = width;
                    // a mandatory column stays shown
                    column.IsIncluded = included || column.IncludeOption == ListViewColumnIncludeOption.MANDATORY;
                }
            }
        }

        public void Save(GridListViewColumnDefinitionCollection columns)
        {
            string value = string.Join("\n", columns.Select(c => "{0}={1};{2};{3}".FormatWith(KeyOf(c),
                c.CurrentPosition.ToString(CultureInfo.InvariantCulture), c.CurrentWidth.ToString(CultureInfo.InvariantCulture), c.IsIncluded)));
            project.WriteRegistryProjectPreference(ValueName, value);
        }
    }

    /// <summary>
    /// Grid columns for the attributes of an item builder. Each column shows the item's value
    /// through DbItem.GetValue(StringId); an object path points the column at the item inside the
    /// row object. Only default columns (SetDefaultColumn) are shown at first.
    /// </summary>
    public class AttributeDefinitionGridListColumnBuilder
    {
        private readonly IDbAttributeManager itemBuilder;
        private readonly List<KeyValuePair<DbAttributeDefinition, GridListColumnDefinition>> available = new List<KeyValuePair<DbAttributeDefinition, GridListColumnDefinition>>();
        private GridListViewColumnDefinitionCollection columns;

        /// <summary>All attributes of the builder are available, on the row object itself.</summary>
        public AttributeDefinitionGridListColumnBuilder(IDbAttributeManager itemBuilder) : this(itemBuilder, true)
        {
        }

        private AttributeDefinitionGridListColumnBuilder(IDbAttributeManager itemBuilder, bool addAll)
        {
            this.itemBuilder = itemBuilder;
            if (addAll)
            {
                AddAvailableColumns(itemBuilder.GetAllAttributeDefinitions());
            }
        }

        /// <summary>A builder without columns; add them with AddAvailableColumns.</summary>
        public static AttributeDefinitionGridListColumnBuilder Create(IDbAttributeManager itemBuilder)
        {
            return new AttributeDefinitionGridListColumnBuilder(itemBuilder, false);
        }

        public void AddAvailableColumns(IEnumerable<DbAttributeDefinition> definitions, string objectPath = null, string groupName = null)
        {
            foreach (DbAttributeDefinition definition in definitions)
            {
                var column = new GridListColumnDefinition("GetValue", definition.StringId, definition.Label, FormatOf(definition), 100, ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF, objectPath)
                {
                    GroupName = groupName != null ? groupName + ": " + definition.GroupLabel : definition.GroupLabel,
                    HelpText = definition.LabelDescription,
                    DefaultPosition = available.Count
                };
                available.Add(new KeyValuePair<DbAttributeDefinition, GridListColumnDefinition>(definition, column));
            }
        }

        /// <summary>Shows the attribute's columns by default, with the given width (100 when none).</summary>
        public void SetDefaultColumn(string stringId, int? width = 100)
        {
            foreach (var pair in available.Where(p => p.Key.StringId == stringId))
            {
                pair.Value.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
                pair.Value.DefaultWidth = width ?? 100;
            }
        }

        /// <summary>The columns (the same collection on every call, so later layout changes are seen).</summary>
        public GridListViewColumnDefinitionCollection GetColumnDefinitions()
        {
            return columns ?? (columns = new GridListViewColumnDefinitionCollection(available.Select(p => p.Value)));
        }

        /// <summary>Attributes of the shown columns, to be loaded for the rows.</summary>
        public List<DbAttributeDefinition> GetCurrentAttributes()
        {
            var shown = new HashSet<GridListColumnDefinition>(GetColumnDefinitions().Where(c => c.IsIncluded));
            return available.Where(p => shown.Contains(p.Value)).Select(p => p.Key).Distinct().ToList();
        }

        private static ListViewColumnDataFormat FormatOf(DbAttributeDefinition definition)
        {
            switch (definition.AttributeType.StorageType)
            {
                case AttributeStorageType.Int: return ListViewColumnDataFormat.Integer;
                case AttributeStorageType.Decimal: return ListViewColumnDataFormat.Decimal;
                default: return ListViewColumnDataFormat.Text;
            }
        }
    }
}
