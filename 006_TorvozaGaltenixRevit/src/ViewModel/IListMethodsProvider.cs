using Torvoza.MVVM;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    using MVVM;

    /// <summary>
    /// List operations that rows call back into their owning view model.
    /// </summary>
    public interface IListMethodsProvider
    {
        /// <summary>
        /// Adds an occurrence to the equipment list in this view model.
        /// </summary>
        /// <param name="insertAfter"></param>
        /// <param name="item"></param>
        void AddItemToList(ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition);

        /// <summary>
        /// Hides an occurrence from the equipment list in this view model.
        /// </summary>
        /// <param name="item"></param>
        void HideInnerItem(OccurrenceRowViewModel item);
    }
}
