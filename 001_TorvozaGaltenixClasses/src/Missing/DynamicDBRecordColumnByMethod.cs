using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>A list column of a dynamic data field whose value is got with a method of the row's item.</summary>
    public class DynamicDBRecordColumnByMethod : AbstractDynamicDBRecordColumnByMethod
    {
        public DynamicDBRecordColumnByMethod(FieldCache oField, string cTablePrefix, string cJoin, __Symbol sMethodName)
            : base(oField, cTablePrefix, cJoin, sMethodName)
        {
        }
    }
}

namespace Torvoza.Galtenix.Classes
{
    /// <summary>How a list column shows a dynamic data field: width, column type and the stored value's column.</summary>
    internal static class DynamicDataColumnParts
    {
        internal static int Width(FieldCache oField)
        {
            return oField.Width > 0 ? oField.Width : 10;
        }

        /// <summary>Field types N (number), l (logical) and P (date) become N, L and D; others are text.</summary>
        internal static string Type(FieldCache oField)
        {
            switch (oField.Type)
            {
                case "N":
                    return "N";
                case "l":
                    return "L";
                case "P":
                    return "D";
                default:
                    return "C";
            }
        }

        /// <summary>The data row's column that holds the field's value, under the table alias cAlias.</summary>
        internal static string DataColumn(FieldCache oField, string cAlias)
        {
            switch (oField.Type)
            {
                case "N":
                    return cAlias + ".numeric_data";
                case "l":
                    return cAlias + ".logical_data";
                default:
                    return cAlias + ".text_data";
            }
        }
    }
}
