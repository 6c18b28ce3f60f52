// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): nodes (a
// rectangle in document coordinates with text, brush and pen).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    public abstract class DiagramNode : DiagramItem
    {
        private Rect _bounds = new Rect(0, 0, 30, 20);

        protected DiagramNode()
        {
            EnabledHandles = AdjustmentHandles.All;
        }

        protected DiagramNode(DiagramNode prototype)
            : base(prototype)
        {
            _bounds = prototype._bounds;
            EnabledHandles = prototype.EnabledHandles;
            AnchorPattern = prototype.AnchorPattern;
        }

        /// <summary>Position and size in document coordinates. A new size calls OnSizeChanged.</summary>
        public Rect Bounds
        {
            get { return _bounds; }
            set
            {
                bool sizeChanged = value.Size != _bounds.Size;
                _bounds = value;
                Changed();
                if (sizeChanged) OnSizeChanged();
            }
        }

        public Size Size
        {
            get { return _bounds.Size; }
        }

        public AnchorPattern AnchorPattern { get; set; }

        public AdjustmentHandles EnabledHandles { get; set; }

        /// <summary>Links that start or end at this node.</summary>
        public IEnumerable<DiagramLink> GetAllLinks()
        {
            if (Parent == null) return Enumerable.Empty<DiagramLink>();
            return Parent.Links.Where(l => l.Origin == this || l.Destination == this).ToList();
        }

        public void Resize(double width, double height)
        {
            Bounds = new Rect(_bounds.X, _bounds.Y, width, height);
        }

        public void Move(double x, double y)
        {
            Bounds = new Rect(x, y, _bounds.Width, _bounds.Height);
        }

        /// <summary>Called after the node was added to a diagram.</summary>
        protected virtual void OnAdd()
        {
        }

        /// <summary>Called after the node was removed from its diagram.</summary>
        protected virtual void OnRemove()
        {
        }

        /// <summary>Called whenever the size of Bounds changes.</summary>
        protected virtual void OnSizeChanged()
        {
        }

        internal void Added() { OnAdd(); }
        internal void Removed() { OnRemove(); }

        protected override DiagramItemProperties CreateProperties()
        {
            return new DiagramNodeProperties();
        }

        protected override void SaveProperties(DiagramItemProperties props)
        {
            base.SaveProperties(props);
            ((DiagramNodeProperties)props).Bounds = _bounds;
        }

        protected override void RestoreProperties(DiagramItemProperties props)
        {
            base.RestoreProperties(props);
            Bounds = ((DiagramNodeProperties)props).Bounds;
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteRect(_bounds, "Bounds", xmlElement);
            context.WriteInt((int)EnabledHandles, "EnabledHandles", xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            Rect bounds = context.ReadRect("Bounds", xmlElement);
            // The stored size is taken as it is, without OnSizeChanged: a loaded node keeps the
            // size it was saved with.
            if (!bounds.IsEmpty) _bounds = bounds;
            string handles = context.ReadString("EnabledHandles", xmlElement);
            if (handles != null) EnabledHandles = (AdjustmentHandles)int.Parse(handles);
        }
    }

    /// <summary>A node whose look comes from a WPF template; here a plain node.</summary>
    public class TemplatedNode : DiagramNode
    {
        public TemplatedNode()
        {
        }

        public TemplatedNode(TemplatedNode prototype)
            : base(prototype)
        {
        }
    }

    /// <summary>A node drawn as one of the predefined shapes.</summary>
    public class ShapeNode : DiagramNode
    {
        private Shape _shape = Shape.FromId("Rectangle");

        public ShapeNode()
        {
            TextAlignment = TextAlignment.Center;
            TextVerticalAlignment = AlignmentY.Center;
        }

        public ShapeNode(Diagram diagram)
            : this()
        {
        }

        public ShapeNode(ShapeNode prototype)
            : base(prototype)
        {
            _shape = prototype._shape;
            TextAlignment = prototype.TextAlignment;
            TextVerticalAlignment = prototype.TextVerticalAlignment;
        }

        public Shape Shape
        {
            get { return _shape; }
            set { _shape = value; Changed(); }
        }

        public TextAlignment TextAlignment { get; set; }

        public AlignmentY TextVerticalAlignment { get; set; }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            if (_shape != null) context.WriteString(_shape.Id, "Shape", xmlElement);
            context.WriteString(TextAlignment.ToString(), "TextAlignment", xmlElement);
            context.WriteString(TextVerticalAlignment.ToString(), "TextVerticalAlignment", xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            string shape = context.ReadString("Shape", xmlElement);
            if (shape != null) _shape = Shape.FromId(shape);
            string align = context.ReadString("TextAlignment", xmlElement);
            if (align != null) TextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), align);
            string valign = context.ReadString("TextVerticalAlignment", xmlElement);
            if (valign != null) TextVerticalAlignment = (AlignmentY)Enum.Parse(typeof(AlignmentY), valign);
        }
    }

    /// <summary>A node that shows only its text (no frame, transparent).</summary>
    public class TextNode : ShapeNode
    {
        public TextNode()
        {
            Brush = Brushes.Transparent;
            Stroke = Brushes.Transparent;
            Resize(100, 30);
        }

        public TextNode(TextNode prototype)
            : base(prototype)
        {
        }
    }

    /// <summary>A predefined node outline, known by its id.</summary>
    public class Shape
    {
        private static readonly List<Shape> _shapes = new List<Shape>
        {
            new Shape("Rectangle"), new Shape("RoundRect"), new Shape("Ellipse"), new Shape("Decision"),
            new Shape("Cylinder"), new Shape("Document"), new Shape("Triangle"), new Shape("Hexagon")
        };

        public Shape(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        /// <summary>All predefined shapes.</summary>
        public static IList<Shape> Shapes
        {
            get { return _shapes; }
        }

        /// <summary>The predefined shape with this id, or a new one of that id.</summary>
        public static Shape FromId(string id)
        {
            return _shapes.FirstOrDefault(s => s.Id == id) ?? new Shape(id);
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
