/*
 * Tracks what the graph editor is focused on, which is a project, a room level or a room. From
 * that it derives a caption, the name and level of new diagrams, and whose diagram count is
 * adjusted. Setting CurrentObject is what switches ContextType, so set it before using the other
 * members; ContextType starts as Project.
 */
#region Using
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
#endregion

namespace Torvoza.Galtenix.Graph.Model {
	public class EditorContext {
		public enum ContextTypes { Function = 0, Project = 1, Room = 2 };
		private object _currentObject;

		public EditorContext() {
			ContextType = ContextTypes.Project;
		}

		public string Caption {
			get {
				switch(ContextType) {
					case ContextTypes.Function:
						// A level shows its Label here but its Name in GetCurrentObjectName.
						return ((RoomLevel)_currentObject).Label;
					case ContextTypes.Project:
						return ((Project)_currentObject).Name;
					default:
						return "";
				}
			}
		}

		public ContextTypes ContextType { get; private set; }

		public object CurrentObject {
			get {
				return _currentObject;
			}
			set {
				_currentObject = value;
				// An object of any other type is stored but leaves ContextType at its previous
				// value.
				if(_currentObject is Project) {
					ContextType = ContextTypes.Project;
				} else if(_currentObject is RoomLevel) {
					ContextType = ContextTypes.Function;
				} else if(_currentObject is Room) {
					ContextType = ContextTypes.Room;
				}
			}
		}

		public Diagram CreateDiagram(Project project) {
			Diagram d = new Diagram(project);
			if(ContextType == ContextTypes.Function) {
				RoomLevel l = (RoomLevel)_currentObject;
				d.LevelID = l.ID;
			}
            // A Room context gives an empty suffix, so the name is the localized text followed by
            // a trailing space.
            d.Name = Language.Language.GetLang("LANG_NEW_DIAGRAM") + " " + GetCurrentObjectName();
			d.Description = Language.Language.GetLang("LANG_DESCRIPTION");
			return d;
		}

		public string GetCurrentObjectName() {
			if(CurrentObject == null) return "";
			switch(ContextType) {
				case ContextTypes.Function:
					return ((RoomLevel)_currentObject).Name;
				case ContextTypes.Project:
					return ((Project)_currentObject).Name;
				default:
					return "";
			}
		}

		public void ChangeDiagramCountForCurrentObject(int amount) {
			switch(ContextType) {
				case ContextTypes.Function:
					((RoomLevel)_currentObject).DiagramCount += amount;
					break;
				case ContextTypes.Project:
					((Project)_currentObject).DiagramCount += amount;
					break;
			}
		}
	}
}
