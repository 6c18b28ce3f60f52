/*
 * Wraps one IFC object and its optional type object for display, caching their names and class
 * names at construction and using placeholders when no type is assigned. GetProperties collects
 * non-empty extended properties from the type and then from the instance, and wraps each one in a
 * PropertyViewModel bound to the given component configuration. GetTdbProperty resolves a target
 * attribute name through the configuration's type and instance attribute mappings, then reads the
 * mapped IFC property as a string.
 */
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.Edm.IfcClasses;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public class ComponentInstanceViewModel
    {
        public ComponentInstanceViewModel(IfcObject instance, IfcTypeObject type)
        {
            Type = type;
            Instance = instance;

            InstanceName = (string)Instance.Name;
            InstanceClass = Instance.ClassName;
            // Without a type, the view shows "-" as the type name and a bracketed localized
            // no-type text as the type class, so the type columns still get text.
            if (type != null)
            {
                TypeName = (string)Type.Name;
                TypeClass = Type.ClassName;
            }
            else
            {
                TypeName = "-";
                TypeClass = string.Format("[{0}]", Language.Language.GetLang("LANG_NO_TYPE_ASSIGNED"));
            }
        }

        public IfcObject Instance { get; private set; }

        public IfcTypeObject Type { get; private set; }

        public string InstanceName { get; private set; }

        public string InstanceClass { get; private set; }

        public string TypeName { get; private set; }

        public string TypeClass { get; private set; }

        internal PropertyViewModel GetInstanceProperty(string name, TdbImportComponentConfiguration config)
        {
            // Gives null when the extended property has no value, so callers must treat a missing
            // property as a null result.
            var value = Instance.GetExProperty(name).Value;
            if (value != null)
            {
                return new PropertyViewModel(config, Instance, name, value);
            }
            return null;
        }


        private static string[] propertiesBlackList = new string[0];

        internal List<PropertyViewModel> GetProperties(TdbImportComponentConfiguration config, bool instanceProperties)
        {
            var ret = new List<PropertyViewModel>();

            // Type properties are added before instance properties, so every type entry comes
            // before every instance entry in the list; both loops skip values whose text is empty
            // or "-".
            var type = Type;
            if (type != null)
            {
                foreach (var item in type.AllExProperties)
                {
                    if (propertiesBlackList.Contains(item.Key))
                    {
                        continue;
                    }
                    var txt = item.Value.ToString();

                    if (!string.IsNullOrEmpty(txt) && txt != "-")
                    {
                        ret.Add(new PropertyViewModel(config, type, item.Key, item.Value.Value));
                    }
                }
            }

            // The early exit needs all three conditions, so with a null configuration, with
            // configured instance attributes, or with instanceProperties true, the instance loop
            // still runs.
            if (config != null && config.InstanceAttributes.Count == 0 && !instanceProperties)
            {
                // Wenn keine Instance-Properties angegeben worden sind, Property-Abfrage sofort beenden
                // und nur Type-Properties übernehmen, um die Startzeit so klein wie möglich zu halten
                return ret;
            }
            var instance = Instance;
            foreach (var item in instance.AllExProperties)
            {
                if (propertiesBlackList.Contains(item.Key))
                {
                    continue;
                }
                var txt = item.Value.ToString();

                if (!string.IsNullOrEmpty(txt) && txt != "-")
                {
                    ret.Add(new PropertyViewModel(config, instance, item.Key, item.Value.Value));
                }
            }

            return ret;
        }

        internal string GetTdbProperty(string name, TdbImportComponentConfiguration config)
        {
            // Type mappings are checked first and the attribute name is matched
            // case-insensitively; a type match with no Type assigned falls through to the instance
            // mappings, and a null configuration or no match gives null.
            if (config != null)
            {
                var typeConfigAttr = config.TypeAttributes.FirstOrDefault(a => string.Compare(a.TdbAttribute, name, true) == 0);
                if (typeConfigAttr != null && Type != null)
                {
                    return Type.GetExPropertyStringValue(typeConfigAttr.IfcAttribute);
                }

                var instConfigAttr = config.InstanceAttributes.FirstOrDefault(a => string.Compare(a.TdbAttribute, name, true) == 0);
                if (instConfigAttr != null)
                {
                    return Instance.GetExPropertyStringValue(instConfigAttr.IfcAttribute);
                }
            }

            return null;
        }
    }
}
