using System.Collections.Generic;
using System.Linq;
using System.Net;

/// <summary>
/// The document a list writes itself into (ListWindowCommon.DoExport2Word; an export split
/// window passes it on to its list pane): each list as a table, its column titles in the first
/// row, as ListWindowCommon.Export2Word writes a list. Text gives the document (HTML that Word
/// opens).
/// </summary>
public class WordListWriter
{
    protected List<string> aTables = new List<string>();

    /// <summary>Adds a list as a table (the first row its column titles; nHeaderStyle other than 0 shows them as headings).</summary>
    public virtual bool WriteList(List<string[]> aListRows, int nHeaderStyle)
    {
        string cTable = "<table border=\"1\">";
        for (int i = 0; i < aListRows.Count; i++)
        {
            string cCell = i == 0 && nHeaderStyle != 0 ? "th" : "td";
            cTable += "<tr>" + string.Concat(aListRows[i].Select(c => "<" + cCell + ">" + WebUtility.HtmlEncode(c ?? "") + "</" + cCell + ">")) + "</tr>";
        }
        aTables.Add(cTable + "</table>");
        return true;
    }

    /// <summary>The document written so far.</summary>
    public virtual string Text
    {
        get { return "<html><body>" + string.Join("<br/>", aTables) + "</body></html>"; }
    }
}
