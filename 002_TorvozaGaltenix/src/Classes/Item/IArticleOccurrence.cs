/*
 * Extends IDbItem with a gross quantity and a nullable article id and list type.
 */
namespace Torvoza.Galtenix.Classes.Item
{
    public interface IArticleOccurrence : IDbItem
    {
        int GrossQuantity { get; }
        int? ArticleId { get; }
        int? ListType { get; }
    }
}
