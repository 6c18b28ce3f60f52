using System.Data;

namespace Torvoza.Edm
{
    /// <summary>
    /// A model object the object store caches by InstanceId and fills from one result row.
    /// </summary>
    public interface IEdmInstance
    {
        bool IsLoaded { get; }
        int InstanceId { get; set; }
        IfcObjectStore ObjectStore { get; set; }

        void Load(DataRow row);
    }
}
