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
        public InstanceBinding() : base(null) { }
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding() : base(null) { }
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
        public bool Contains(Definition key) { return IndexOf(key) >= 0; }
        public int Size { get { return map.Count; } }
        public bool IsEmpty { get { return map.Count == 0; } }

        public bool Insert(Definition key, Binding item) { return Insert(key, item, key.ParameterGroup); }
        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            if (Contains(key)) return false;
            map.Add(new KeyValuePair<Definition, Binding>(key, item));
            ApplyAll();
            return true;
        }

        public bool ReInsert(Definition key, Binding item) { return ReInsert(key, item, key.ParameterGroup); }
        public bool ReInsert(Definition key, Binding item, BuiltInParameterGroup parameterGroup)
        {
            int i = IndexOf(key);
            if (i < 0) return Insert(key, item, parameterGroup);
            map[i] = new KeyValuePair<Definition, Binding>(map[i].Key, item);
            ApplyAll();
            return true;
        }

        public bool Remove(Definition key) { int i = IndexOf(key); if (i < 0) return false; map.RemoveAt(i); return true; }

        public DefinitionBindingMapIterator ForwardIterator() { return new DefinitionBindingMapIterator(map); }
        public IEnumerator GetEnumerator() { return map.Select(p => p.Value).GetEnumerator(); }
    }

    public class DefinitionBindingMapIterator
    {
        readonly List<KeyValuePair<Definition, Binding>> items;
        int index = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { this.items = items.ToList(); }
        public bool MoveNext() { return ++index < items.Count; }
        public void Reset() { index = -1; }
        public Definition Key { get { return items[index].Key; } }
        public object Current { get { return items[index].Value; } }
    }

    /// <summary>A shared parameter file in Revit's text format (*GROUP and *PARAM lines, tab separated).</summary>
    public class DefinitionFile
    {
        internal DefinitionFile(string filename) { Filename = filename; Groups = new DefinitionGroups(this); }
        public string Filename { get; private set; }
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

        public int Size { get { return groups.Count; } }
        public bool IsEmpty { get { return groups.Count == 0; } }
        public DefinitionGroup this[string name] { get { return groups.FirstOrDefault(g => g.Name == name); } }

        internal DefinitionGroup AddLoaded(string name) { var g = new DefinitionGroup(file, name); groups.Add(g); return g; }

        public DefinitionGroup Create(string name)
        {
            if (this[name] != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A group with this name already exists.");
            var g = AddLoaded(name);
            file.Save();
            return g;
        }

        public IEnumerator<DefinitionGroup> GetEnumerator() { return groups.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name) { Name = name; Definitions = new Definitions(file, this); }
        public string Name { get; private set; }
        public Definitions Definitions { get; private set; }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ParameterType type) { Name = name; Type = type; Visible = true; }
        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public bool Visible { get; set; }
        public Guid? GUID { get; set; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        readonly DefinitionFile file;
        readonly DefinitionGroup group;
        readonly List<Definition> items = new List<Definition>();
        internal Definitions(DefinitionFile file, DefinitionGroup group) { this.file = file; this.group = group; }

        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public Definition this[string name] { get { return items.FirstOrDefault(d => d.Name == name); } }

        internal void AddLoaded(ExternalDefinition d) { d.OwnerGroup = group; items.Add(d); }

        public Definition Create(string name, ParameterType type) { return Create(new ExternalDefinitionCreationOptions(name, type)); }
        public Definition Create(string name, ParameterType type, bool visible) { return Create(new ExternalDefinitionCreationOptions(name, type) { Visible = visible }); }
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (this[options.Name] != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition with this name already exists.");
            var d = new ExternalDefinition(options.Name, options.Type, BuiltInParameterGroup.INVALID, options.GUID ?? Guid.NewGuid());
            AddLoaded(d);
            file.Save();
            return d;
        }

        public IEnumerator<Definition> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
