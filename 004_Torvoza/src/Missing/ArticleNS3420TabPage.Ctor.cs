using Vulcan;
using Vulcan.Internal;

/// <summary>
/// The NS 3420 page of the article window (oOwner, oArticleWin: the window's core pane, whose name
/// the page offers to replace with the chosen code's text); the window shows it where the
/// preference enable-ns3420-article-page is on.
/// </summary>
public partial class ArticleNS3420TabPage
{
    [ClipperCallingConvention(new string[] { "oOwner", "oArticleWin" })]
    public ArticleNS3420TabPage(params __Usual[] a) : base(new __Usual[] { a != null && a.Length > 0 ? a[0] : __Usual._NIL })
    {
        oArticleWin = a != null && a.Length > 1 ? __Usual.ToObject(a[1]) as Torvoza.Galtenix.GUI.ArticleCoreWindow : null;
    }
}
