/*
 * A placeholder that holds only an instance id. LoadValues throws, so it is resolved by id through
 * IfcObjectStore.
 */
using System;
using System.Data;

namespace Torvoza.Edm
{
    public class EdmUnknown : EdmInstance
    {
        public EdmUnknown(int instanceId)
        {
            this.InstanceId = instanceId;
        }

        protected override void LoadValues(DataRow row)
        {
            throw new NotSupportedException();
        }
    }
}
