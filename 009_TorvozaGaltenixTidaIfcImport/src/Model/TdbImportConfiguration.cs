/*
 * Holds a named import configuration together with its per-component settings, each covering a set
 * of IFC classes. The component settings load lazily from rows whose "configuration" column holds
 * this item's id, and removed ones are queued so Save can write their deletion after saving the
 * kept ones. GetComponentConfiguration picks the settings for an IFC type or instance by class
 * name. When nothing matches, it creates runtime settings that map only Name. Clone builds a
 * detached copy of the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Edm.IfcClasses;
using IfcObject = Torvoza.Edm.IfcClasses.IfcObject;
using Torvoza.Galtenix.Classes.Item;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Tida.IfcImport.Model
{
    /// <summary>
    /// This class stores the per-component import configurations in ObservableCollection objects. It's used with WPF to store the user's current
    /// settings.  It also provides a mechanism to test what kind of settings applies to an IFC component.
    /// 
    /// The import settings are defined per component type. This way multiple types of IFC components can be imported together and all have different
    /// settings. However all of the instances with the same type will apply the same import settings.
    /// </summary>
    public class TdbImportConfiguration : DbItem
    {
        TdbComponentFieldDataManager tdbComponentFieldDataManager;
        /// <summary>
        /// Stays unused until ComponentConfigurations is first read, when it is replaced by the
        /// loaded collection.
        /// </summary>
        ObservableCollection<TdbImportComponentConfiguration> componentConfigurations;
        /// <summary>
        /// Component configurations removed from the collection, kept until Save writes their
        /// deletion; created on the first removal.
        /// </summary>
        List<DbItem> deletedItems;
        bool componentConfigurationsLoaded = false;

        public TdbImportConfiguration()
        {
            componentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>();
        }

        public event EventHandler ConfigurationChangedEvent;

        public string Name
        {
            get
            {
                return GetAttribute("name").StrValue;
            }
            set
            {
                SetValue("name", value);
                // Label is built from Name and Domain, so both setters raise a change for it.
                OnPropertyChanged("Label");
            }
        }

        public string Domain
        {
            get
            {
                return GetAttribute("domain").StrValue;
            }
            set
            {
                SetValue("domain", value);
                OnPropertyChanged("Label");
            }
        }

        public IList<TdbImportComponentConfiguration> ComponentConfigurations
        {
            get
            {
                if (!componentConfigurationsLoaded)
                {
                    // The flag is set before the query, so a nested read while loading does not
                    // query again.
                    this.componentConfigurationsLoaded = true;
                    TdbImportConfiguration.TdbImportComponentConfigurationBuilder builder = new TdbImportComponentConfigurationBuilder(this.Project, this);
                    var items = builder.GetItemsDefaultAttributesByCondition("configuration", "=", GetValue("id"));
                    componentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>(items);
                    // Attached after the collection is built from the loaded items, so only later
                    // removals are queued.
                    componentConfigurations.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ComponentConfigurations_CollectionChanged);
                }
                return componentConfigurations;
            }
        }

        public TdbComponentFieldDataManager ComponentFieldDataManager
        {
            get
            {
                // Created on first use and then cached; the setter can replace it with a shared
                // instance.
                return tdbComponentFieldDataManager ?? (tdbComponentFieldDataManager = new TdbComponentFieldDataManager((Project)base.Project));
            }
            set
            {
                tdbComponentFieldDataManager = value;
            }
        }

        public string Label
        {
            get
            {
                // For example, Domain "Arch" and Name "Walls" give "Arch: Walls".
                return string.Format("{0}: {1}", Domain, Name);
            }
        }

        public override bool IsEditable
        {
            get
            {
                return true;
            }
        }

        protected override string DbRelationName
        {
            get
            {
                return "tdb_ifc_import_configuration";
            }
        }

        public TdbImportConfiguration Clone()
        {
            TdbImportConfiguration copy = this.Clone<TdbImportConfiguration>();
            // Marks the copy as loaded so reading its ComponentConfigurations does not query the
            // database for the copy.
            copy.componentConfigurationsLoaded = true;
            foreach (TdbImportComponentConfiguration componentConfiguration in ComponentConfigurations)
            {
                TdbImportComponentConfiguration copiedComponentConfiguration = componentConfiguration.Clone();
                // Each copied component is re-parented so its FieldManager and Save use the copy.
                copiedComponentConfiguration.Configuration = copy;
                copy.ComponentConfigurations.Add(copiedComponentConfiguration);
            }
            return copy;
        }

        public TdbImportComponentConfiguration GetComponentConfiguration(IfcTypeObject forType, IfcObject forInstance)
        {
            TdbImportComponentConfiguration config = null;
            if (forType != null)
            {
                // Settings that list the type's class take precedence over settings that list the
                // instance's class; if several match, the first in collection order wins.
                config = ComponentConfigurations.FirstOrDefault(compConfig => compConfig.IfcClasses.Any(className => className == forType.ClassName));
            }
            if (config == null)
            {
                config = ComponentConfigurations.FirstOrDefault(compConfig => compConfig.IfcClasses.Any(className => className == forInstance.ClassName));
            }
            // When no settings match, runtime settings are created; NewComponentConfiguration adds
            // them to ComponentConfigurations, so later calls for the same class find them and
            // Save includes them.
            if (config == null)
            {
                config = this.NewComponentConfiguration();
                // Must be set before the mapping below is created: that call reads the mapping
                // lists, and with this flag the load skips the database.
                config.IsRuntimeConfiguration = true;
                if (forType != null)
                {
                    config.IfcClasses.Add(forType.ClassName);
                    var ifcNameAttributeConfiguration = config.NewTypeAttributeConfiguration();
                    ifcNameAttributeConfiguration.IfcAttribute = "Name";
                    ifcNameAttributeConfiguration.TdbAttribute = "Name";
                }
                else
                {
                    config.IfcClasses.Add(forInstance.ClassName);
                    var ifcNameAttributeConfiguration = config.NewInstanceAttributeConfiguration();
                    ifcNameAttributeConfiguration.IfcAttribute = "Name";
                    ifcNameAttributeConfiguration.TdbAttribute = "Name";
                }
            }
            return config;
        }

        public bool HasConfigurationChanged()
        {
            if (base.HasChanged)
            {
                return true;
            }
            // Calling HasConfigurationChanged on each component can load that component's
            // mappings.
            foreach (TdbImportComponentConfiguration componentConfiguration in this.ComponentConfigurations)
            {
                if (componentConfiguration.HasConfigurationChanged())
                {
                    return true;
                }
            }
            if (this.deletedItems != null && this.deletedItems.Count > 0)
            {
                return true;
            }
            return false;
        }

        public TdbImportComponentConfiguration NewComponentConfiguration()
        {
            TdbImportConfiguration.TdbImportComponentConfigurationBuilder builder = new TdbImportComponentConfigurationBuilder(this.Project, this);
            TdbImportComponentConfiguration item = builder.CreateNewItem();
            // Reading ComponentConfigurations loads the stored items first, so the new one is
            // appended to them.
            this.ComponentConfigurations.Add(item);
            item.Configuration = this;
            return item;
        }

        public override bool Save()
        {
            // The parent row is saved before any component, because each component's Save copies
            // this item's id into its configuration column.
            bool result = base.Save();
            if (result)
            {
                if (this.componentConfigurations != null)
                {
                    foreach (TdbImportComponentConfiguration item in this.componentConfigurations)
                    {
                        // Placing the call before && makes every component save even after an
                        // earlier failure.
                        result = item.Save() && result;
                    }
                }
                if (this.deletedItems != null)
                {
                    foreach (DbItem item in this.deletedItems)
                    {
                        result = item.Save() && result;
                    }
                    // Queued deletions are cleared after one attempt, whatever the result.
                    this.deletedItems.Clear();
                }
            }
            return result;
        }

        /// <summary>
        /// Lets other classes in this assembly raise ConfigurationChangedEvent without having
        /// access to the protected raiser.
        /// </summary>
        internal void ConfigurationChanged()
        {
            this.OnConfigurationChangedEvent(new EventArgs());
        }

        protected void OnConfigurationChangedEvent(EventArgs e)
        {
            if (this.ConfigurationChangedEvent != null)
            {
                this.ConfigurationChangedEvent(this, e);
            }
        }

        private void ComponentConfigurations_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only removals are tracked; each removed item is flagged as deleted and queued for
            // the next Save.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (deletedItems == null)
                {
                    deletedItems = new List<DbItem>();
                }
                foreach (DbItem compConfig in e.OldItems)
                {
                    compConfig.IsDeleted = true;
                    deletedItems.Add(compConfig);
                }
            }
        }

        private class TdbImportComponentConfigurationBuilder : DbItemBuilderSimple<TdbImportComponentConfiguration>
        {
            private TdbImportConfiguration configuration;

            internal TdbImportComponentConfigurationBuilder(IProject project, TdbImportConfiguration configuration)
                : base(project, "tdb_ifc_import_component_configuration", "ifc_classes")
            {
                this.configuration = configuration;
            }

            protected override List<DbAttributeDefinition> BuildAttributes()
            {
                return new List<DbAttributeDefinition>
                {
                    new DbSerialAttributeDefinition("id"),
                    new DbValueAttributeDefinition("Configuration", "configuration", true, false, new AttributeType(AttributeUnitType.ForeignKeyID)),
                    new DbValueAttributeDefinition("IfcClasses", "ifc_classes", false, true, new AttributeType(AttributeUnitType.String))
                };
            }

            /// <summary>
            /// Sets the back-reference that FieldManager and Save on each loaded component depend
            /// on.
            /// </summary>
            protected override void AfterLoad(TdbImportComponentConfiguration onItem)
            {
                onItem.Configuration = configuration;
            }
        }
    }
}
