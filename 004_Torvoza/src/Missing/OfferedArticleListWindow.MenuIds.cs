/// <summary>
/// The ids of the offer's article list context menu (OfferedArticleListWindow): actions of the
/// client's action table (ContextMenu appends each through _Menu.AddAID; slot nID - 1024). Their
/// values are not in the sources, so they take slots 1398–1404, which no other id of the code uses.
/// AppData.InitActions has entries only for the ids whose name shows the window's method (open,
/// add to, open tender article, open offered article); the others have no action.
/// MNI_SEPARATOR is the menus' separator (-1).
/// </summary>
public partial class OfferedArticleListWindow
{
    protected const int MNI_SEPARATOR = -1;
    protected const int MNI_OPEN = 1398;
    protected const int MNI_ADDTO = 1399;
    protected const int MNI_DELETEFROM = 1400;
    protected const int MNI_OPENOFFEREDARTICLE = 1401;
    protected const int MNI_OPENTENDERARTICLE = 1402;
    protected const int MNI_OPENTENDERARTICLEDESIGN = 1403;
    protected const int MNI_EDIT = 1404;
}
