/*
 * Presents a Project as the top node of the tree view. The node wraps the project and shows its
 * name with a diagram count. Its context menu has one entry that asks the tree's DiagramVM to
 * create a first-level room level under the project. The label is refreshed whenever the project
 * reports a DiagramCount change.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.MVVM;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	/// <summary>
	/// ViewModel for a Project.
	/// </summary>
	public class ProjectItemViewModel : TreeViewItemViewModel
	{
		#region Fields
		
		/// <summary>
		/// Project wrapped by this node; set once in the constructor and returned by both
		/// DataObject and Project.
		/// </summary>
		private readonly Project _project;
		
		#endregion // Fields
		
		#region Constructors
		
		/// <summary>
		/// Passes null as the parent, so this node sits at the top of the tree; the handler
		/// subscribed here keeps the Label binding current.
		/// </summary>
		public ProjectItemViewModel(TreeViewViewModel treeViewVM, Project project) : base (treeViewVM, null, false)
		{
			_project = project;
			((INotifyPropertyChanged)_project).PropertyChanged += new PropertyChangedEventHandler(ProjectPropertyChanged);
		}
		
		#endregion // Constructors
		
		#region Properties
		
		#region DataObject
		public override object DataObject 
		{
            get { return _project; }
        }
        #endregion
		
		#region Label
		public override  string Label 
		{
			get {
				// With no diagrams the bare name is shown; otherwise the count follows after two
				// spaces, e.g. name "Tower" with 3 diagrams gives "Tower  (3)".
				if (_project.DiagramCount == 0)
				{
					return _project.Name;
				}
				else
				{
					StringBuilder stb = new StringBuilder();
					stb.Append(_project.Name);
					stb.Append("  (");
					stb.Append(_project.DiagramCount);
					stb.Append(")");
					return stb.ToString();
				}
			}
		}
		#endregion
		
		public Project Project { 
			get { 
				return _project; 
			} 
		}
		#endregion // Properties
		
		#region ContextMenuItems Creation
		protected override void CreateContextMenuItems(ObservableCollection<ContextMenuItemViewModel> menuItems)
		{
			base.CreateContextMenuItems(menuItems);
			
			// The first entry of RoomLevelStructureNames names the top level, so the list needs at
			// least one entry; it is lowercased for the menu text, e.g. "Building" gives the
			// LANG_NEW text followed by " building".
			string structureName = _treeViewVM.RoomLevelStructureNames[0].ToLower();
			DelegateCommand createConstructiveEntity = new DelegateCommand(
				CreateRoomLevel);
			StringBuilder stb = new StringBuilder();
			stb.Append(Language.Language.GetLang("LANG_NEW"));
			stb.Append(" ");
			stb.Append(structureName);
			ContextMenuItemViewModel createItem = new ContextMenuItemViewModel(stb.ToString(), createConstructiveEntity);
			menuItems.Add(createItem);
		}
		#endregion // ContextMenuItems Creation
		
		#region CommandActions
		
		private void CreateRoomLevel(object param)
		{
			// Passes the project as the parent of the new level, where a room level node passes
			// its own level.
			_treeViewVM.DiagramVM.CreateRoomLevel(_project, null);
		}
		
		#endregion
		
		#region PrivateEventHandlers
		
		private void ProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// DiagramCount is the only project property watched here, so only its changes raise a
			// Label change.
			if (e.PropertyName == "DiagramCount") {
				OnPropertyChanged("Label");
			}
		}
		
		#endregion
	}
}
