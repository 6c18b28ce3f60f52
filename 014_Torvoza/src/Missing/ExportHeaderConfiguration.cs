#pragma warning disable 1591
using global::Vulcan;
using global::Vulcan.Internal;

namespace Torvoza.Galtenix.Classes.Excel
{
    /// <summary>
    /// How the column header rows of an export are drawn: bold, italic, wrapped, row height and
    /// the Excel palette indexes of the border and the fill, and whether an auto filter is set.
    /// </summary>
    public class ExportHeaderConfiguration
    {
        [ClipperCallingConvention(new string[] { })]
        public ExportHeaderConfiguration(params __Usual[] args)
        {
        }

        public virtual bool AddAutoFilter { get; set; }

        public virtual bool Bold { get; set; }

        public virtual bool Italic { get; set; }

        public virtual bool WrapText { get; set; }

        public virtual int BorderColorIndex { get; set; }

        public virtual int InteriorColorIndex { get; set; }

        public virtual int RowHeight { get; set; }
    }
}
#pragma warning restore 1591
