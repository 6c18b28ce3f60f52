/*
 * Base class for model objects. Load runs the subclass's LoadValues on a query row and sets
 * IsLoaded only afterwards, so a LoadValues that throws leaves the object unloaded. ClassName is
 * the runtime type's name.
 */
using System.Data;

namespace Torvoza.Edm
{
    public abstract class EdmInstance : IEdmInstance
    {
        public bool IsLoaded { get; private set; }
        public int InstanceId { get; set; }
        public IfcObjectStore ObjectStore { get; set; }

        public string ClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        protected abstract void LoadValues(DataRow row);

        public void Load(DataRow row)
        {
            this.LoadValues(row);
            this.IsLoaded = true;
        }
    }
}
