// Stand-in for the Revit API (host program): shared parameter file, definition groups and parameter bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories) { }
    }

    /// <summary>
    /// Project and shared parameters bound to categories of the document. A bound definition becomes a parameter
    /// of every element of those categories (instances for an InstanceBinding, types for a TypeBinding).
    /// </summary>
    public class BindingMap : IEnumerable
    {
        readonly List<KeyValuePair<Definition, Binding>> map = new List<KeyValuePair<Definition, Binding>>();
        readonly Document document;

        internal BindingMap(Document document) { this.document = document; }

        static StorageType StorageOf(ParameterType type)
        {
            switch (type)
            {
                case ParameterType.Text: case ParameterType.URL: case ParameterType.MultilineText: return StorageType.String;
                case ParameterType.Integer: case ParameterType.YesNo: return StorageType.Integer;
                case ParameterType.Number: case ParameterType.Length: case ParameterType.Area: case ParameterType.Volume: case ParameterType.Currency: return StorageType.Double;
                default: return StorageType.String;
            }
        }

        /// <summary>Adds the bound parameters the element lacks.</summary>
        internal void Apply(Element element)
        {
            foreach (var pair in map)
            {
                var binding = pair.Value as ElementBinding;
                if (binding == null || element.Category == null || !binding.Categories.Contains(element.Category)) continue;
                if ((binding is TypeBinding) != (element is ElementType)) continue;
                if (element.get_Parameter(pair.Key) == null)
                    element.AddParameter(new Parameter(pair.Key, StorageOf(pair.Key.ParameterType)));
            }
        }

        void ApplyAll() { foreach (var e in document.Elements) Apply(e); }

        int IndexOf(Definition key) { return map.FindIndex(p => p.Key == key || p.Key.Name == key.Name); }

        public Binding this[Definition key] { get { int i = IndexOf(key); return i < 0 ? null : map[i].Value; } }

        public bool Insert(Definition key, Binding item)
        {
            if (IndexOf(key) >= 0) return false;
            map.Add(new KeyValuePair<Definition, Binding>(key, item));
            ApplyAll();
            return true;
        }

        public bool ReInsert(Definition key, Binding item)
        {
            int i = IndexOf(key);
            if (i < 0) return Insert(key, item);
            map[i] = new KeyValuePair<Definition, Binding>(map[i].Key, item);
            ApplyAll();
            return true;
        }

        /// <summary>Walks the bound definitions: Key is the definition, Current its binding.</summary>
        public DefinitionBindingMapIterator ForwardIterator() { return new DefinitionBindingMapIterator(map); }
        public IEnumerator GetEnumerator() { return map.Select(p => p.Value).GetEnumerator(); }
    }

    public class DefinitionBindingMapIterator
    {
        readonly List<KeyValuePair<Definition, Binding>> items;
        int index = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { this.items = items.ToList(); }
        public bool MoveNext() { return ++index < items.Count; }
        public Definition Key { get { return items[index].Key; } }
        public object Current { get { return items[index].Value; } }
    }

    /// <summary>A shared parameter file in Revit's text format (*GROUP and *PARAM lines, tab separated).</summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string filename) { Filename = filename; Groups = new DefinitionGroups(this); }
        internal string Filename { get; private set; }
        public DefinitionGroups Groups { get; private set; }

        internal static DefinitionFile Open(string filename)
        {
            if (!File.Exists(filename)) return null;
            var file = new DefinitionFile(filename);
            var groupNames = new Dictionary<string, DefinitionGroup>();
            foreach (var line in File.ReadAllLines(filename))
            {
                var f = line.Split('\t');
                if (f[0] == "GROUP" && f.Length >= 3)
                    groupNames[f[1]] = file.Groups.AddLoaded(f[2]);
                else if (f[0] == "PARAM" && f.Length >= 6 && groupNames.ContainsKey(f[5]))
                {
                    ParameterType type;
                    if (!Enum.TryParse(f[3], true, out type)) type = ParameterType.Text;
                    groupNames[f[5]].Definitions.AddLoaded(new ExternalDefinition(f[2], type, BuiltInParameterGroup.INVALID, new Guid(f[1])));
                }
            }
            return file;
        }

        internal void Save()
        {
            var lines = new List<string>
            {
                "# This is a Revit shared parameter file.",
                "# Do not edit manually.",
                "*META\tVERSION\tMINVERSION",
                "META\t2\t1",
                "*GROUP\tID\tNAME",
            };
            var groups = Groups.ToList();
            for (int i = 0; i < groups.Count; i++) lines.Add("GROUP\t" + (i + 1) + "\t" + groups[i].Name);
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE");
            for (int i = 0; i < groups.Count; i++)
                foreach (ExternalDefinition d in groups[i].Definitions)
                    lines.Add("PARAM\t" + d.GUID + "\t" + d.Name + "\t" + d.ParameterType.ToString().ToUpperInvariant() + "\t\t" + (i + 1) + "\t1\t\t1");
            File.WriteAllLines(Filename, lines);
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        readonly DefinitionFile file;
        readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }

        public bool IsEmpty { get { return groups.Count == 0; } }

        internal DefinitionGroup AddLoaded(string name) { var g = new DefinitionGroup(file, name); groups.Add(g); return g; }

        public DefinitionGroup Create(string name)
        {
            if (groups.Any(g => g.Name == name)) throw new Autodesk.Revit.Exceptions.ArgumentException("A group with this name already exists.");
            var g = AddLoaded(name);
            file.Save();
            return g;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() { return groups.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name) { Name = name; Definitions = new Definitions(file); }
        public string Name { get; private set; }
        public Definitions Definitions { get; private set; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        readonly DefinitionFile file;
        readonly List<Definition> items = new List<Definition>();
        internal Definitions(DefinitionFile file) { this.file = file; }


        internal void AddLoaded(ExternalDefinition d) { items.Add(d); }

        public Definition Create(string name, ParameterType type, bool visible)
        {
            if (items.Any(x => x.Name == name)) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition with this name already exists.");
            var d = new ExternalDefinition(name, type, BuiltInParameterGroup.INVALID, Guid.NewGuid());
            AddLoaded(d);
            file.Save();
            return d;
        }

        public IEnumerator<Definition> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
