using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

/// <summary>The field picker of an article specification search: the fields of the article type window cache (article_field).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleSpecFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
{
    public ArticleSpecFieldTreeSelectorDialog(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    protected override WindowCache _DefaultWindowCache()
    {
        return oProject != null ? oProject.ArticleTypeWindowCache : null;
    }
}

/// <summary>The field picker of an occurrence specification search: the fields of the article instance window cache (the room quantities' data).</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class OccurenceSpecFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
{
    public OccurenceSpecFieldTreeSelectorDialog(Window oOwner, Project oProject) : base(new __Usual(oOwner), new __Usual(oProject))
    {
    }

    protected override WindowCache _DefaultWindowCache()
    {
        return oProject != null ? oProject.ArticleInstanceWindowCache : null;
    }
}
