using System.Collections.Generic;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Wraps IExternalItem for usage in abstract classes where specific implementation of <see cref="TExternalItem"/> should remain outside the abstract class(es) implementation
    /// </summary>
    public interface IItemWrapperFactory<TExternalItem> where TExternalItem : IReadOnlyExternalItem
    {
        /// <summary>
        /// Wraps the item so that only the given attributes are exposed.
        /// </summary>
        IItemWrapper<TExternalItem> WrapItem(TExternalItem item,
            IEnumerable<IExternalAttributeDefinition> attributes);
    }
}
