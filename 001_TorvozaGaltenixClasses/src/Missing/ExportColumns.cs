using Vulcan;

namespace Torvoza.Galtenix.Classes.Excel
{
    /// <summary>
    /// One column of an Excel export: the attribute it writes and the header labels above it.
    /// </summary>
    public abstract class ExportColumn
    {
        protected ExportAttribute oExportAttribute;

        public ExportColumn(ExportAttribute oExportAttribute)
        {
            this.oExportAttribute = oExportAttribute;
        }

        public virtual ExportAttribute ExportAttribute
        {
            get
            {
                return oExportAttribute;
            }
        }

        /// <summary>The format the column's cells get (the attribute's format type, e.g. "C", "N", "DT").</summary>
        public virtual string ColumnFormat
        {
            get
            {
                return oExportAttribute.FormatType;
            }
        }

        /// <summary>
        /// Adds this column's label to each header row of aHeaderLabels (an array of rows, each an
        /// array with one label per column); the attribute's own label goes in the last row.
        /// </summary>
        public abstract void AddHeaderLabels(__Array aHeaderLabels);

        protected static void _AddToRow(__Array aHeaderLabels, int nRow, string cLabel)
        {
            VulcanRTFuncs.Functions.AAdd((__Array)aHeaderLabels.__GetElement(nRow - 1), cLabel ?? "");
        }
    }

    /// <summary>A column of one of the module's own attributes, headed by the module's name.</summary>
    public class ExportColumnAttribute : ExportColumn
    {
        protected string cModuleName;

        public ExportColumnAttribute(ExportAttribute oAttribute, string cModuleName) : base(oAttribute)
        {
            this.cModuleName = cModuleName;
        }

        public override void AddHeaderLabels(__Array aHeaderLabels)
        {
            int nRows = (int)VulcanRTFuncs.Functions.ALen(aHeaderLabels);
            _AddToRow(aHeaderLabels, 1, cModuleName);
            for (int nRow = 2; nRow < nRows; nRow++)
            {
                _AddToRow(aHeaderLabels, nRow, "");
            }
            _AddToRow(aHeaderLabels, nRows, oExportAttribute.Label);
        }
    }

    /// <summary>
    /// A column of a dynamic data field, headed by the field's flag, group and group element
    /// over the field's label.
    /// </summary>
    public class ExportColumnDynGUI : ExportColumn
    {
        public ExportColumnDynGUI(DynamicExportAttribute oAttribute) : base(oAttribute)
        {
        }

        public override void AddHeaderLabels(__Array aHeaderLabels)
        {
            int nRows = (int)VulcanRTFuncs.Functions.ALen(aHeaderLabels);
            FieldCache oField = ((DynamicExportAttribute)oExportAttribute).FieldCache;
            GroupElementCache oElement = oField == null ? null : oField.GroupElement;
            string cFlag = oElement == null ? "" : oElement.Group.Flag.Name;
            string cGroup = oElement == null ? "" : oElement.Group.Label;
            string cElement = oElement == null ? "" : oElement.Label;
            if (nRows >= 4)
            {
                _AddToRow(aHeaderLabels, 1, cFlag);
                _AddToRow(aHeaderLabels, 2, cGroup);
                _AddToRow(aHeaderLabels, 3, cElement);
                for (int nRow = 4; nRow < nRows; nRow++)
                {
                    _AddToRow(aHeaderLabels, nRow, "");
                }
            }
            else
            {
                _AddToRow(aHeaderLabels, 1, cFlag);
            }
            _AddToRow(aHeaderLabels, nRows, oExportAttribute.Label);
        }
    }

    /// <summary>A choice the user made for an export (e.g. a restriction), for one kind of exporter.</summary>
    public class ExportOption
    {
        protected string cLabel;
        protected object oValue;
        protected ExporterType oExporterType;

        public ExportOption(string cLabel, object oValue, ExporterType oExporterType)
        {
            this.cLabel = cLabel;
            this.oValue = oValue;
            this.oExporterType = oExporterType;
        }

        public virtual string Label
        {
            get
            {
                return cLabel;
            }
        }

        public virtual object Value
        {
            get
            {
                return oValue;
            }
        }

        public virtual ExporterType ExporterType
        {
            get
            {
                return oExporterType;
            }
        }
    }
}
