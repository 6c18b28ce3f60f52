using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The sheet a list writes itself into (ListWindowCommon.DoExport2Excel; an export split window
/// passes it on to its list pane): the list's rows as texts, column titles first. Text gives them
/// as a ;-separated sheet, as ListWindowCommon.Export2Excel writes a list; a second list follows
/// after an empty row.
/// </summary>
public class ExcelListWriter
{
    protected List<string[]> aRows = new List<string[]>();

    /// <summary>Adds the rows of a list (the first its column titles); nHeaderStyle is the title row's style, which a ;-separated sheet cannot show.</summary>
    public virtual bool WriteList(List<string[]> aListRows, int nHeaderStyle)
    {
        if (aRows.Count > 0)
            aRows.Add(new string[0]);
        aRows.AddRange(aListRows);
        return true;
    }

    /// <summary>The rows written so far as a ;-separated sheet.</summary>
    public virtual string Text
    {
        get
        {
            return string.Concat(aRows.Select(aRow => string.Join(";", aRow.Select(c => "\"" + (c ?? "").Replace("\"", "\"\"") + "\"")) + "\r\n"));
        }
    }
}
