// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): links between
// two nodes.
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    public class DiagramLink : DiagramItem
    {
        private LinkShape _shape;
        private DashStyle _strokeDashStyle = DashStyles.Solid;

        /// <summary>A link not yet connected; it takes the diagram's default shape.</summary>
        public DiagramLink(Diagram diagram)
        {
            if (diagram != null)
            {
                _shape = diagram.LinkShape;
                AutoRoute = diagram.RouteLinks;
                Dynamic = diagram.DynamicLinks;
            }
            TextStyle = LinkTextStyle.Center;
        }

        public DiagramLink(Diagram diagram, DiagramNode origin, DiagramNode destination)
            : this(diagram)
        {
            Origin = origin;
            Destination = destination;
        }

        public DiagramLink(DiagramLink prototype, DiagramNode origin, DiagramNode destination)
            : base(prototype)
        {
            _shape = prototype._shape;
            _strokeDashStyle = prototype._strokeDashStyle;
            AutoRoute = prototype.AutoRoute;
            Dynamic = prototype.Dynamic;
            TextStyle = prototype.TextStyle;
            Origin = origin;
            Destination = destination;
        }

        public DiagramNode Origin { get; set; }

        public DiagramNode Destination { get; set; }

        public LinkShape Shape
        {
            get { return _shape; }
            set { _shape = value; Changed(); }
        }

        public DashStyle StrokeDashStyle
        {
            get { return _strokeDashStyle; }
            set { _strokeDashStyle = value; Changed(); }
        }

        public LinkTextStyle TextStyle { get; set; }

        /// <summary>The link is routed around nodes.</summary>
        public bool AutoRoute { get; set; }

        /// <summary>The link's ends follow the node outlines when nodes move.</summary>
        public bool Dynamic { get; set; }

        /// <summary>Start point: the centre of the origin node.</summary>
        public Point StartPoint
        {
            // Here StartPoint is read-only and is always the centre of the origin node. In the
            // real control the start point is the link's first control point, and code can set it.
            get { return Origin == null ? new Point() : Center(Origin.Bounds); }
        }

        /// <summary>End point: the centre of the destination node.</summary>
        public Point EndPoint
        {
            get { return Destination == null ? new Point() : Center(Destination.Bounds); }
        }

        /// <summary>Called when an interactive change of the link ends.</summary>
        protected virtual void CompleteModify(Point end, InteractionState state)
        {
            Changed();
        }

        /// <summary>Ends a change of the link's ends made by code or by the user.</summary>
        internal void EndModify(Point end, InteractionState state) { CompleteModify(end, state); }

        protected override DiagramItemProperties CreateProperties()
        {
            return new DiagramLinkProperties();
        }

        protected override void SaveProperties(DiagramItemProperties props)
        {
            base.SaveProperties(props);
            DiagramLinkProperties p = (DiagramLinkProperties)props;
            p.Shape = _shape;
            p.StrokeDashStyle = _strokeDashStyle;
            p.AutoRoute = AutoRoute;
            p.Dynamic = Dynamic;
        }

        protected override void RestoreProperties(DiagramItemProperties props)
        {
            base.RestoreProperties(props);
            DiagramLinkProperties p = (DiagramLinkProperties)props;
            _shape = p.Shape;
            _strokeDashStyle = p.StrokeDashStyle;
            AutoRoute = p.AutoRoute;
            Dynamic = p.Dynamic;
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteString(_shape.ToString(), "Shape", xmlElement);
            context.WriteDashStyle(_strokeDashStyle, "StrokeDashStyle", xmlElement);
            context.WriteString(TextStyle.ToString(), "TextStyle", xmlElement);
            context.WriteBool(AutoRoute, "AutoRoute", xmlElement);
            context.WriteBool(Dynamic, "Dynamic", xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            string shape = context.ReadString("Shape", xmlElement);
            if (shape != null) _shape = (LinkShape)Enum.Parse(typeof(LinkShape), shape);
            _strokeDashStyle = context.ReadDashStyle("StrokeDashStyle", xmlElement) ?? _strokeDashStyle;
            string textStyle = context.ReadString("TextStyle", xmlElement);
            if (textStyle != null) TextStyle = (LinkTextStyle)Enum.Parse(typeof(LinkTextStyle), textStyle);
            AutoRoute = context.ReadBool("AutoRoute", xmlElement, AutoRoute);
            Dynamic = context.ReadBool("Dynamic", xmlElement, Dynamic);
        }

        private static Point Center(Rect r)
        {
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }
    }
}
