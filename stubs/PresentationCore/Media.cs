// Stand-in for WPF's System.Windows.Media value types at run time under Mono: Color, Colors,
// DashStyle and DashStyles as plain values, with only the members the code calls, so that classes
// holding them (010's RequirementDefinition on the room data sheet's pages, 002's ExcelWrapperBase
// colouring an export's colour column through ColorConverter) load. Nothing draws.

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static bool operator ==(Color color1, Color color2)
        {
            return color1.A == color2.A && color1.R == color2.R && color1.G == color2.G && color1.B == color2.B;
        }

        public static bool operator !=(Color color1, Color color2)
        {
            return !(color1 == color2);
        }

        public override bool Equals(object o)
        {
            return o is Color && this == (Color)o;
        }

        public override int GetHashCode()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
    }

    /// <summary>A colour text ("#RRGGBB", "#AARRGGBB" or a name) as a Color, for the Excel export's colour columns.</summary>
    public sealed class ColorConverter
    {
        public static object ConvertFromString(string value)
        {
            if (value == null) return null;
            System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(value);
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }

    /// <summary>A dash style is told by its instance, as the code compares the shared DashStyles ones.</summary>
    public sealed class DashStyle
    {
    }

    public static class DashStyles
    {
        private static readonly DashStyle solid = new DashStyle(), dash = new DashStyle(), dot = new DashStyle();

        public static DashStyle Solid { get { return solid; } }
        public static DashStyle Dash { get { return dash; } }
        public static DashStyle Dot { get { return dot; } }
    }
}
