using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

/// <summary>The fields of the article specification (the project's article type window cache) as a tree. (oOwner, oProject, oPoint, oDimension)</summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleFieldTreeWindow : FieldTreeWindow
{
    public ArticleFieldTreeWindow(Window oOwner, Project oProject, Point oPoint, Dimension oDimension) : base(oOwner, oProject, oPoint, oDimension, oProject.ArticleTypeWindowCache)
    {
        this.BuildTreeView();
    }
}
