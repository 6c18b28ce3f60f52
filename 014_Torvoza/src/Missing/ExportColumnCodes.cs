namespace Torvoza.Galtenix.Excel
{
    /// <summary>
    /// Where an export column of the room equipment export stands in the column chooser, passed
    /// as ExportAttribute's include option (1 Default, 2 NotIncluded, 3 Included).
    /// </summary>
    public enum WS
    {
        FirstRow = 1,
        BelowFirstRow = 2,
        BelowSecondRow = 3
    }

    /// <summary>
    /// The kind of an export column passed as ExportAttribute's type: the room equipment export's
    /// own columns are expressions over its combined query's joins (po, aa, tender_order, …), so
    /// they are computed in the final select (3, ExportAttribute.eAttributeType.CUSTOMDATA).
    /// </summary>
    public enum HAlign
    {
        Left = 0,
        Center = 3,
        Right = 2
    }

    /// <summary>
    /// Include options of export columns (ExportAttribute's nIncludeOption) named by how the
    /// column chooser shows them: a column of the item's number is on by default (1), its name
    /// and texts are listed and included (3).
    /// </summary>
    public static class ExportStyles
    {
        public const int COLUMN_TEXT = 1;
        public const int COLUMN_SORT_STRING_CONTAINS = 3;
    }
}
