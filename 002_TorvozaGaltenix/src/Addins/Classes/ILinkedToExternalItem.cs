using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface ILinkedToExternalItem<TExternalItem> where TExternalItem : IReadOnlyExternalItem
    {
        TExternalItem ExternalElement { get; }
        /// <summary>
        /// When ExternalElements is null, callers count the link as one to one.
        /// </summary>
        IList<TExternalItem> ExternalElements { get; }//Used for one to many links, but not set if ExternalElement is used
        LinkedItemStates State { get; }
    }
}
