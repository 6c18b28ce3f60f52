// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): the diagram
// document. It holds nodes and links, writes them to XML and reads them back (classes are
// registered by name), and renders a simple picture of them (boxes, lines, text) for images
// and printing. Mouse editing of the real control is not reproduced.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using MindFusion.Diagramming.Wpf.Behaviors;

namespace MindFusion.Diagramming.Wpf
{
    public class Diagram : Control
    {
        private static readonly Dictionary<string, Type> _classesByName = new Dictionary<string, Type>();
        private static readonly Dictionary<Type, string> _namesByClass = new Dictionary<Type, string>();
        private static string _clipboard;

        private bool _dirty;
        private bool _loading;
        private int _nextZ;

        static Diagram()
        {
            RegisterItemClass(typeof(ShapeNode), "std:ShapeNode", 1);
            RegisterItemClass(typeof(TextNode), "std:TextNode", 1);
            RegisterItemClass(typeof(TemplatedNode), "std:TemplatedNode", 1);
            RegisterItemClass(typeof(DiagramLink), "std:DiagramLink", 1);
        }

        public Diagram()
        {
            Nodes = new DiagramNodeCollection(this);
            Links = new DiagramLinkCollection(this);
            Selection = new Selection(this);
            UndoManager = new UndoManager();
            PrintOptions = new PrintOptions();
            DocumentPaginator = new DiagramPaginator(this);
            ZoomFactor = 100;
            Bounds = new Rect(0, 0, 800, 600);
            Behavior = Behavior.Modify;
        }

        public event EventHandler<ItemEventArgs> ItemAdded;
        public event EventHandler<NodeEventArgs> NodeDeleted;
        public event EventHandler<NodeEventArgs> NodePasted;
        public event EventHandler<LinkEventArgs> LinkDeleted;
        public event EventHandler<LinkEventArgs> LinkPasted;
        public event EventHandler SelectionChanged;
        public event EventHandler DirtyChanged;

        public DiagramNodeCollection Nodes { get; private set; }
        public DiagramLinkCollection Links { get; private set; }

        /// <summary>All items in drawing order.</summary>
        public IList<DiagramItem> Items
        {
            get { return AllItems().OrderBy(i => i.ZIndex).ToList(); }
        }

        public Selection Selection { get; private set; }

        public DiagramItem ActiveItem
        {
            get { return Selection.ActiveItem; }
            set
            {
                if (value != null && !Selection.Items.Contains(value)) Selection.AddItem(value);
                Selection.ActiveItem = value;
            }
        }

        /// <summary>Set when the diagram changed since the last save or load.</summary>
        public bool Dirty
        {
            get { return _dirty; }
            set
            {
                if (_loading) return;
                bool changed = _dirty != value;
                _dirty = value;
                if (changed && DirtyChanged != null) DirtyChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The document area in document units.</summary>
        public Rect Bounds { get; set; }

        /// <summary>Zoom in percent; 100 shows the document at its size.</summary>
        public double ZoomFactor { get; set; }

        public bool RouteLinks { get; set; }
        public bool DynamicLinks { get; set; }
        public LinkShape LinkShape { get; set; }
        public ArrowHeads LinkHeadShape { get; set; }
        public Behavior Behavior { get; set; }
        public BehaviorBase CustomBehavior { get; set; }
        public UndoManager UndoManager { get; private set; }
        public PrintOptions PrintOptions { get; private set; }
        public DiagramPaginator DocumentPaginator { get; private set; }

        /// <summary>
        /// Registers a node or link class under the element name used in saved XML, so that
        /// LoadFromXml can create it again. The class needs a constructor taking a Diagram or a
        /// constructor without parameters.
        /// </summary>
        public static void RegisterItemClass(Type itemClass, string classId, int classVersion)
        {
            // The classVersion argument is ignored and never stored here, whereas the real control
            // keeps it as the class's serialization version so that a loading item can tell which
            // format version wrote it.
            _classesByName[classId] = itemClass;
            _namesByClass[itemClass] = classId;
        }

        /// <summary>Removes all items.</summary>
        public void ClearAll()
        {
            Selection.Clear();
            while (Links.Count > 0) Links.RemoveAt(Links.Count - 1);
            while (Nodes.Count > 0) Nodes.RemoveAt(Nodes.Count - 1);
            UndoManager.History.Clear();
        }

        /// <summary>Writes the diagram into doc, replacing its content.</summary>
        public void SaveToXml(XmlDocument doc)
        {
            doc.RemoveAll();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("Diagram");
            root.SetAttribute("Version", "1");
            doc.AppendChild(root);
            XmlPersistContext context = new XmlPersistContext(doc);
            context.WriteRect(Bounds, "Bounds", root);
            context.WriteString(LinkShape.ToString(), "LinkShape", root);
            WriteItems(root, context, Nodes.ToList(), Links.ToList());
        }

        /// <summary>Replaces the diagram's items with those saved in doc.</summary>
        public void LoadFromXml(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "Diagram")
                throw new XmlException("The document is not a saved diagram.");
            ClearAll();
            XmlPersistContext context = new XmlPersistContext(doc);
            Rect bounds = context.ReadRect("Bounds", root);
            if (!bounds.IsEmpty) Bounds = bounds;
            string linkShape = context.ReadString("LinkShape", root);
            if (linkShape != null) LinkShape = (LinkShape)Enum.Parse(typeof(LinkShape), linkShape);
            _loading = true;
            try
            {
                List<DiagramItem> items = ReadItems(root, context, new Vector());
                foreach (DiagramItem item in items)
                {
                    if (item is DiagramNode) Nodes.Add((DiagramNode)item);
                    else Links.Add((DiagramLink)item);
                }
            }
            finally
            {
                _loading = false;
            }
            Renumber();
            UndoManager.History.Clear();
            Dirty = false;
        }

        /// <summary>Grows or shrinks Bounds to the items plus margin on each side.</summary>
        public void ResizeToFitItems(double margin)
        {
            if (Nodes.Count == 0) return;
            Rect union = Rect.Empty;
            foreach (DiagramNode node in Nodes) union.Union(node.Bounds);
            union.Inflate(margin, margin);
            Bounds = union;
        }

        /// <summary>Converts a point on the control to document coordinates.</summary>
        public Point ClientToDoc(Point point)
        {
            double scale = ZoomFactor / 100;
            return new Point(point.X / scale + Bounds.X, point.Y / scale + Bounds.Y);
        }

        /// <summary>A picture of the document area with all items.</summary>
        public BitmapSource CreateImage()
        {
            DrawingVisual visual = Render(null);
            int width = Math.Max(1, (int)Math.Ceiling(Bounds.Width));
            int height = Math.Max(1, (int)Math.Ceiling(Bounds.Height));
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }

        /// <summary>Prints the diagram on one page, headed as PrintOptions says.</summary>
        public void Print()
        {
            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                dialog.PrintVisual(Render(PrintOptions.FormatHeader(1)), PrintOptions.DocumentName ?? "");
            }
        }

        /// <summary>Shows the printed page in a window.</summary>
        public void PrintPreview(string title)
        {
            Window window = new Window();
            window.Title = title;
            window.Content = new Image { Source = CreateImage() };
            window.ShowDialog();
        }

        /// <summary>Copies the selected nodes and the links between them.</summary>
        public void CopyToClipboard(bool persistent)
        {
            List<DiagramNode> nodes = Selection.Nodes.ToList();
            List<DiagramLink> links = Links.Where(l => nodes.Contains(l.Origin) && nodes.Contains(l.Destination)).ToList();
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Clipboard");
            doc.AppendChild(root);
            WriteItems(root, new XmlPersistContext(doc), nodes, links);
            // The copy goes into a static string that is shared by every Diagram in this process,
            // not onto the Windows clipboard that the real control uses, so other applications
            // never see it. The persistent argument is ignored; in the real control it decides
            // whether the data stays on the clipboard after the application exits.
            _clipboard = doc.OuterXml;
        }

        public void CutToClipboard(bool persistent)
        {
            CopyToClipboard(persistent);
            foreach (DiagramNode node in Selection.Nodes.ToList()) Nodes.Remove(node);
        }

        /// <summary>Adds copies of the copied items, moved by offset, and selects them.</summary>
        public void PasteFromClipboard(Vector offset)
        {
            if (_clipboard == null) return;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(_clipboard);
            List<DiagramItem> items = ReadItems(doc.DocumentElement, new XmlPersistContext(doc), offset);
            Selection.Clear();
            foreach (DiagramItem item in items)
            {
                if (item is DiagramNode)
                {
                    Nodes.Add((DiagramNode)item);
                    if (NodePasted != null) NodePasted(this, new NodeEventArgs((DiagramNode)item));
                }
                else
                {
                    Links.Add((DiagramLink)item);
                    if (LinkPasted != null) LinkPasted(this, new LinkEventArgs((DiagramLink)item));
                }
                if (item.Parent == this) Selection.AddItem(item);
            }
        }

        internal IEnumerable<DiagramItem> AllItems()
        {
            return Nodes.Cast<DiagramItem>().Concat(Links);
        }

        /// <summary>Numbers the z-order 0, 1, 2, ... keeping the order.</summary>
        internal void Renumber()
        {
            int z = 0;
            foreach (DiagramItem item in AllItems().OrderBy(i => i.ZIndex).ToList()) item.ZIndex = z++;
            _nextZ = z;
            Dirty = true;
        }

        internal void OnItemAdded(DiagramItem item)
        {
            item.Parent = this;
            if (!_loading) item.ZIndex = _nextZ++;
            else _nextZ = Math.Max(_nextZ, item.ZIndex + 1);
            if (item is DiagramNode) ((DiagramNode)item).Added();
            if (_loading) return;
            UndoManager.Record(() => RemoveItem(item), () => AddItem(item));
            Dirty = true;
            if (ItemAdded != null) ItemAdded(this, new ItemEventArgs(item));
        }

        internal void OnItemRemoved(DiagramItem item)
        {
            Selection.RemoveItem(item);
            DiagramNode node = item as DiagramNode;
            if (node != null)
            {
                // A node takes its links with it.
                foreach (DiagramLink link in Links.Where(l => l.Origin == node || l.Destination == node).ToList())
                    Links.Remove(link);
                node.Removed();
                if (NodeDeleted != null) NodeDeleted(this, new NodeEventArgs(node));
            }
            else if (LinkDeleted != null)
            {
                LinkDeleted(this, new LinkEventArgs((DiagramLink)item));
            }
            item.Parent = null;
            UndoManager.Record(() => AddItem(item), () => RemoveItem(item));
            Dirty = true;
        }

        internal void RaiseSelectionChanged()
        {
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        private void AddItem(DiagramItem item)
        {
            if (item is DiagramNode) Nodes.Add((DiagramNode)item);
            else Links.Add((DiagramLink)item);
        }

        private void RemoveItem(DiagramItem item)
        {
            if (item is DiagramNode) Nodes.Remove((DiagramNode)item);
            else Links.Remove((DiagramLink)item);
        }

        private static void WriteItems(XmlElement root, XmlPersistContext context, List<DiagramNode> nodes, List<DiagramLink> links)
        {
            XmlDocument doc = context.Document;
            XmlElement nodesElement = doc.CreateElement("Nodes");
            root.AppendChild(nodesElement);
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlElement element = doc.CreateElement("Node");
                element.SetAttribute("Class", ClassName(nodes[i].GetType()));
                element.SetAttribute("Id", i.ToString(CultureInfo.InvariantCulture));
                nodes[i].Save(element, context);
                nodesElement.AppendChild(element);
            }
            XmlElement linksElement = doc.CreateElement("Links");
            root.AppendChild(linksElement);
            foreach (DiagramLink link in links)
            {
                XmlElement element = doc.CreateElement("Link");
                element.SetAttribute("Class", ClassName(link.GetType()));
                element.SetAttribute("Origin", nodes.IndexOf(link.Origin).ToString(CultureInfo.InvariantCulture));
                element.SetAttribute("Destination", nodes.IndexOf(link.Destination).ToString(CultureInfo.InvariantCulture));
                link.Save(element, context);
                linksElement.AppendChild(element);
            }
        }

        private List<DiagramItem> ReadItems(XmlElement root, XmlPersistContext context, Vector offset)
        {
            List<DiagramItem> items = new List<DiagramItem>();
            Dictionary<string, DiagramNode> nodesById = new Dictionary<string, DiagramNode>();
            XmlElement nodesElement = root["Nodes"];
            if (nodesElement != null)
            {
                foreach (XmlElement element in nodesElement.GetElementsByTagName("Node"))
                {
                    DiagramNode node = (DiagramNode)CreateItem(element.GetAttribute("Class"));
                    node.Load(element, context);
                    if (offset.X != 0 || offset.Y != 0) node.Move(node.Bounds.X + offset.X, node.Bounds.Y + offset.Y);
                    nodesById[element.GetAttribute("Id")] = node;
                    items.Add(node);
                }
            }
            XmlElement linksElement = root["Links"];
            if (linksElement != null)
            {
                foreach (XmlElement element in linksElement.GetElementsByTagName("Link"))
                {
                    DiagramNode origin, destination;
                    // A link whose end nodes are not in the document is left out.
                    if (!nodesById.TryGetValue(element.GetAttribute("Origin"), out origin) ||
                        !nodesById.TryGetValue(element.GetAttribute("Destination"), out destination))
                        continue;
                    DiagramLink link = (DiagramLink)CreateItem(element.GetAttribute("Class"));
                    link.Origin = origin;
                    link.Destination = destination;
                    link.Load(element, context);
                    items.Add(link);
                }
            }
            return items;
        }

        private static string ClassName(Type type)
        {
            string name;
            return _namesByClass.TryGetValue(type, out name) ? name : type.AssemblyQualifiedName;
        }

        private DiagramItem CreateItem(string className)
        {
            Type type;
            if (!_classesByName.TryGetValue(className, out type)) type = Type.GetType(className);
            if (type == null) throw new XmlException("Unknown diagram item class '" + className + "'.");
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo withDiagram = type.GetConstructor(flags, null, new[] { typeof(Diagram) }, null);
            if (withDiagram != null) return (DiagramItem)withDiagram.Invoke(new object[] { this });
            ConstructorInfo plain = type.GetConstructor(flags, null, Type.EmptyTypes, null);
            if (plain == null) throw new XmlException("Diagram item class '" + className + "' has no usable constructor.");
            return (DiagramItem)plain.Invoke(null);
        }

        /// <summary>Draws the items as boxes, lines and text, with an optional header line.</summary>
        private DrawingVisual Render(string header)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, Math.Max(1, Bounds.Width), Math.Max(1, Bounds.Height)));
                dc.PushTransform(new TranslateTransform(-Bounds.X, -Bounds.Y));
                foreach (DiagramItem item in Items)
                {
                    Pen pen = new Pen(item.Stroke ?? Brushes.Black, item.StrokeThickness);
                    DiagramNode node = item as DiagramNode;
                    DiagramLink link = item as DiagramLink;
                    if (node != null)
                    {
                        // Every node is drawn as a plain rectangle, whatever its class or shape,
                        // whereas the real control draws each node's own shape, image and text
                        // formatting.
                        dc.DrawRectangle(node.Brush, pen, node.Bounds);
                        DrawText(dc, node.Text, node.Bounds.TopLeft, node.Bounds.Width);
                    }
                    else if (link != null && link.Origin != null && link.Destination != null)
                    {
                        pen.DashStyle = link.StrokeDashStyle ?? DashStyles.Solid;
                        // Every link is drawn as one straight line from node centre to node
                        // centre, with no arrowheads. Shape, AutoRoute and LinkHeadShape do not
                        // change this, whereas the real control draws the link's segments, routed
                        // path and arrowheads.
                        dc.DrawLine(pen, link.StartPoint, link.EndPoint);
                        Point middle = new Point((link.StartPoint.X + link.EndPoint.X) / 2, (link.StartPoint.Y + link.EndPoint.Y) / 2);
                        DrawText(dc, link.Text, middle, 200);
                    }
                }
                dc.Pop();
                if (!string.IsNullOrEmpty(header)) DrawText(dc, header, new Point(4, 4), Math.Max(1, Bounds.Width));
            }
            return visual;
        }

        private static void DrawText(DrawingContext dc, string text, Point at, double width)
        {
            if (string.IsNullOrEmpty(text)) return;
            FormattedText formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 12, Brushes.Black);
            formatted.MaxTextWidth = Math.Max(1, width);
            dc.DrawText(formatted, at);
        }
    }

    /// <summary>Pages the printed diagram: one page when it has items.</summary>
    public class DiagramPaginator
    {
        private readonly Diagram _diagram;

        internal DiagramPaginator(Diagram diagram)
        {
            _diagram = diagram;
        }

        public int PageCount
        {
            get { return _diagram.Nodes.Count > 0 || _diagram.Links.Count > 0 ? 1 : 0; }
        }
    }
}
