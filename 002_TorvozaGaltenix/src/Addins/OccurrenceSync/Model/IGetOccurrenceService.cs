/*
 * Declares one call that, given a planned quantity, yields an article occurrence inside an
 * operation result.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IGetOccurrenceService
    {
        IOperationResult<IArticleOccurrence> Create(int plannedQuantity);
    }
}
