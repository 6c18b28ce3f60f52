/*
 * Tree node for a room under a room level. It shows the room's function number and full name, and
 * it refreshes that label when the room's Name or Description changes. Its context menu commands
 * forward either to the tree's DiagramVM or to the project's main window.
 */
using System.ComponentModel;
using Torvoza.Galtenix.Classes;
using System.Collections.ObjectModel;
using Torvoza.MVVM;
using Torvoza.Galtenix.Language;


namespace Torvoza.Galtenix.Graph.ViewModel
{
	/// <summary>
	/// ViewModel for a Room
	/// </summary> 
	class RoomItemViewModel : TreeViewItemViewModel
	{
		#region Fields
		
		private readonly Room	_room;
		
		#endregion
 		
		#region Constructors
		
		public RoomItemViewModel( TreeViewViewModel treeViewVM, TreeViewItemViewModel parent, Room room) : base (treeViewVM, parent, false)
		{
			this._room = room;
			_room.PropertyChanged += new PropertyChangedEventHandler(RoomPropertyChanged);
		}
		
		#endregion
		#region Properties 
		
		#region DataObject
		public override object DataObject 
		{
            get { return this._room; }
        }
        #endregion
		#region Label
		public override  string Label 
		{
			get { 
				// E.g. function number 12 and full name "Office" give "12 - Office".
				return _room.RoomFunctionNumber+" - "+_room.FullName;
			}
		}
		#endregion
		
		public Room Room { 
			get { 
				return _room; 
			} 
		}
		
		#endregion
		
		#region ContextMenuItems Creation
		protected override void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
		{
			base.CreateContextMenuItems(menuItems);
			// Delete is offered only for a room with no child nodes that is not used in the
			// current diagram, and only when the project's user has AdmRights equal to 1. Even
			// then it runs only while UserCanEditDiagram allows it.
			if (_children.Count == 0 && !_isUsedInCurrentDiagram && _room.Project.User.AdmRights == 1)
			{
				DelegateCommand delete = new DelegateCommand(
					RemoveRoom, _treeViewVM.DiagramVM.UserCanEditDiagram);
				ContextMenuItemViewModel deleteItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_DELETE_ROOM"), delete);
				menuItems.Add(deleteItem);
			}
			DelegateCommand openWindow = new DelegateCommand(
				OpenRFPWindow);
			ContextMenuItemViewModel openItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_OPEN_RDS_WINDOW"), openWindow);
			menuItems.Add(openItem);
		}
		#endregion
		
		#region CommandActions
		
		private void OpenRFPWindow(object param)
		{
			_room.Project.MainWindow.OpenRFPWindow(_room);
		}
		
		private void RemoveRoom(object param)
		{
			_treeViewVM.DiagramVM.RemoveRoom(_room);
		}
		#endregion
		
		
		private void RoomPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Name and Description are the only room properties treated as changing the label;
			// other changes do not refresh it.
			if (e.PropertyName == "Name" || e.PropertyName == "Description") {
				OnPropertyChanged("Label");
			}
		}
	}
}
