/*
 * Drawing behaviour in which each drawn node is a RoomLevelNode wrapping a newly made RoomLevel
 * for the project, and each link is a RequirementLink on the library's diagram.
 */
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class RoomLevelBehaviour : BaseBehaviour
    {
        public RoomLevelBehaviour(Project p, Model.Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control) 
            : base(p, model_diagram, control)
        {

        }

        protected override DiagramLink CreateLink()
        {
            return new RequirementLink(base.Diagram);
        }

        protected override DiagramNode CreateNode()
        {
            // A fresh RoomLevel is built for every node, with zero and empty-string arguments and
            // the current project.
            RoomLevel newRoomLevel = new RoomLevel(0, "", this._project, "", 0);
            return new RoomLevelNode(this._model_diagram, newRoomLevel);
        }
    }
}
