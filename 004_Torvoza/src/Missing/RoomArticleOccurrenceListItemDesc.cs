using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;

/// <summary>
/// The row of an article occurrence in a room's equipment lists (the quantity windows, the
/// requirements' equipment tab): the occurrence, its text the article's number and name (the
/// windows give no text of their own for it).
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomArticleOccurrenceListItemDesc : DBRecordListItemDesc
{
    public RoomArticleOccurrenceListItemDesc(ArticleOccurrence oAO)
        : base(oAO == null || oAO.Article == null ? "" : (oAO.Article.ArticleNumber + " " + oAO.Article.Name).Trim(), oAO)
    {
    }
}
