using System.Data;

namespace Torvoza.Edm
{
    /// <summary>
    /// An aggregate the object store loads from the aggregate query, one member per row.
    /// </summary>
    public interface IEdmAggregate : IEdmInstance
    {
        void Load(DataTable table);
    }
}
