// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): the items a
// diagram holds (nodes and links), kept as plain objects with their properties.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>Snapshot of an item's properties (used by undo and by subclasses).</summary>
    public class DiagramItemProperties
    {
        internal string Text;
        internal Brush Brush;
        internal Brush Stroke;
        internal double StrokeThickness;
        internal object Tag;
    }

    public class DiagramNodeProperties : DiagramItemProperties
    {
        internal Rect Bounds;
    }

    public class DiagramLinkProperties : DiagramItemProperties
    {
        internal LinkShape Shape;
        internal DashStyle StrokeDashStyle;
        internal bool AutoRoute;
        internal bool Dynamic;
    }

    /// <summary>Base of every node and link.</summary>
    public abstract class DiagramItem
    {
        private string _text = "";
        private Brush _brush;
        private Brush _stroke;
        private double _strokeThickness = 1;

        protected DiagramItem()
        {
        }

        protected DiagramItem(DiagramItem prototype)
        {
            _text = prototype._text;
            _brush = prototype._brush;
            _stroke = prototype._stroke;
            _strokeThickness = prototype._strokeThickness;
            Tag = prototype.Tag;
        }

        /// <summary>The diagram the item belongs to; null until it is added.</summary>
        public Diagram Parent { get; internal set; }

        public string Text
        {
            get { return _text; }
            set { _text = value; Changed(); }
        }

        public Brush Brush
        {
            get { return _brush; }
            set { _brush = value; Changed(); }
        }

        public Brush Stroke
        {
            get { return _stroke; }
            set { _stroke = value; Changed(); }
        }

        public double StrokeThickness
        {
            get { return _strokeThickness; }
            set { _strokeThickness = value; Changed(); }
        }

        /// <summary>Any object of the application; a string tag is kept in the XML.</summary>
        public object Tag { get; set; }

        /// <summary>Drawing order; higher is drawn later (on top).</summary>
        public int ZIndex { get; set; }

        public void ZTop()
        {
            if (Parent == null) return;
            ZIndex = Parent.AllItems().Max(i => i.ZIndex) + 1;
            Parent.Renumber();
        }

        public void ZBottom()
        {
            if (Parent == null) return;
            ZIndex = Parent.AllItems().Min(i => i.ZIndex) - 1;
            Parent.Renumber();
        }

        /// <summary>Swaps places with the next item above.</summary>
        public void ZLevelUp()
        {
            if (Parent == null) return;
            DiagramItem above = Parent.AllItems().Where(i => i.ZIndex > ZIndex).OrderBy(i => i.ZIndex).FirstOrDefault();
            if (above == null) return;
            int z = above.ZIndex;
            above.ZIndex = ZIndex;
            ZIndex = z;
            Parent.Renumber();
        }

        /// <summary>Swaps places with the next item below.</summary>
        public void ZLevelDown()
        {
            if (Parent == null) return;
            DiagramItem below = Parent.AllItems().Where(i => i.ZIndex < ZIndex).OrderByDescending(i => i.ZIndex).FirstOrDefault();
            if (below == null) return;
            int z = below.ZIndex;
            below.ZIndex = ZIndex;
            ZIndex = z;
            Parent.Renumber();
        }

        protected virtual DiagramItemProperties CreateProperties()
        {
            return new DiagramItemProperties();
        }

        protected virtual void SaveProperties(DiagramItemProperties props)
        {
            props.Text = _text;
            props.Brush = _brush;
            props.Stroke = _stroke;
            props.StrokeThickness = _strokeThickness;
            props.Tag = Tag;
        }

        protected virtual void RestoreProperties(DiagramItemProperties props)
        {
            _text = props.Text;
            _brush = props.Brush;
            _stroke = props.Stroke;
            _strokeThickness = props.StrokeThickness;
            Tag = props.Tag;
            Changed();
        }

        /// <summary>Writes the item's properties as children of xmlElement.</summary>
        protected virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            context.WriteString(_text, "Text", xmlElement);
            context.WriteBrush(_brush, "Brush", xmlElement);
            context.WriteBrush(_stroke, "Stroke", xmlElement);
            context.WriteDouble(_strokeThickness, "StrokeThickness", xmlElement);
            context.WriteInt(ZIndex, "ZIndex", xmlElement);
            if (Tag is string) context.WriteString((string)Tag, "Tag", xmlElement);
        }

        /// <summary>Reads back what SaveToXml wrote.</summary>
        protected virtual void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            _text = context.ReadString("Text", xmlElement) ?? "";
            _brush = context.ReadBrush("Brush", xmlElement, _brush);
            _stroke = context.ReadBrush("Stroke", xmlElement, _stroke);
            _strokeThickness = context.ReadDouble("StrokeThickness", xmlElement, 1);
            ZIndex = context.ReadInt("ZIndex", xmlElement);
            string tag = context.ReadString("Tag", xmlElement);
            if (tag != null) Tag = tag;
        }

        internal void Save(XmlElement xmlElement, XmlPersistContext context) { SaveToXml(xmlElement, context); }
        internal void Load(XmlElement xmlElement, XmlPersistContext context) { LoadFromXml(xmlElement, context); }

        internal DiagramItemProperties TakeSnapshot()
        {
            DiagramItemProperties props = CreateProperties();
            SaveProperties(props);
            return props;
        }

        internal void ApplySnapshot(DiagramItemProperties props) { RestoreProperties(props); }

        /// <summary>Marks the owning diagram as changed.</summary>
        protected void Changed()
        {
            if (Parent != null) Parent.Dirty = true;
        }
    }
}
