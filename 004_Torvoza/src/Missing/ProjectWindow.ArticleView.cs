using Vulcan.VO;

/// <summary>The article module's state in the project window (ArticleViewWindow.QueryClose tells it when it closes).</summary>
public partial class ProjectWindow
{
    /// <summary>Whether the article module is open; set false by the closing module, which then opens anew next time.</summary>
    public virtual bool ArticleViewIsActive
    {
        get
        {
            Window oWin = GetModule("ARTICLEVIEW");
            return oWin != null && oWin.Form != null && !oWin.Form.IsDisposed;
        }
        set
        {
            if (!value)
                aModules.Remove("ARTICLEVIEW");
        }
    }
}
