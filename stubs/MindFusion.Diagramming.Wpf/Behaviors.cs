// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): custom mouse
// behaviours (namespace MindFusion.Diagramming.Wpf.Behaviors). The stand-in does no mouse
// handling; a behaviour says which node and link a drag creates.
namespace MindFusion.Diagramming.Wpf.Behaviors
{
    public abstract class BehaviorBase
    {
        protected BehaviorBase(Diagram diagram)
        {
            Diagram = diagram;
        }

        public Diagram Diagram { get; private set; }
    }

    /// <summary>Drawing on empty space creates a node; drawing from a node creates a link.</summary>
    public class LinkNodesBehavior : BehaviorBase
    {
        public LinkNodesBehavior(Diagram diagram)
            : base(diagram)
        {
        }

        protected virtual DiagramLink CreateLink()
        {
            return new DiagramLink(Diagram);
        }

        protected virtual DiagramNode CreateNode()
        {
            return new ShapeNode(Diagram);
        }

        /// <summary>The node a drag on empty space would create.</summary>
        public DiagramNode NewNode()
        {
            return CreateNode();
        }

        /// <summary>The link a drag from a node would create.</summary>
        public DiagramLink NewLink()
        {
            return CreateLink();
        }
    }
}
