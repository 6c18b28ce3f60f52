/*
 * Drawing behaviour in which drawn nodes are plain TextNodes, built without the project or model
 * diagram, and links are RequirementLinks on the library's diagram.
 */
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    public class TextBehaviour : BaseBehaviour
    {
        public TextBehaviour(Project p, Model.Diagram model_diagram, MindFusion.Diagramming.Wpf.Diagram control)
            : base(p, model_diagram, control)
        {

        }

        protected override DiagramLink CreateLink()
        {
            return new RequirementLink(base.Diagram);
        }

        protected override DiagramNode CreateNode()
        {
            return new TextNode();
        }
    }
}
