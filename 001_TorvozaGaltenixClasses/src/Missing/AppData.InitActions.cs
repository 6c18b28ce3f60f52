namespace Torvoza.Galtenix.Classes
{
    public partial class AppData
    {
        /// <summary>
        /// Sets up the action table (400 slots, 1-based, read by Action(n)) after the managers are
        /// built. The client's table of actions (ids, labels, bitmaps, permissions) is not in the
        /// sources, so the slots start empty: Action(n) gives null and the menus and tool bars skip
        /// those items (an unknown action is not appended).
        /// </summary>
        public virtual void InitActions()
        {
            this.aActions = Vulcan.__Array.__ArrayNew(400);
        }
    }
}
