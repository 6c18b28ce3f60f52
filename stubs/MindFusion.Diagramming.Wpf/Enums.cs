// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): a plain
// replacement that holds nodes, links and their properties as objects and writes and reads the
// diagram XML; it draws nothing on screen. Enumerations and small value types.
using System;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>What a mouse drag on the diagram does.</summary>
    public enum Behavior { Modify, DrawShapes, DrawLinks, LinkShapes, Custom, DoNothing }

    /// <summary>The form of a link's segments.</summary>
    public enum LinkShape { Polyline, Bezier, Cascading }

    /// <summary>How a link's text is placed.</summary>
    public enum LinkTextStyle { Center, Follow, Rotate, OverLongestSegment }

    /// <summary>The shape drawn at the end of a link.</summary>
    public enum ArrowHeads { None, Triangle, PointerArrow, Arrow }

    /// <summary>The selection handles by which a node may be moved or resized.</summary>
    [Flags]
    public enum AdjustmentHandles
    {
        None = 0,
        ResizeTopLeft = 1,
        ResizeTopRight = 2,
        ResizeBottomRight = 4,
        ResizeBottomLeft = 8,
        ResizeTopCenter = 16,
        ResizeMiddleRight = 32,
        ResizeBottomCenter = 64,
        ResizeMiddleLeft = 128,
        Move = 256,
        Rotate = 512,
        All = 1023
    }

    /// <summary>State of an interactive drag, passed to CompleteModify.</summary>
    public class InteractionState
    {
        public AdjustmentHandles AdjustmentHandle { get; set; }
    }

    /// <summary>A point where links may attach, in percent of the node's bounds.</summary>
    public class AnchorPoint
    {
        public AnchorPoint(double x, double y, bool allowIncoming, bool allowOutgoing)
        {
            X = x;
            Y = y;
            AllowIncoming = allowIncoming;
            AllowOutgoing = allowOutgoing;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public bool AllowIncoming { get; set; }
        public bool AllowOutgoing { get; set; }
    }

    /// <summary>A set of anchor points shared by one or more nodes.</summary>
    public class AnchorPattern
    {
        public AnchorPattern(AnchorPoint[] points)
        {
            Points = new System.Collections.Generic.List<AnchorPoint>(points);
        }

        public System.Collections.Generic.List<AnchorPoint> Points { get; private set; }
    }

    /// <summary>Page header settings used by Print and PrintPreview.</summary>
    public class PrintOptions
    {
        public string DocumentName { get; set; }
        /// <summary>%D is replaced by DocumentName, %P by the page number.</summary>
        public string HeaderFormat { get; set; }

        internal string FormatHeader(int page)
        {
            return (HeaderFormat ?? "").Replace("%D", DocumentName ?? "").Replace("%P", page.ToString());
        }
    }
}
