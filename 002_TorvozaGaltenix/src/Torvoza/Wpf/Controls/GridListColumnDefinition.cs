using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Torvoza.Wpf.Controls
{
    /// <summary>
    /// Column settings for a grid or list. Identity rests only on BindingPath and ObjectPath, so
    /// two columns that differ only in label, group, width or MethodName are equal and share a hash
    /// code.
    /// </summary>
    public class GridListColumnDefinition : IGridListViewColumnDefinition, IAttributeDefinition, INotifyPropertyChanged, IEquatable<GridListColumnDefinition>
    {
        private int defaultWidth;
        private int defaultPosition;
        private int currentPosition;
        private string groupName;
        private ListViewColumnIncludeOption includeOption;

        public GridListColumnDefinition(string displayMemberPath, string headerLabel)
        {
            DefaultWidth = 100;
            DataFormat = ListViewColumnDataFormat.Text;
            IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;

            BindingPath = displayMemberPath;
            Label = headerLabel;
        }
        
        public GridListColumnDefinition(string displayMemberPath, string headerLabel, ListViewColumnDataFormat dataFormat, int width, ListViewColumnIncludeOption includeOption)
            : this(displayMemberPath, headerLabel)
        {
            DataFormat = dataFormat;
            DefaultWidth = width;
            IncludeOption = includeOption;
        }

        /// <summary>
        /// methodParameter is stored as BindingPath. Two columns with the same parameter and
        /// ObjectPath but different MethodName compare equal.
        /// </summary>
        public GridListColumnDefinition(string methodName, string methodParameter, string headerLabel, string objectPath = null) : this(methodParameter, headerLabel)
        {
            MethodName = methodName;
            ObjectPath = objectPath;
        }

        public GridListColumnDefinition(string methodName, string methodParameter, string headerLabel, ListViewColumnDataFormat dataFormat, int width, ListViewColumnIncludeOption includeOption, string objectPath = null)
            : this(methodParameter, headerLabel, dataFormat, width, includeOption)
        {
            MethodName = methodName;
            ObjectPath = objectPath;
        }

        /// <summary>
        /// The Binding path to use to initialize the column.
        /// </summary>
        public string BindingPath { get; set; }

        /// <summary>
        /// The methodname in the object that is to be used instead of binding.
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// The path to the method-containing object.
        /// Only used if Methodname is set.
        /// </summary>
        public string ObjectPath { get; set; }

        /// <summary>
        /// The name of the column group to which this column belongs.
        /// </summary>
        public string GroupName
        {
            // An unset group reports "All", and sorting uses this value too.
            get { return groupName ?? "All"; }
            set { groupName = value; }
        }
        
        /// <summary>
        /// The label for the Header.
        /// </summary>
        public string Label { get; set; }

        public string ColumnHelpText
        {
            // Reads the raw field, not GroupName, so an unset group adds no "All: " prefix. Group
            // "File", label "Size" gives "File: Size". No group gives "Size".
            get { return (groupName != null ? groupName + ": " : string.Empty) + (Label ?? string.Empty); }
        }

        /// <summary>
        /// The text for the help-popup tooltip
        /// </summary>
        public string HelpText { get; set; }
        
        /// <summary>
        /// The current width of the column
        /// </summary>
        public int CurrentWidth { get; set; }

        /// <summary>
        /// The default width that this column should have.
        /// </summary>
        public int DefaultWidth
        {
            get { return defaultWidth; }
            set
            {
                // Also overwrites CurrentWidth, so setting a default after the user resized the
                // column discards that width.
                defaultWidth = value;
                CurrentWidth = value;
            }
        }

        /// <summary>
        /// The data format, this determines which converter and styling to use for the Binding.
        /// </summary>
        public ListViewColumnDataFormat DataFormat { get; set; }

        /// <summary>
        /// The zero based index of the current position of the column.
        /// </summary>
        public int CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                currentPosition = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CurrentPosition"));
            }
        }

        /// <summary>
        /// The zero based index of the default position of the column.
        /// </summary>
        public int DefaultPosition
        {
            get { return defaultPosition; }
            set
            {
                defaultPosition = value;
                // Goes through the CurrentPosition setter so listeners get a change notice.
                CurrentPosition = value;
            }
        }

        /// <summary>
        /// The options that determine the default initial visibility of the column.
        /// </summary>
        public ListViewColumnIncludeOption IncludeOption
        {
            get { return includeOption; }
            set {
                includeOption = value;
                // IsIncluded is derived here, so setting IncludeOption overrides any visibility
                // the user chose.
                IsIncluded = (value == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON || value == ListViewColumnIncludeOption.MANDATORY);
            }
        }

        /// <summary>
        /// If the column is currently being shown in the list. 
        /// </summary>
        public bool IsIncluded { get; set; }

        /// <summary>
        /// The path to the variable that determines if the column should be visible or not, used instead of IsIncluded if set.
        /// </summary>
        public string VisibilityPath { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Defines how to compare instances of ListColumnDefinitions.
        /// </summary>
        public static bool operator ==(GridListColumnDefinition a, GridListColumnDefinition b)
        {
            // The cast to object avoids calling this operator again and recursing.
            if (((object) a) != null) // If a is non-null we use its implementation. .
            {
                return a.Equals(b);
            }
            return ((object) b) == null; // This checks if b is a null pointer.
        }

        public static bool operator !=(GridListColumnDefinition a, GridListColumnDefinition b)
        {
            return !(a == b);
        }

        public static ObservableCollection<IAttributeDefinition> SortAttributeDefinitions(ObservableCollection<IAttributeDefinition> collection)
        {
            // Returns a new collection and leaves the input unchanged. OrderBy is stable, so ties
            // keep their input order.
            return new ObservableCollection<IAttributeDefinition>(collection.OrderBy(x => x.GroupName).ThenBy(y => y.Label));
        }

        public void Reset()
        {
            // IsIncluded has no notification of its own, so this raises one by hand below.
            // CurrentWidth is not restored here.
            IsIncluded = (IncludeOption == ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON || IncludeOption == ListViewColumnIncludeOption.MANDATORY);
            CurrentPosition = defaultPosition;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("IsIncluded"));
        }

        public override int GetHashCode()
        {
            // Must use the same members as Equals so that equal columns hash alike. A null path
            // counts as 0.
            return ((BindingPath != null ? BindingPath.GetHashCode() : 0) * 397) ^ (ObjectPath != null ? ObjectPath.GetHashCode() : 0);
        }

        #region Equality methods

        public override bool Equals(object obj)
        {
            return obj is GridListColumnDefinition && this.Equals((GridListColumnDefinition)obj);
        }

        public bool Equals(GridListColumnDefinition other)
        {
            return !ReferenceEquals(other, null) && Equals(ObjectPath, other.ObjectPath) && Equals(BindingPath, other.BindingPath);
        }
        #endregion
    }
}
