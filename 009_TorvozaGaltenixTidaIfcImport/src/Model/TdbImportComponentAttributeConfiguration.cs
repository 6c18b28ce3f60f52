/*
 * Maps one IFC attribute name to a target TDB attribute and stores the mapping as column values on
 * a DbItem row in the relation named by DbRelationName. The target is either a named attribute
 * string (tdb_attribute) or a field address held in four columns (flag_no, group_no,
 * group_element_no, field_no), and giving one of them a non-null value clears the other.
 * ImportAttribute resolves that target on first read and caches it behind importAttributeLoaded,
 * which the target setters reset when the target changes. ComponentConfiguration must be set
 * before a field target is resolved or the row is saved, since both read it.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System;

namespace Torvoza.Galtenix.Tida.IfcImport.Model
{
    public class TdbImportComponentAttributeConfiguration : DbItem
    {
        public enum ConfigurationAttributeType
        {
            Unknown,
            Instance,
            Type
        }

        /// <summary>
        /// Cache flag for importAttribute: while true the ImportAttribute getter returns the cached
        /// value, including a cached null, without looking it up again.
        /// </summary>
        private Boolean importAttributeLoaded = false;
        private ImportAttribute importAttribute;

        #region Properties
        public string IfcAttribute
        {
            get { return GetAttribute("ifc_attribute").StrValue; }
            set
            {
                SetValue("ifc_attribute", value);
                OnPropertyChanged("IfcAttribute");
            }
        }

        public string TdbAttribute
        {
            get { return GetAttribute("tdb_attribute").StrValue; }
            set
            {
                // Only a real change to a non-null name drops the cache; assigning null or the
                // same name keeps whatever ImportAttribute was resolved before.
                if (importAttributeLoaded && TdbAttribute != value && value != null)
                {
                    // Invalidate the loaded import attribute
                    importAttributeLoaded = false;
                }
                SetValue("tdb_attribute", value);
                // A named attribute and a field target exclude each other, so a non-null name
                // wipes the four field columns through the TdbField setter.
                if (value != null)
                    TdbField = null;
                OnPropertyChanged("TdbAttribute");
                // The label is derived from ImportAttribute, so it is announced as changed
                // together with the attribute name.
                OnPropertyChanged("TdbPropertyLabel");
            }
        }

        public ImportAttribute ImportAttribute
        {
            get
            {
                // The flag is set before the lookup, so a target that matches nothing is cached as
                // null and stays null until a setter resets the flag.
                if (!importAttributeLoaded)
                {
                    importAttributeLoaded = true;
                    Classes.Project project = (Classes.Project)base.Project;

                    // A field target takes precedence over a named attribute when both happen to
                    // be stored.
                    if (TdbField != null)
                    {
                        if (ComponentConfiguration.FieldManager == null)
                            throw new ApplicationException("An instance of FieldDataManager should be assigned to import configuration before creating an ImportAttribute");
                        
                        importAttribute = new DynamicImportAttribute(TdbField, ComponentConfiguration.FieldManager, project);
                    }
                    else if (!String.IsNullOrEmpty(TdbAttribute))
                    {
                        foreach (ImportAttribute importAttr in ((OldManager)((TdbManager)project.TdbManager)).ImportAttributesList)
                        {
                            // Comparison is case-insensitive through ToUpper, and the first match
                            // in ImportAttributesList wins, so "abc" matches an entry with id
                            // "ABC".
                            if (importAttr.AttributeStringId.ToUpper() == TdbAttribute.ToUpper())
                            {
                                importAttribute = importAttr;
                                break;
                            }
                        }
                    }
                }
                return importAttribute;
            }
            set
            {
                // Assigning marks the value as loaded, so a later read returns it as is instead of
                // replacing it with a lookup.
                if (importAttribute == value) return;
                importAttribute = value;
                importAttributeLoaded = true;
                OnPropertyChanged("TdbPropertyLabel");
            }
        }

        public FieldCache TdbField
        {
            get
            {
                // An empty or missing flag_no means no field target, whatever the other three
                // columns hold.
                string flag = GetAttribute("flag_no").StrValue;
                if (String.IsNullOrEmpty(flag)) return null;

                string group = GetAttribute("group_no").StrValue;
                string groupElement = GetAttribute("group_element_no").StrValue;
                string @field = GetAttribute("field_no").StrValue;
                // The field is looked up in the project's window cache on every read and is never
                // stored on this object.
                return ((Classes.Project)Project).TidaWindowCache.GetField(flag, group, groupElement, @field);
            }
            set
            {
                string flag, group,groupElement,@field;
                if (value == null)
                {
                    flag = null;
                    group = null;
                    groupElement = null;
                    @field = null;
                }
                else
                {
                    flag = value.FlagNo;
                    group = value.GroupNo;
                    groupElement = value.GroupElementNo;
                    @field = value.FieldNo;
                    // Only a non-null field drops the cached ImportAttribute; clearing the field
                    // leaves the cache as it is.
                    if (importAttributeLoaded)
                        importAttributeLoaded = false; // Invalidate
                }
                SetValue("flag_no", flag);
                SetValue("group_no", group);
                SetValue("group_element_no", groupElement);
                SetValue("field_no", @field);
                // Mirrors the TdbAttribute setter: a field target clears the named attribute, and
                // that null assignment does not call back into this setter.
                if (value != null)
                    TdbAttribute = null;
                OnPropertyChanged("TdbField");
                OnPropertyChanged("TdbPropertyLabel");
            }
        }

        public string TdbPropertyLabel
        {
            get
            {
                // Reading the label can trigger the lazy lookup in ImportAttribute; an unresolved
                // target gives an empty string.
                ImportAttribute iAttr = ImportAttribute;
                if (iAttr != null)
                {
                    return iAttr.Name;
                }
                return String.Empty;
            }
        }

        public ConfigurationAttributeType Type
        {
            get
            {
                // Stored as the lowercase strings "instance" or "type"; any other stored value
                // reads back as Unknown.
                switch (GetValue("type").ToString())
                {
                    case "instance":
                        return ConfigurationAttributeType.Instance;
                    case "type":
                        return ConfigurationAttributeType.Type;
                    default:
                        return ConfigurationAttributeType.Unknown;
                }
            }
            set
            {
                // Assigning Unknown writes nothing, so the previously stored type remains.
                switch (value)
                {
                    case ConfigurationAttributeType.Instance:
                        SetValue("type", "instance");
                        break;
                    case ConfigurationAttributeType.Type:
                        SetValue("type", "type");
                        break;
                }
            }
        }

        public override bool IsEditable 
	    {
	        get { return true;}
	    }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Owning component configuration; Save reads its id and the ImportAttribute getter reads
        /// its FieldManager.
        /// </summary>
        internal TdbImportComponentConfiguration ComponentConfiguration { get; set; }

        protected override string DbRelationName
        {
            get { return "tdb_ifc_import_component_attribute_configuration"; }
        }
        #region Constructors
        public TdbImportComponentAttributeConfiguration()
            : base() { }
        #endregion Constructors

        public TdbImportComponentAttributeConfiguration Clone()
        {
            // An already resolved import attribute is handed to the clone so it does not have to
            // be resolved again; an unresolved one is left for the clone to look up itself.
            TdbImportComponentAttributeConfiguration clone = (TdbImportComponentAttributeConfiguration)this.Clone<TdbImportComponentAttributeConfiguration>();
            if (importAttributeLoaded)
                clone.ImportAttribute = this.importAttribute; // Pass the generated importAttribute to the configuration.
            return clone;
        }

        public void RemoveImportAttribute()
        {
            // Assigning null marks the cache as loaded, so ImportAttribute returns null until
            // TdbAttribute or TdbField is set to a new target.
            ImportAttribute = null;
        }

        public override bool Save()
        {
            // Links the row to its parent by copying the parent's id into comp_configuration just
            // before the base save.
            LoadValue("comp_configuration", ComponentConfiguration.GetValue("id"));
            return base.Save();
        }
        #endregion Methods
    }
}
