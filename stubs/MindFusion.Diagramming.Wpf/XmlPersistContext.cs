// Stand-in for the MindFusion WPF diagram control (MindFusion.Diagramming.Wpf): reads and writes
// the child elements that hold an item's properties in the diagram XML.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    public class XmlPersistContext
    {
        internal XmlPersistContext(XmlDocument document)
        {
            Document = document;
        }

        public XmlDocument Document { get; private set; }

        public void WriteString(string value, string name, XmlElement parent)
        {
            XmlElement element = Document.CreateElement(name);
            element.InnerText = value ?? "";
            parent.AppendChild(element);
        }

        public string ReadString(string name, XmlElement parent)
        {
            XmlElement element = parent[name];
            return element == null ? null : element.InnerText;
        }

        public void WriteInt(int value, string name, XmlElement parent)
        {
            WriteString(value.ToString(CultureInfo.InvariantCulture), name, parent);
        }

        public int ReadInt(string name, XmlElement parent)
        {
            string text = ReadString(name, parent);
            return string.IsNullOrEmpty(text) ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
        }

        public void WriteDouble(double value, string name, XmlElement parent)
        {
            WriteString(value.ToString("R", CultureInfo.InvariantCulture), name, parent);
        }

        public double ReadDouble(string name, XmlElement parent, double defaultValue)
        {
            string text = ReadString(name, parent);
            return string.IsNullOrEmpty(text) ? defaultValue : double.Parse(text, CultureInfo.InvariantCulture);
        }

        public void WriteBool(bool value, string name, XmlElement parent)
        {
            WriteString(value ? "true" : "false", name, parent);
        }

        public bool ReadBool(string name, XmlElement parent, bool defaultValue)
        {
            string text = ReadString(name, parent);
            return string.IsNullOrEmpty(text) ? defaultValue : text == "true";
        }

        public void WriteRect(Rect value, string name, XmlElement parent)
        {
            XmlElement element = Document.CreateElement(name);
            element.SetAttribute("Left", value.X.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("Top", value.Y.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("Width", value.Width.ToString("R", CultureInfo.InvariantCulture));
            element.SetAttribute("Height", value.Height.ToString("R", CultureInfo.InvariantCulture));
            parent.AppendChild(element);
        }

        public Rect ReadRect(string name, XmlElement parent)
        {
            XmlElement element = parent[name];
            if (element == null) return Rect.Empty;
            return new Rect(
                double.Parse(element.GetAttribute("Left"), CultureInfo.InvariantCulture),
                double.Parse(element.GetAttribute("Top"), CultureInfo.InvariantCulture),
                double.Parse(element.GetAttribute("Width"), CultureInfo.InvariantCulture),
                double.Parse(element.GetAttribute("Height"), CultureInfo.InvariantCulture));
        }

        /// <summary>Only solid brushes are kept, as their colour (#AARRGGBB).</summary>
        public void WriteBrush(Brush brush, string name, XmlElement parent)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid != null) WriteString(solid.Color.ToString(CultureInfo.InvariantCulture), name, parent);
        }

        public Brush ReadBrush(string name, XmlElement parent, Brush defaultValue)
        {
            string text = ReadString(name, parent);
            if (string.IsNullOrEmpty(text)) return defaultValue;
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(text));
        }

        /// <summary>A dash style is written as its dash lengths, e.g. "2 2"; solid is empty.</summary>
        public void WriteDashStyle(DashStyle style, string name, XmlElement parent)
        {
            if (style == null) return;
            WriteString(string.Join(" ", System.Linq.Enumerable.Select(style.Dashes, d => d.ToString("R", CultureInfo.InvariantCulture))), name, parent);
        }

        public DashStyle ReadDashStyle(string name, XmlElement parent)
        {
            string text = ReadString(name, parent);
            if (text == null) return null;
            if (text.Length == 0) return DashStyles.Solid;
            foreach (DashStyle known in new[] { DashStyles.Dash, DashStyles.Dot, DashStyles.DashDot, DashStyles.DashDotDot })
            {
                if (string.Join(" ", System.Linq.Enumerable.Select(known.Dashes, d => d.ToString("R", CultureInfo.InvariantCulture))) == text)
                    return known;
            }
            DoubleCollection dashes = new DoubleCollection();
            foreach (string part in text.Split(' '))
                dashes.Add(double.Parse(part, CultureInfo.InvariantCulture));
            return new DashStyle(dashes, 0);
        }
    }
}
