namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Wraps IExternalItem for usage in abstract classes where specific implementation of the IExternalItem should remain outside the abstract classes/interfaces
    /// </summary>
    public interface IItemWrapper<out TExternalItem> : IReadOnlyExternalItem where TExternalItem : IReadOnlyExternalItem
    {
        /// <summary>
        /// The wrapped external item itself.
        /// </summary>
        TExternalItem Content { get; }

    }
}
