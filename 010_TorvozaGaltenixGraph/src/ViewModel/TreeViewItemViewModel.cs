using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Graph.ViewModel {
    /// <summary>
    /// Represents an element of the DiagramTreeView.
    /// Contains all elements of subtree and property values to visualization.
    /// </summary>
    public class TreeViewItemViewModel : INotifyPropertyChanged {
        /// <summary>
        /// Dummy child class with no acutal functionality.
        /// </summary>
        protected static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();

        #region Attributes
        /// <summary>
        /// ViewModel of the TreeView that contains the item and that has the needed commands.
        /// </summary>
        protected readonly TreeViewViewModel _treeViewVM;
        /// <summary>
        /// SubtreeElements of the TreeViewItem.
        /// </summary>
        protected readonly ObservableCollection<TreeViewItemViewModel> _children;
        /// <summary>
        /// True, if the item is in the context of the selected department or level.
        /// </summary>
        protected bool _isContextItem;
        /// <summary>
        /// True, if the item has to be expanded.
        /// Subtree of the item is expanded, if true.
        /// </summary>
        protected bool _isExpanded;
        /// <summary>
        /// True, if the item is currently selected in the TreeView.
        /// </summary>
        protected bool _isSelected;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor to initialize the TreeViewItem.
        /// 
        /// </summary>
        /// <param name="treeViewVM">ViewModel of the TreeView that contains the item and that has the needed commands.</param>
        /// <param name="parent">ViewModel of the parent item.</param>
        /// <param name="lazyLoadChildren">
        /// True, if the childs should be load when they get requested.
        /// Used to improve the performance, because all items don't have to be loaded at once.
        /// </param>
        protected TreeViewItemViewModel(TreeViewViewModel treeViewVM, TreeViewItemViewModel parent, bool lazyLoadChildren) {
            _treeViewVM = treeViewVM;
            _parent = parent;
            _children = new ObservableCollection<TreeViewItemViewModel>();
            // always set to true
            _isCanBeUsedInCurrentDiagram = true;

            // With lazy loading, the placeholder makes the item report children, so the TreeView
            // shows an expander before anything is loaded. HasDummyChild recognises it by
            // reference to the one shared instance.
            if (lazyLoadChildren) {
                _children.Add(DummyChild);
            }
        }

        /// <summary>
        /// Constructor to initialize the dummy child class.
        /// </summary>
        private TreeViewItemViewModel() {

        }
        #endregion

        #region Events
        /// <summary>
        /// Event for an assuranced list update on label changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Elements of the subtree.
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Children { get { return _children; } }

        /// <summary>
        /// Items of the context menu.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems {
            get {
                // A new list is built on each read, so overrides of CreateContextMenuItems can
                // vary the entries with the item's current state.
                ObservableCollection<ContextMenuItemViewModel> itemsList = new ObservableCollection<ContextMenuItemViewModel>();
                CreateContextMenuItems(itemsList);
                return itemsList;
            }
        }

        /// <summary>
        /// DBRecord of the stored Department or Level.
        /// </summary>
        public virtual object DataObject { get { return null; } }

        /// <summary>
        /// True, if the subtree only contains the dummy child element.
        /// </summary>
        public bool HasDummyChild { get { return Children.Count == 1 && Children[0] == DummyChild; } }

        /// <summary>
        /// True, if an item is not in one of the disconnected structures of the diagram.
        /// </summary>
        public bool IsCanBeUsedInCurrentDiagram {
            get { return _isCanBeUsedInCurrentDiagram; }
            private set {
                // Private: the value only changes through subtree and ancestor propagation and
                // through the reset, never from a binding.
                if (_isCanBeUsedInCurrentDiagram == value)
                    return;

                _isCanBeUsedInCurrentDiagram = value;
                this.OnPropertyChanged("IsCanBeUsedInCurrentDiagram");
            }
        }

        /// <summary>
        /// True, if the item is in the context of a selected department or a selected level.
        /// </summary>
        public bool IsContextItem {
            get { return _isContextItem; }
            set {
                if (_isContextItem == value)
                    return;

                _isContextItem = value;
                this.OnPropertyChanged("IsContextItem");
            }
        }

        /// <summary>
        /// True, if the subtree has to be shown in the treeview.
        /// </summary>
        public bool IsExpanded {
            get { return _isExpanded; }
            set {
                // The ancestor step below sits outside this guard, so every set to true walks up
                // to the root, even when nothing changed.
                if(_isExpanded != value) {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                // expand all parents to keep the expanded item visible in the TreeView
                if (_isExpanded && _parent != null)
                    _parent.IsExpanded = true;
                // load children if the dummy child is visible and the item will be expanded
                if (HasDummyChild) {
                    // The placeholder is removed before loading so the loaded items do not sit
                    // behind it and HasDummyChild turns false. This runs on every set, collapse
                    // included, so the first assignment of either value loads the subtree.
                    Children.Remove(DummyChild);
                    // LoadChildren in this class adds nothing. A subclass created with
                    // lazyLoadChildren set to true has to override it, or the item ends up with no
                    // children.
                    LoadChildren();
                }
            }
        }

        /// <summary>
        /// True, if the department or level is currently selected in the diagram.
        /// </summary>
        public bool IsSelected {
            get { return _isSelected; }
            set {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// True, if an item is only used in the diagram.
        /// </summary>
        protected bool _isUsedInCurrentDiagram;
        /// <summary>
        /// True, if an item is not in one of the disconnected structures of the diagram.
        /// </summary>
        protected bool _isCanBeUsedInCurrentDiagram;

        /// <summary>
        /// True, if the department or level label is currently in the diagram.
        /// </summary>
        public bool IsUsedInCurrentDiagram {
            get { return _isUsedInCurrentDiagram; }
            set {
                if (_isUsedInCurrentDiagram == value)
                    return;

                _isUsedInCurrentDiagram = value;
                OnPropertyChanged("IsUsedInCurrentDiagram");
                // The negation is passed on. An item placed in the diagram marks its subtree and
                // its room and room-level ancestors as not usable, and removing it marks them
                // usable again.
                HandleUsedInCurrentDiagramChanged(!_isUsedInCurrentDiagram);
            }
        }

        /// <summary>
        /// Label of the department or level.
        /// </summary>
        public virtual string Label { get { return ""; } }

        protected readonly TreeViewItemViewModel _parent;
        /// <summary>
        /// ViewModel of the parent item.
        /// </summary>
        public TreeViewItemViewModel Parent { get { return _parent; } }
        #endregion

        #region Methods
        /// <summary>
        /// True, if the item has children.
        /// </summary>
        /// <returns>True, if the item has children.</returns>
        public bool ContainsChildren() {
            // Counts the placeholder too, so an item whose children are not loaded yet still
            // reports having children.
            return _children.Count > 0;
        }

        /// <summary>
        /// Deslects all items in the subtree.
        /// </summary>
        public void DeselectItemsInSubTree() {
            if (this == DummyChild)
                return;
            IsSelected = false;
            if(ContainsChildren()) {
                foreach(TreeViewItemViewModel child in _children) {
                    child.DeselectItemsInSubTree();
                }
            }
        }

        /// <summary>
        /// Expands all parent items in the TreeView.
        /// </summary>
        public void ExpandAllAncestors() {
            // Only the direct parent is set; its IsExpanded setter carries the expansion up to the
            // root.
            if (_parent != null)
                _parent.IsExpanded = true;
        }

        /// <summary>
        /// Resets general properties of the whole TreeViewItem if the context changes.
        /// </summary>
        public void ResetPropertiesOnContextChange() {
            if (this == DummyChild)
                return;
            // Fields are written directly instead of through the setters, so clearing the used
            // flag does not start the propagation to the subtree and parents. The recursion resets
            // every node itself, and notifications are raised only for values that actually
            // change.
            if(!_isCanBeUsedInCurrentDiagram) {
                _isCanBeUsedInCurrentDiagram = true;
                this.OnPropertyChanged("IsCanBeUsedInCurrentDiagram");
            }
            if(_isContextItem) {
                _isContextItem = false;
                this.OnPropertyChanged("IsContextItem");
            }
            if (_isUsedInCurrentDiagram) {
                _isUsedInCurrentDiagram = false;
                this.OnPropertyChanged("IsUsedInCurrentDiagram");
            }

            if(ContainsChildren()) {
                foreach(TreeViewItemViewModel child in _children) {
                    child.ResetPropertiesOnContextChange();
                }
            }
        }

        /// <summary>
        /// Opens or closes all items in the subtree.
        /// </summary>
        /// <param name="expanded">True, if all items should be opened. False, if all items sould be closed.</param>
        protected void ChangeIsExpandedRecursive(bool expanded) {
            // IsExpanded is set before the children are walked, so a lazily loaded item has its
            // placeholder replaced by real children first and the whole subtree gets visited.
            IsExpanded = expanded;
            if(ContainsChildren()) {
                foreach(TreeViewItemViewModel child in _children) {
                    child.ChangeIsExpandedRecursive(expanded);
                }
            }
        }

        /// <summary>
        /// Creates a context menu for the TreeViewItem.
        /// </summary>
        /// <param name="menuItems">ContextMenuItems.</param>
        protected virtual void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems) {
            // These entries are present for every item. Overrides add their own entries to the
            // same list, before or after calling this.
            DelegateCommand expandAllCommand = new DelegateCommand(ExpandAllChildren);
            ContextMenuItemViewModel expandAllMenuItem = new ContextMenuItemViewModel(Galtenix.Language.Language.GetLang("LANG_EXPAND_SUBTREE"),expandAllCommand);
            menuItems.Add(expandAllMenuItem);

            DelegateCommand collapseAllCommand = new DelegateCommand(CollapseAllChildren);
            expandAllMenuItem = new ContextMenuItemViewModel(Galtenix.Language.Language.GetLang("LANG_COLLAPSE_SUBTREE"), collapseAllCommand);
            menuItems.Add(expandAllMenuItem);
        }

        /// <summary>
        /// Loads the actual subtree.
        /// </summary>
        protected virtual void LoadChildren() {

        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property that was changed.</param>
        protected virtual void OnPropertyChanged(string propertyName) {
            // With no subscriber the event is null, so the check avoids invoking it.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sets the CanBeUsedInCurrentDiagram property for the whole subtree.
        /// </summary>
        /// <param name="canBeUsed">Value to set for the item and its subtree.</param>
        protected void SetCanBeUsedInCurrentDiagramForSubTree(bool canBeUsed) {
            if (this == DummyChild)
                return;
            // The setter raises only on a change, but the walk always continues, since a child can
            // hold a different value than its parent.
            IsCanBeUsedInCurrentDiagram = canBeUsed;
            if (_children.Count == 0)
                return;
            foreach(TreeViewItemViewModel child in _children) {
                child.SetCanBeUsedInCurrentDiagramForSubTree(canBeUsed);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Collapses all children in the subtree.
        /// </summary>
        /// <param name="param">Unused parameter.</param>
        private void CollapseAllChildren(object param) {
            ChangeIsExpandedRecursive(false);
        }

        /// <summary>
        /// Expands all children in the subtree.
        /// </summary>
        /// <param name="param">Unused parameter.</param>
        private void ExpandAllChildren(object param) {
            ChangeIsExpandedRecursive(true);
        }
        #endregion

        /// <summary>
        /// Handles changes in the UsedInCurrentDiagram property of the TreeViewItem.
        /// </summary>
        /// <param name="canBeUsed">True, if the parent item should also be changed to the same value.</param>
        private void HandleUsedInCurrentDiagramChanged(bool canBeUsed) {
            // level / department
            SetCanBeUsedInCurrentDiagramForSubTree(canBeUsed);
            TreeViewItemViewModel parent = _parent;
            // The walk stops at the first ancestor that is neither a RoomItemViewModel nor a
            // RoomLevelItemViewModel. Only ancestors change here; other branches of the tree are
            // not touched.
            while (parent != null && (parent is RoomItemViewModel || parent is RoomLevelItemViewModel)) {
                // building / project
                parent.IsCanBeUsedInCurrentDiagram = canBeUsed;
                parent = parent._parent;
            }
        }
    }
}
