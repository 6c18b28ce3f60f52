/*
 * Represents one named IFC property value taken from a type or instance object, and records
 * whether the component configuration maps it to a target attribute. AddValue can merge values
 * from further objects into it, which turns the entry into a comma-joined list and marks it as
 * having many values. GroupLabel and GroupOrder derive the display group from these flags.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Edm.IfcClasses;
using System.Text;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class PropertyViewModel
    {
        private readonly bool isGroupedBy;
        private readonly IfcObjectDefinition ifcObject;
        private readonly TdbImportComponentConfiguration componentConfiguration;
        private bool hasManyValues;

        private object value;

        private System.Collections.Generic.List<object> values;

        public PropertyViewModel(TdbImportComponentConfiguration componentConfiguration, IfcObjectDefinition ifcObject, string propertyName, object value)
        {
            this.componentConfiguration = componentConfiguration;
            this.ifcObject = ifcObject;
            Name = propertyName;
            Value = value;

            // A property counts as grouped only when the configuration returns an attribute
            // mapping for this object and name, and ImportDataTo then holds the mapped target
            // attribute.
            if (this.componentConfiguration != null)
            {
                var attribute = this.componentConfiguration.GetAttributeConfiguration(this.ifcObject, propertyName);
                if (attribute != null)
                {
                    ImportDataTo = attribute.TdbAttribute;
                    isGroupedBy = true;
                }
            }
        }


        public string GroupLabel => IsGroupedBy ? Language.Language.GetLang("LANG_GROUPED_VALUES") :
            (hasManyValues ? Language.Language.GetLang("LANG_DIFFERENT_VALUES") : Language.Language.GetLang("LANG_THE_REST"));

        /// <summary>
        /// For example, a grouped property with a target attribute and one value gives 0 + 1 + 5 =
        /// 6, while an unmapped property with many values gives 10 + 0 + 0 = 10.
        /// </summary>
        public int GroupOrder => 0 + 10 * (IsGroupedBy ? 0 : 1) + 1 * (string.IsNullOrEmpty(ImportDataTo) ? 0 : 1) + 5 * (hasManyValues ? 0 : 1);

        public bool HasManyValues => hasManyValues;

        public IfcObjectDefinition IfcObject => ifcObject;

        public string ImportDataTo
        {
            get; private set;
        }

        public bool IsGroupedBy => isGroupedBy;

        public bool IsTypeProperty => ifcObject is IfcTypeObject;

        public string Label => (IsTypeProperty ? Language.Language.GetLang("LANG_TYPE") : Language.Language.GetLang("LANG_INSTANCE")) + ": " + Name;

        public string Name
        {
            get; private set;
        }

        public object Value
        {
            get
            {
                if (values != null)
                {
                    var sb = new StringBuilder();
                    // The values list holds the value passed to the constructor followed by the
                    // added values. Each entry is followed by ", ", including the last one.
                    values.ForEach(val => sb.AppendFormat("{0}, ", val));
                    return sb.ToString();
                }
                else
                {
                    return value;
                }
            }

            private set
            {
                this.value = value;
            }
        }

        internal void AddValue(object newValue)
        {
            // newValue must be non-null because Equals is called on it; after the first merge
            // Value is the joined string, so the Contains check catches later duplicates instead.
            if (newValue.Equals(Value))
            {
                return;
            }
            if (values == null)
            {
                // For example, when the property was constructed with 5, AddValue(7) seeds the
                // list with 5 and then adds 7, so Value becomes "5, 7, ".
                values = new System.Collections.Generic.List<object> { value };
            }

            if (!values.Contains(newValue))
            {
                values.Add(newValue);
            }
            hasManyValues = true;
        }
    }
}
