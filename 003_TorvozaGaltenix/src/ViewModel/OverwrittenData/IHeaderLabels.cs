/*
 * Declares three header label strings: inherited value, overwritten value and remove-overwritten
 * value.
 */
namespace Torvoza.Galtenix.ViewModel.OverwrittenData
{
    public interface IHeaderLabels
    {
        string InheritedValue { get; }
        string OverwrittenValue { get; }
        string RemoveOverwrittenValue { get; }
    }
}
