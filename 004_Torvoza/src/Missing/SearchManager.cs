using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Builds and runs the free-text searches of the list windows (existing equipment, maintenance):
/// the caller's SELECT ends in "WHERE … AND " (or "WHERE "), GetSearch appends the condition on
/// the search text and the ORDER BY. With nSearchPhrases 0 every word of the text must be found
/// (case-insensitive, as part of the value) in one of aFields; with any other value the text is
/// one phrase. An empty text finds every row. The values go to the query as parameters.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SearchManager
{
    public SearchManager()
    {
    }

    /// <summary>The query run (null when it failed; the error is shown over oOwner). oOption is null in every caller.</summary>
    public virtual SQLQuery GetSearch(string cSQLPart, int nSearchPhrases, __Array aFields, string cSearch, string cOrderBy, Project oProject, Window oOwner, object oOption)
    {
        cSearch = (cSearch ?? "").Trim();
        string[] aPhrases = cSearch.Length == 0 ? new string[0] : nSearchPhrases == 0 ? cSearch.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries) : new[] { cSearch };
        var oWhere = new System.Text.StringBuilder();
        __Array aParams = new __Array();
        foreach (string cPhrase in aPhrases)
        {
            var aOr = new System.Collections.Generic.List<string>();
            foreach (__Usual uField in aFields)
            {
                aOr.Add("CAST(" + Functions.AsString(uField) + " AS text) ILIKE ?");
                Functions.AAdd(aParams, "%" + cPhrase + "%");
            }
            oWhere.Append(oWhere.Length == 0 ? "" : " AND ").Append("(" + string.Join(" OR ", aOr) + ")");
        }
        string cSQL = cSQLPart + (oWhere.Length == 0 ? "TRUE" : oWhere.ToString());
        if (!string.IsNullOrEmpty(cOrderBy))
            cSQL += " ORDER BY " + cOrderBy;
        SQLQuery oQuery = new SQLQuery(oProject.Connection, cSQL, aParams, false);
        if (!oQuery.Success)
        {
            global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), oQuery.Error == null ? cSQL : oQuery.Error.Message, oOwner);
            oQuery.Close();
            return null;
        }
        return oQuery;
    }
}
