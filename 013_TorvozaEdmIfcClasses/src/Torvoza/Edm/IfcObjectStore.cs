/*
 * Caches model objects by instance id for a RemoteQuery through a single static store. The Get
 * overloads return the cached object for an id or create one, either from a generic type or from a
 * type name by reflection; if asked, they load it through an EdmCommand, using an aggregate query
 * for aggregates and a single-instance query otherwise. The GetAll methods run one select, then
 * create or reuse an object for each row and load it straight from that row.
 */
using edmiNET;
using edmiNET.edmiCOM;
using Torvoza.Edm.IfcClasses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Torvoza.Edm
{
    public class IfcObjectStore
    {
        /// <summary>
        /// The single shared store, replaced by GetInstance when the query changes.
        /// </summary>
        private static IfcObjectStore objectStore;
        /// <summary>
        /// Maps each instance id to exactly one object; NewObject adds entries, and Add throws on a
        /// repeated id, so every path checks ContainsKey first.
        /// </summary>
        private readonly Dictionary<int, IEdmInstance> instances;
        private IfcObjectStore()
        {
            this.instances = new Dictionary<int, IEdmInstance>();
        }

        public RemoteQuery Query { get; private set; }

        public int Count
        {
            get
            {
                return this.instances.Count;
            }
        }

        public static IfcObjectStore GetInstance(RemoteQuery query)
        {
            // A different query object yields a fresh store with an empty cache, and objects
            // cached by the old store are no longer reachable from here.
            if (objectStore == null || objectStore.Query != query || objectStore.Query.ModelInstanceId != query.ModelInstanceId)
            {
                objectStore = new IfcObjectStore()
                {
                    Query = query
                };
            }

            return objectStore;
        }

        //does the object store know this instance?
        public bool IsCached(IEdmInstance instance)
        {
            // Uses reference equality: this is true only when this exact object is the one cached
            // under its id.
            return this.instances.ContainsKey(instance.InstanceId) && this.instances[instance.InstanceId] == instance;
        }

        public void ClearCache()
        {
            this.instances.Clear();
        }

        public IList<TInstanceType> GetAll<TInstanceType>() where TInstanceType : IEdmInstance, new()
        {
            EdmCommand command = EdmCommand.CreateCommand(this.Query);
            // Selects by the CLR type name, without subtypes, and passes an empty condition.
            var table = command.SelectInstances(typeof(TInstanceType).Name, string.Empty, false);

            var list = new List<TInstanceType>();
            foreach (DataRow row in table.Rows)
            {
                // Passing false avoids a second query, because the row already holds the values;
                // Load then refills the object even if it was loaded before.
                var instance = this.Get<TInstanceType>(row.Field<int>("InstanceId"), false);
                instance.Load(row);
                list.Add(instance);
            }

            return list;
        }

        public IList<TInstanceType> GetAll<TInstanceType>(string type, string condition = null) where TInstanceType : IEdmInstance
        {
            EdmCommand command = EdmCommand.CreateCommand(this.Query);
            var table = command.SelectInstances(type, condition, false);
                        
            TInstanceType instance;

            var list = new List<TInstanceType>();
            foreach (DataRow row in table.Rows)
            {
                // The row's Type column picks the class, so rows of any class can come back cast
                // to TInstanceType.
                instance = (TInstanceType)this.Get(row.Field<int>("InstanceId"), row.Field<string>("Type"), false);
                instance.Load(row);
                list.Add(instance);
            }

            return list;
        }

        public IList<TInstanceType> GetAllWithSubtypes<TInstanceType>(string type=null, string condition = null) where TInstanceType : IEdmInstance
        {
            EdmCommand command = EdmCommand.CreateCommand(this.Query);
            if (type == null)
            {
                // With no type given, the generic type's own name is used for the select.
                type = typeof(TInstanceType).Name;
            }

            var table = command.SelectInstances(type, condition,true);

            TInstanceType instance;

            var list = new List<TInstanceType>();
            foreach (DataRow row in table.Rows)
            {
                instance = (TInstanceType)this.Get(row.Field<int>("InstanceId"), row.Field<string>("Type"), false);
                instance.Load(row);
                list.Add(instance);
            }

            return list;
        }

        public TInstanceType Get<TInstanceType>(int instanceId, bool load) where TInstanceType : IEdmInstance, new()
        {
            IEdmInstance instance;

            //check if we already have the instance
            if (this.instances.ContainsKey(instanceId))
            {
                instance = this.instances[instanceId];
            }
            else
            {
                //create new instance
                instance = this.NewObject<TInstanceType>(instanceId);
            }

            // A query is made only when loading was asked for and the object is not yet loaded.
            if (load && !instance.IsLoaded)
            {
                LoadObject(instance);
            }

            if (instance is TInstanceType)
            {
                return (TInstanceType)instance;
            }

            // Reached when the object cached under this id is of another class; for a reference
            // type the caller gets null.
            return default(TInstanceType);
        }

        public TInstanceType Get<TInstanceType>(IEdmInstance instance) where TInstanceType : IEdmInstance, new()
        {
            // Always asks for loading, so the returned object has its values.
            return this.Get<TInstanceType>(instance.InstanceId, true);
        }

        internal TInstanceType Get<TInstanceType>(EdmUnknown instance) where TInstanceType : IEdmInstance
        {
            // The cast throws if the object for that id is not a TInstanceType.
            return (TInstanceType)this.Get(instance.InstanceId);
        }

        internal IEdmInstance Get(int instanceId)
        {
            IEdmInstance instance;

            //check if we already have the instance
            if (this.instances.ContainsKey(instanceId))
            {
                instance = this.instances[instanceId];
            }
            else
            {
                // On a cache miss the row is fetched first, because its Type column is needed to
                // choose which class to create.
                var row = EdmCommand.CreateCommand(this.Query).GetInstance(instanceId);

                instance = this.NewObject(instanceId, row.Field<string>("Type"));
                instance.Load(row);
            }

            return instance;
        }

        internal IEdmInstance Get(int instanceId, string type, bool load)
        {
            IEdmInstance instance;

            //check if we already have the instance
            if (this.instances.ContainsKey(instanceId))
            {
                instance = this.instances[instanceId];
            }
            else
            {
                // Without load, a new object is only created and cached here; its values stay
                // unset until it is loaded.
                instance = this.NewObject(instanceId, type);
            }

            if (load && !instance.IsLoaded)
            {
                LoadObject(instance);
            }

            return instance;
        }        

        private TInstanceType NewObject<TInstanceType>(int instanceId) where TInstanceType : IEdmInstance, new()
        {
            var instance = new TInstanceType();
            instance.InstanceId = instanceId;
            instance.ObjectStore = this;
            // The object is cached before any loading, so references back to the same id resolve
            // to this object.
            this.instances.Add(instanceId, instance);
            return instance;
        }

        private IEdmInstance NewObject(int instanceId, string type)
        {
            IEdmInstance instance;

            //Construct the new type name and get it
            var fullTypeName = "Torvoza.Edm.IfcClasses." + type;
            instance = (IEdmInstance)Assembly.GetExecutingAssembly().CreateInstance(fullTypeName, true);

            // CreateInstance returns null when the executing assembly has no class of that name.
            if (instance == null)
            {
                throw new ArgumentException("Could not create object of type " + fullTypeName);
            }

            instance.InstanceId = instanceId;
            instance.ObjectStore = this;
            this.instances.Add(instanceId, instance);

            return instance;
        }

        private void LoadObject(IEdmInstance instance)
        {
            //get the query
            EdmCommand command = EdmCommand.CreateCommand(this.Query);

            // An aggregate loads its members from the aggregate query's table; any other object
            // loads from its single instance row.
            if (instance is IEdmAggregate)
            {
                //query the aggregate of references
                ((IEdmAggregate)instance).Load(command.GetAggregate(instance.InstanceId));
            }
            else
            {
                var row = command.GetInstance(instance.InstanceId);
                instance.Load(row);
            }
        }
    }
}
