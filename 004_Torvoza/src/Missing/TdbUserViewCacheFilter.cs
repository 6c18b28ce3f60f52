using Vulcan;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The TDB user view filter: the group elements of a user view type (tdb_user_view_type) are the rows of table
    /// tdb_user_view (type, flag_no, group_no, group_element_no; TdbTypeFilter joins the same table). The TDB lists
    /// build their dynamic columns from it (AbstractTdbListWindow.UserViewTypeChanged); an empty type shows everything.
    /// </summary>
    public class TdbUserViewCacheFilter : DynamicCacheFilter
    {
        public TdbUserViewCacheFilter(Project oProject) : base(oProject, "tdb_user_view")
        {
        }

        public TdbUserViewCacheFilter(__Usual oProject) : this((Project)__Usual.ToObject(oProject))
        {
        }
    }
}
