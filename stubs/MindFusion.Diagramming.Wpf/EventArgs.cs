// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): event arguments
// the diagram raises for its items.
using System;

namespace MindFusion.Diagramming.Wpf
{
    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(DiagramItem item) { Item = item; }
        public DiagramItem Item { get; private set; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(DiagramNode node) { Node = node; }
        public DiagramNode Node { get; private set; }
    }

    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(DiagramLink link) { Link = link; }
        public DiagramLink Link { get; private set; }
    }

    /// <summary>Asks a handler whether an interactive action may go on.</summary>
    public class ValidationEventArgs : EventArgs
    {
        /// <summary>Set to refuse the action at its end.</summary>
        public bool Cancel { get; set; }

        public bool DragCancelled { get; private set; }

        public AdjustmentHandles AdjustmentHandle { get; set; }

        /// <summary>Stops the current drag at once.</summary>
        public void CancelDrag()
        {
            DragCancelled = true;
            Cancel = true;
        }
    }

    public class NodeValidationEventArgs : ValidationEventArgs
    {
        public NodeValidationEventArgs(DiagramNode node) { Node = node; }
        public DiagramNode Node { get; private set; }
    }

    public class LinkValidationEventArgs : ValidationEventArgs
    {
        public LinkValidationEventArgs(DiagramLink link, DiagramNode origin, DiagramNode destination)
        {
            Link = link;
            Origin = origin;
            Destination = destination;
        }

        public DiagramLink Link { get; private set; }
        public DiagramNode Origin { get; private set; }
        public DiagramNode Destination { get; private set; }
    }
}
