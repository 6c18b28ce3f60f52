/*
 * A list that fills itself from a query table. Elements implementing IEdmInstance are resolved
 * through the object store by the row's id and type; any other element type takes the row's first
 * column as its value. IsLoaded turns true only once every row is added.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Edm
{
    public class EdmAggregate<TInstanceType> : List<TInstanceType>, IEdmAggregate
    {
        public IfcObjectStore ObjectStore { get; set; }
        public bool IsLoaded { get; private set; }
        
        public int InstanceId { get; set; }

        public void Load(DataRow row)
        {
            throw new NotSupportedException();
        }

        public void Load(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                if (typeof(IEdmInstance).IsAssignableFrom(typeof(TInstanceType)))
                {
                    // ObjectStore must be set before this runs; Get reuses the cached object for
                    // the id, or creates one from the Type column, and the row then fills it.
                    var instance = ObjectStore.Get(row.Field<int>("InstanceId"), row.Field<string>("Type"),false);
                    instance.Load(row);
                    this.Add((TInstanceType)instance);
                }
                //object aggregate. use first element as value
                else
                {
                    var value = row.Field<TInstanceType>(0);
                    this.Add(value);
                }
            }

            this.IsLoaded = true;
        }
    }
}
