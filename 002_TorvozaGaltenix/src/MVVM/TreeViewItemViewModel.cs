using System.Collections.ObjectModel;

namespace Torvoza.MVVM
{
    /// <summary>
    /// Node of a tree view: label, the object it shows, children and expand/select state.
    /// </summary>
    public class TreeViewItemViewModel : ViewModelBase
    {
        private bool isExpanded;
        private bool isSelected;

        public TreeViewItemViewModel()
        {
            Children = new ObservableCollection<TreeViewItemViewModel>();
        }

        public virtual string Label { get { return string.Empty; } }

        /// <summary>The item behind the node; null for nodes that stand for no item.</summary>
        public virtual object DataObject { get { return null; } }

        public TreeViewItemViewModel Parent { get; private set; }

        public ObservableCollection<TreeViewItemViewModel> Children { get; private set; }

        public bool HasChildren { get { return Children.Count > 0; } }

        /// <summary>
        /// Whether the node shows only the placeholder of children not loaded yet. The nodes here get
        /// their children when they are made (AddChild), so none has such a placeholder.
        /// </summary>
        public bool HasDummyChild { get { return false; } }

        /// <summary>Expanding a node expands its parents too, so it can be seen.</summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
                if (isExpanded && Parent != null)
                {
                    Parent.IsExpanded = true;
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public void AddChild(TreeViewItemViewModel child)
        {
            child.Parent = this;
            Children.Add(child);
            OnPropertyChanged("HasChildren");
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
