/*
 * Tree node for a room level, which holds either further levels or rooms. The label carries the
 * diagram count. The context menu takes its wording from the tree's RoomLevelStructureNames,
 * indexed by the level's Depth, to name this level and the one below it. Menu commands forward to
 * the tree's DiagramVM, gated by UserCanEditDiagram, or open the function program in the main
 * window. Any property change of the level refreshes the label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;
using Torvoza.Galtenix.Language;
using System.Collections.ObjectModel;
using System.Text;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	/// <summary>
	/// ViewModel for a RoomLevel
	/// </summary> 
	class RoomLevelItemViewModel : TreeViewItemViewModel
	{
		#region Fields
		
		private readonly RoomLevel	_roomLevel;
		
		#endregion
 		
		#region Constructors
		
		public RoomLevelItemViewModel( TreeViewViewModel treeViewVM, TreeViewItemViewModel parent, RoomLevel roomLevel) : base (treeViewVM, parent, false)
		{
			this._roomLevel = roomLevel;
			_roomLevel.PropertyChanged += new PropertyChangedEventHandler(RoomLevelPropertyChanged);
		}
		
		#endregion
		#region Properties 
		
		#region DataObject
		public override object DataObject 
		{
            get { return _roomLevel; }
        }
        #endregion
		#region Label
		public override  string Label 
		{
			get {
				// Same pattern as the project node, e.g. label "Floor 1" with 2 diagrams gives
				// "Floor 1  (2)".
				if (_roomLevel.DiagramCount == 0)
				{
					return _roomLevel.Label;
				}
				else
				{
					StringBuilder stb = new StringBuilder();
					stb.Append(_roomLevel.Label);
					stb.Append("  (");
					stb.Append(_roomLevel.DiagramCount);
					stb.Append(")");
					return stb.ToString();
				}
			}
		}
		#endregion
		
		public RoomLevel RoomLevel { 
			get { 
				return _roomLevel; 
			} 
		}
		#endregion
		
		#region ContextMenuItems Creation
		protected override void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
		{
			base.CreateContextMenuItems(menuItems);
			IList<string> structureNames = _treeViewVM.RoomLevelStructureNames;
			// Depth is used as 1-based: index Depth - 1 names this level, so Depth must be at
			// least 1 and no larger than the list length. E.g. with names Building, Floor, Wing
			// and Depth 2, this gives "floor".
			string nextLevelName = structureNames[_roomLevel.Depth - 1].ToLower();
			
			// A sub-level can be created only when a deeper structure name exists and the level
			// holds no rooms. With the names above, Depth 2 offers "wing", while Depth 3 offers
			// nothing because 3 is not less than 3.
			if (structureNames.Count > _roomLevel.Depth && !ContainsRoomItem())
			{
				string containedLevel = structureNames[_roomLevel.Depth].ToLower();
				DelegateCommand createConstructiveEntity = new DelegateCommand(
					CreateRoomLevel, _treeViewVM.DiagramVM.UserCanEditDiagram);
				ContextMenuItemViewModel createItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_NEW")+" "+containedLevel, createConstructiveEntity);
				menuItems.Add(createItem);
			}
			DelegateCommand edit = new DelegateCommand(
				EditRoomLevel, _treeViewVM.DiagramVM.UserCanEditDiagram);
			ContextMenuItemViewModel editItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_EDIT")+" "+nextLevelName, edit);
			menuItems.Add(editItem);
			
			// Deletion is offered only for a level with no children that is not used in the
			// current diagram.
			if (_children.Count == 0 && !_isUsedInCurrentDiagram)
			{
				DelegateCommand delete = new DelegateCommand(
					RemoveRoomLevel, _treeViewVM.DiagramVM.UserCanEditDiagram);
				ContextMenuItemViewModel deleteItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_DELETE")+" "+nextLevelName, delete);
				menuItems.Add(deleteItem);
			}
			
			// Rooms can be added only while the level has no sub-level children; together with the
			// check above, this keeps a level's children to one kind when added through this menu.
			if (!ContainsRoomLevelItem())
			{
				DelegateCommand createRoom = new DelegateCommand(
					CreateRoom, _treeViewVM.DiagramVM.UserCanEditDiagram);
				ContextMenuItemViewModel createItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_ADD_ROOM"), createRoom);
				menuItems.Add(createItem);
			}
			DelegateCommand openWindow = new DelegateCommand(
				OpenFunctionProgram);
			ContextMenuItemViewModel openItem = new ContextMenuItemViewModel(Language.Language.GetLang("LANG_OPEN_FUNCTION_PROGRAM"), openWindow);
			menuItems.Add(openItem);
		}
		
		/// <summary>
		/// Scans direct children only; an empty list returns false at once.
		/// </summary>
		private bool ContainsRoomItem()
		{
			if (_children.Count == 0)
			{
				return false;
			}
			else
			{
				foreach (TreeViewItemViewModel i in _children)
				{
					if (i is RoomItemViewModel)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Same scan as ContainsRoomItem, looking for child levels instead of rooms.
		/// </summary>
		private bool ContainsRoomLevelItem()
		{
			if (_children.Count == 0)
			{
				return false;
			}
			else
			{
				foreach (TreeViewItemViewModel i in _children)
				{
					if (i is RoomLevelItemViewModel)
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion
		
		#region CommandActions
		
		private void CreateRoom(object param)
		{
			_treeViewVM.DiagramVM.CreateRoom(_roomLevel, null);
		}
		
		private void CreateRoomLevel(object param)
		{
			// Passes this level as the parent of the new one, where the project node passes the
			// project.
			_treeViewVM.DiagramVM.CreateRoomLevel(_roomLevel, null);
		}
		
		private void EditRoomLevel(object param)
		{
			_treeViewVM.DiagramVM.EditRoomLevel(_roomLevel);
		}
		
		private void OpenFunctionProgram(object param)
		{
            _roomLevel.Project.MainWindow.OpenFunctionProgram(_roomLevel);
		}
		
		private void RemoveRoomLevel(object param)
		{
			_treeViewVM.DiagramVM.RemoveRoomLevel(_roomLevel);
		}
		#endregion
		
		
		private void RoomLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every property change of the level refreshes the label, whatever property changed.
			OnPropertyChanged("Label");
		}
	}
}
