/*
 * Drawing behaviour in which each node drawn by the user becomes a RoomNode tied to the model
 * diagram, and each link becomes a RequirementLink on the library's diagram.
 */
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class RoomBehaviour : BaseBehaviour
    {
        public RoomBehaviour(Project p, Model.Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control)
            : base(p, model_diagram, control)
        {

        }

        protected override DiagramLink CreateLink()
        {
            return new RequirementLink(base.Diagram);
        }

        /// <summary>
        /// The node gets the model diagram, not the WPF control.
        /// </summary>
        protected override DiagramNode CreateNode()
        {
            return new RoomNode(this._model_diagram);
        }
    }
}
