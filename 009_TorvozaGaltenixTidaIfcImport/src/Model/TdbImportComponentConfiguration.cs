/*
 * Holds the import settings for one group of IFC classes: the class list, plus the
 * instance-attribute and type-attribute mappings that go with it. The class list and the mappings
 * load lazily from the database the first time they are read. The class list is stored as one
 * ';'-joined value, and every change to it writes that value back. Removing a mapping from either
 * collection marks it deleted and queues it, so Save writes the parent row, then each mapping,
 * then each queued deletion. Clone builds a detached copy that keeps a link to the first original,
 * so lookups made through the copy still check the saved mappings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Torvoza.Edm.IfcClasses;
using IfcObject = Torvoza.Edm.IfcClasses.IfcObject;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Tida.IfcImport.Model
{
    /// <summary>
    /// Represents import settings for an IFC component. Provide global settings for all IFC Classes specified.
    /// </summary>
    public class TdbImportComponentConfiguration : DbItem
    {
        /// <summary>
        /// Stays unread until IfcClasses is first accessed; the constructor's empty collection is
        /// replaced at that point.
        /// </summary>
        ObservableCollection<string> ifcClasses;
        ObservableCollection<TdbImportComponentAttributeConfiguration> instanceAttributes;
        ObservableCollection<TdbImportComponentAttributeConfiguration> typeAttributes;
        /// <summary>
        /// Mappings removed from either collection, kept so Save can write their deleted state;
        /// created on the first removal.
        /// </summary>
        List<DbItem> deletedAttributes;
        bool attributeConfigurationsLoaded = false;
        bool ifcClassesLoaded = false;
        /// <summary>
        /// Set only on clones, and always points at the first configuration in a clone chain;
        /// ContainsInstanceAttribute and ContainsTypeAttribute search that object's lists.
        /// </summary>
        TdbImportComponentConfiguration originalConfiguration;

        public TdbImportComponentConfiguration()
        {
            ifcClasses = new ObservableCollection<string>();
            instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
            typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
        }

        public TdbImportConfiguration Configuration { get; set; }

        /// <summary>
        /// Delegates to the parent configuration, so Configuration must be set before this is read.
        /// </summary>
        public FieldDataManager FieldManager
        {
            get
            {
                return Configuration.ComponentFieldDataManager;
            }
        }

        /// <summary>
        /// When true, LoadAttributeConfigurations skips the database query and starts with empty
        /// mapping lists; it must be set before the mappings are first read.
        /// </summary>
        public bool IsRuntimeConfiguration { get; set; }

        /// <summary>
        /// Collection of ifc classes that applies to this configuration.
        /// </summary>
        public ObservableCollection<string> IfcClasses
        {
            get
            {
                // Splits the stored value on ';' and drops empty entries, e.g. "IfcWall;;IfcSlab"
                // gives two classes; the handler is attached after the split, so loading does not
                // write the value back.
                if (!ifcClassesLoaded)
                {
                    string classes = base.GetAttribute("ifc_classes").StrValue;
                    this.ifcClasses = new ObservableCollection<string>(classes.Split(";".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries));
                    this.ifcClasses.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(IfcClasses_CollectionChanged);
                    this.ifcClassesLoaded = true;
                }
                return ifcClasses;
            }
        }

        /// <summary>
        /// Provides a readable label for this configuration.
        /// </summary>
        public string Label
        {
            get
            {
                // Joins the classes with ", ", e.g. "IfcWall, IfcSlab"; reading it can trigger the
                // lazy load of IfcClasses.
                return string.Join(", ", IfcClasses.ToArray());
            }
        }

        /// <summary>
        /// Collection of attribute mappings that relates to the instance attributes in the IFC component.
        /// </summary>
        public ObservableCollection<TdbImportComponentAttributeConfiguration> InstanceAttributes
        {
            get
            {
                LoadAttributeConfigurations();
                return instanceAttributes;
            }
        }

        /// <summary>
        /// Collection of attribute mappings that relates to the type attributes in the IFC component.
        /// </summary>
        public ObservableCollection<TdbImportComponentAttributeConfiguration> TypeAttributes
        {
            get
            {
                LoadAttributeConfigurations();
                return typeAttributes;
            }
        }

        public override bool IsEditable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The relation to query on loading.
        /// </summary>
        protected override string DbRelationName
        {
            get
            {
                return "tdb_ifc_import_component_configuration";
            }
        }

        /// <summary>
        /// Creates a new attribute configuration.
        /// </summary>
        /// <param name="ifcObject">IFC Object of which we get the supported attributes.</param>
        /// <returns>New attribute configuration.</returns>
        public TdbImportComponentAttributeConfiguration NewAttributeConfiguration(IfcObjectDefinition ifcObject)
        {
            // Any IfcTypeObject gets a type mapping; every other object definition gets an
            // instance mapping.
            if (ifcObject is IfcTypeObject)
            {
                return NewTypeAttributeConfiguration();
            }
            return NewInstanceAttributeConfiguration();
        }

        /// <summary>
        /// Creates a new instance attribute configuration.
        /// </summary>
        /// <returns>New instance attribute configuration.</returns>
        public TdbImportComponentAttributeConfiguration NewInstanceAttributeConfiguration()
        {
            // The builder links the new mapping to this configuration.
            TdbImportComponentConfiguration.TdbImportComponentAttributeConfigurationBuilder builder = new TdbImportComponentAttributeConfigurationBuilder(this.Project, this);
            TdbImportComponentAttributeConfiguration item = builder.CreateNewItem();
            item.Type = TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Instance;
            // Reading InstanceAttributes loads the stored mappings first, so the new item joins
            // the existing ones instead of being replaced by a later load.
            InstanceAttributes.Add(item);
            item.ComponentConfiguration = this;
            return item;
        }

        /// <summary>
        /// Creates a new type attribute configuration.
        /// </summary>
        /// <returns>New type attribute configuration.</returns>
        public TdbImportComponentAttributeConfiguration NewTypeAttributeConfiguration()
        {
            TdbImportComponentConfiguration.TdbImportComponentAttributeConfigurationBuilder builder = new TdbImportComponentAttributeConfigurationBuilder(this.Project, this);
            TdbImportComponentAttributeConfiguration item = builder.CreateNewItem();
            item.Type = TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Type;
            // As in NewInstanceAttributeConfiguration, reading TypeAttributes loads the stored
            // mappings before the new one is added.
            TypeAttributes.Add(item);
            item.ComponentConfiguration = this;
            return item;
        }

        /// <summary>
        /// Saves the current item and all attribute configurations.
        /// </summary>
        /// <returns>True if successful, otherwise false.</returns>
        public override bool Save()
        {
            // Copies the parent's id into the foreign-key column before the row is written, so the
            // parent must already have an id.
            this.LoadValue("configuration", this.Configuration.GetValue("id"));
            bool result = base.Save();
            // Mappings are written only when the parent row saved successfully.
            if (result)
            {
                if (this.typeAttributes != null)
                {
                    foreach (TdbImportComponentAttributeConfiguration attr in this.typeAttributes)
                    {
                        // The call is placed before && so every mapping is saved even after an
                        // earlier one failed; the result stays false once any save fails.
                        result = attr.Save() && result;
                    }
                }
                if (this.instanceAttributes != null)
                {
                    foreach (TdbImportComponentAttributeConfiguration attr in this.instanceAttributes)
                    {
                        result = attr.Save() && result;
                    }
                }
                if (this.deletedAttributes != null)
                {
                    foreach (DbItem item in this.deletedAttributes)
                    {
                        result = item.Save() && result;
                    }
                    // Queued deletions are cleared after one attempt whether or not their saves
                    // succeeded.
                    this.deletedAttributes.Clear();
                }
            }
            return result;
        }

        public new TdbImportComponentConfiguration Clone()
        {
            TdbImportComponentConfiguration copy = this.Clone<TdbImportComponentConfiguration>();
            // Marks both lazy loads as done so the copy never queries the database and keeps only
            // what is copied below.
            copy.ifcClassesLoaded = true;
            copy.attributeConfigurationsLoaded = true;
            copy.ifcClasses = new ObservableCollection<string>();
            copy.instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
            copy.typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
            if (this.originalConfiguration != null)
            {
                copy.originalConfiguration = this.originalConfiguration;
            } else
            {
                // A clone of a clone inherits the root original, so the whole chain refers back to
                // the same source.
                copy.originalConfiguration = this;
            }
            foreach (string ifcClass in this.IfcClasses)
            {
                // No handler is attached to the copy's class list yet, so these adds do not call
                // SetValue; the copy keeps the "ifc_classes" value produced by Clone<T>.
                copy.IfcClasses.Add(ifcClass);
            }
            foreach (TdbImportComponentAttributeConfiguration attrConfig in this.InstanceAttributes)
            {
                // Each mapping is cloned and re-parented to the copy so edits to the copy do not
                // touch the source's mappings.
                TdbImportComponentAttributeConfiguration copiedConfig = attrConfig.Clone();
                copiedConfig.ComponentConfiguration = copy;
                copy.InstanceAttributes.Add(copiedConfig);
            }
            foreach (TdbImportComponentAttributeConfiguration attrConfig in this.TypeAttributes)
            {
                TdbImportComponentAttributeConfiguration copiedConfig = attrConfig.Clone();
                copiedConfig.ComponentConfiguration = copy;
                copy.TypeAttributes.Add(copiedConfig);
            }
            // Handlers are attached only after the copy is filled, so later edits are written to
            // the copy's value and later removals are queued on the copy.
            copy.ifcClasses.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(copy.IfcClasses_CollectionChanged);
            copy.instanceAttributes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(copy.Attributes_CollectionChanged);
            copy.typeAttributes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(copy.Attributes_CollectionChanged);
            return copy;
        }

        public bool ContainsInstanceAttribute(string attributeName)
        {
            TdbImportComponentConfiguration config = this;
            if (this.originalConfiguration != null)
            {
                config = this.originalConfiguration;
            }
            // Reads the field directly instead of the property, so this does not trigger a load
            // and sees only mappings that are already loaded or copied.
            foreach (TdbImportComponentAttributeConfiguration attrConfig in config.instanceAttributes)
            {
                // The match is exact and case-sensitive, and it uses the Tida-side attribute name,
                // not the IFC attribute.
                if (attrConfig.TdbAttribute == attributeName)
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsTypeAttribute(string attributeName)
        {
            TdbImportComponentConfiguration config = this;
            if (this.originalConfiguration != null)
            {
                config = this.originalConfiguration;
            }
            foreach (TdbImportComponentAttributeConfiguration attrConfig in config.typeAttributes)
            {
                if (attrConfig.TdbAttribute == attributeName)
                {
                    return true;
                }
            }
            return false;
        }

        public TdbImportComponentAttributeConfiguration GetAttributeConfiguration(IfcObjectDefinition ifcObject, string property)
        {
            if (ifcObject is IfcTypeObject)
            {
                // Picks the collection from the object's kind and returns the first mapping whose
                // IFC attribute matches, or null when none does.
                return this.TypeAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == property);
            }
            return this.InstanceAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == property);
        }

        public TdbImportComponentAttributeConfiguration GetAttributeConfiguration(string ifcPropertyPath)
        {
            // Type mappings are searched first, so when both lists hold the same path the type
            // mapping is returned.
            var attr = this.TypeAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == ifcPropertyPath);
            if (attr != null) return attr;
            return InstanceAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == ifcPropertyPath);
        }

        /// <summary>
        /// Returns true if the settings, one or more attributes has changed.
        /// </summary>
        public bool HasConfigurationChanged()
        {
            // Reading InstanceAttributes and TypeAttributes below can load the mappings from the
            // database as a side effect.
            if (base.HasChanged)
            {
                return true;
            }
            foreach (TdbImportComponentAttributeConfiguration attribConfig in this.InstanceAttributes)
            {
                if (attribConfig.HasChanged)
                {
                    return true;
                }
            }
            foreach (TdbImportComponentAttributeConfiguration attribConfig in this.TypeAttributes)
            {
                if (attribConfig.HasChanged)
                {
                    return true;
                }
            }
            // A pending deletion counts as a change even when nothing else was edited.
            if (this.deletedAttributes != null && this.deletedAttributes.Count > 0)
            {
                return true;
            }
            return false;
        }

        public void RemoveAttributeConfiguration(IfcObjectDefinition forIfcObject, TdbImportComponentAttributeConfiguration attributeConfiguration)
        {
            if (forIfcObject is IfcTypeObject)
            {
                // The removal raises Attributes_CollectionChanged, which marks the mapping deleted
                // and queues it for Save.
                TypeAttributes.Remove(attributeConfiguration);
            }
            else
            {
                this.InstanceAttributes.Remove(attributeConfiguration);
            }
        }

        /// <summary>
        /// Builds a key from the mapped property values, type values first and then instance
        /// values, each followed by ';'. Empty or null values are skipped. For example, type values
        /// "Wall" and "" with instance value "A1" give "Wall;A1;". With no type, only instance
        /// values are used, and with no values at all the key is empty.
        /// </summary>
        internal string GetGroupValue(IfcObject obj, IfcTypeObject type)
        {
            string groupKey = string.Empty;
            if (type != null)
            {
                foreach (TdbImportComponentAttributeConfiguration attrConfig in this.TypeAttributes)
                {
                    string value = type.GetExPropertyStringValue(attrConfig.IfcAttribute);
                    if (!string.IsNullOrEmpty(value))
                    {
                        groupKey += value + ";";
                    }
                }
            }
            foreach (TdbImportComponentAttributeConfiguration attrConfig in this.InstanceAttributes)
            {
                string value = obj.GetExPropertyStringValue(attrConfig.IfcAttribute);
                if (!string.IsNullOrEmpty(value))
                {
                    groupKey += value + ";";
                }
            }
            return groupKey;
        }

        /// <summary>
        /// Loads the collection of attribute mappings.
        /// </summary>
        private void LoadAttributeConfigurations()
        {
            if (!this.attributeConfigurationsLoaded)
            {
                // The flag is set before loading, so a nested read of InstanceAttributes or
                // TypeAttributes during the load does not start a second load.
                this.attributeConfigurationsLoaded = true;
                this.instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
                this.typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
                if (!IsRuntimeConfiguration)
                {
                    TdbImportComponentConfiguration.TdbImportComponentAttributeConfigurationBuilder builder = new TdbImportComponentAttributeConfigurationBuilder(this.Project, this);
                    // Loads every mapping row whose comp_configuration column equals this
                    // configuration's id.
                    var items = builder.GetItemsDefaultAttributesByCondition("comp_configuration", "=", this.GetValue("id"));
                    foreach (TdbImportComponentAttributeConfiguration attributeConfiguration in items)
                    {
                        // Only the exact value "instance" goes to the instance list; any other
                        // stored type, including an empty one, goes to the type list.
                        if (attributeConfiguration.GetAttribute("type").StrValue == "instance")
                        {
                            instanceAttributes.Add(attributeConfiguration);
                        }
                        else
                        {
                            typeAttributes.Add(attributeConfiguration);
                        }
                    }
                }
                // Attached after the initial fill, so loading does not queue anything; only later
                // removals are tracked.
                this.instanceAttributes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Attributes_CollectionChanged);
                this.typeAttributes.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Attributes_CollectionChanged);
            }
        }

        private void IfcClasses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            string strIfcClasses = string.Empty;
            if (this.ifcClasses != null)
            {
                // Rejoins with ';', the same separator the IfcClasses getter splits on, e.g. two
                // classes become "IfcWall;IfcSlab".
                strIfcClasses = string.Join(";", ifcClasses.ToArray());
            }
            base.SetValue("ifc_classes", strIfcClasses);
            // Label is computed from the class list, so its bound views must refresh on every
            // class change.
            OnPropertyChanged("Label");
        }

        private void Attributes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Additions need no tracking because new mappings are saved with their collection;
            // only removals must be remembered.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (DbItem attributeConfig in e.OldItems)
                {
                    // The item is flagged as deleted before it is queued, which lets its later
                    // Save write the removal.
                    attributeConfig.IsDeleted = true;
                    if (this.deletedAttributes == null)
                    {
                        this.deletedAttributes = new List<DbItem>();
                    }
                    this.deletedAttributes.Add(attributeConfig);
                }
            }
        }

        /// <summary>
        /// Creates and loads mapping rows and links each one to the owning component configuration.
        /// </summary>
        private class TdbImportComponentAttributeConfigurationBuilder : DbItemBuilderSimple<TdbImportComponentAttributeConfiguration>
        {
            private TdbImportComponentConfiguration configuration;

            internal TdbImportComponentAttributeConfigurationBuilder(IProject project, TdbImportComponentConfiguration configuration)
                : base(project, "tdb_ifc_import_component_attribute_configuration", "ifc_attribute")
            {
                this.configuration = configuration;
            }

            protected override List<DbAttributeDefinition> BuildAttributes()
            {
                return new List<DbAttributeDefinition>
                {
                    new DbSerialAttributeDefinition("id"),
                    new DbValueAttributeDefinition("Configuration", "comp_configuration", true, false, new AttributeType(AttributeUnitType.ForeignKeyID)),
                    new DbValueAttributeDefinition("Type", "type", false, false, new AttributeType(AttributeUnitType.String)),
                    new DbValueAttributeDefinition("IfcAttribute", "ifc_attribute", false, false, new AttributeType(AttributeUnitType.String)),
                    new DbValueAttributeDefinition("TdbAttribute", "tdb_attribute", false, true, new AttributeType(AttributeUnitType.String)),
                    new DbValueAttributeDefinition("FlagNo", "flag_no", false, true, new AttributeType(AttributeUnitType.String)),
                    new DbValueAttributeDefinition("GroupNo", "group_no", false, true, new AttributeType(AttributeUnitType.String)),
                    new DbValueAttributeDefinition("GroupElementNo", "group_element_no", false, true, new AttributeType(AttributeUnitType.String)),
                    new DbValueAttributeDefinition("FieldNo", "field_no", false, true, new AttributeType(AttributeUnitType.String)),
                };
            }

            protected override void AfterLoad(TdbImportComponentAttributeConfiguration onItem)
            {
                // Every loaded mapping gets its back-reference to the owning configuration.
                onItem.ComponentConfiguration = configuration;
            }
        }
    }
}
