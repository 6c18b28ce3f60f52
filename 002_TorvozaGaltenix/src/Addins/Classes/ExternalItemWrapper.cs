/*
 * Copies the wrapped item's Label once at construction, so later changes to the item are not seen.
 */
namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class ExternalItemWrapper
    {
        public string Label { get; private set; }

        protected ExternalItemWrapper(IExternalItem externalItem)
        {
            this.Label = externalItem.Label;
        }
    }
}
