namespace Torvoza.Galtenix.ProjectLibrary
{
    /// <summary>
    /// A manager of the view filters of one kind of item (ArticleViewFilterManager): told when a
    /// view type's filter is changed, renamed or removed, so it drops what it keeps of it.
    /// </summary>
    public interface IViewFilterManager
    {
        void NotifyViewFilterChanged(IDynamicCacheFilter oFilter);

        void NotifyViewFilterRenamed(string cOldViewType, string cNewViewType);

        void NotifyViewFilterRemoved(string cViewType);
    }
}
