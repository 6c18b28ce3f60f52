// Stand-in for the Revit API (host program): Element, Parameter, Definition and Category kept as plain objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>An element of a Document: id, category, type, location and its list of parameters.</summary>
    public class Element
    {
        readonly List<Parameter> parameters = new List<Parameter>();
        string name;

        /// <summary>
        /// Revit gives elements no public constructor. Here any code can make one, with an invalid
        /// id, no level and a random GUID text as UniqueId.
        /// </summary>
        public Element() { Id = ElementId.InvalidElementId; UniqueId = Guid.NewGuid().ToString(); LevelId = ElementId.InvalidElementId; }

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; }
        /// <summary>
        /// Settable here; in Revit UniqueId is read-only and set by the host.
        /// </summary>
        public string UniqueId { get; set; }
        public virtual string Name { get { return name; } set { name = value; } }
        public Category Category { get; set; }
        public ElementId LevelId { get; set; }
        public Location Location { get; set; }
        public DesignOption DesignOption { get; set; }
        public ElementId GetTypeId() { return TypeId ?? ElementId.InvalidElementId; }
        internal ElementId TypeId { get; set; }
        /// <summary>False once the element has been deleted from its document.</summary>
        public bool IsValidObject { get { return Document != null && Document.GetElement(Id) == this; } }

        /// <summary>Bounding box of the element; the stand-in keeps one box for all views.</summary>
        public BoundingBoxXYZ BoundingBox { get; set; }
        public BoundingBoxXYZ get_BoundingBox(View view) { return BoundingBox; }

        public ParameterSet Parameters { get { return new ParameterSet(parameters); } }

        /// <summary>Adds a parameter to this element (used by the host when building the model).</summary>
        public Parameter AddParameter(Parameter parameter)
        {
            parameter.Element = this;
            parameters.Add(parameter);
            return parameter;
        }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return parameters.FirstOrDefault(p => p.Definition is InternalDefinition && ((InternalDefinition)p.Definition).BuiltInParameter == parameterId);
        }

        internal Parameter get_Parameter(Definition definition)
        {
            // Matches by reference or by equal name, so two definitions with one name count as the
            // same. Revit's get_Parameter(Definition) is public.
            return parameters.FirstOrDefault(p => p.Definition == definition || (p.Definition != null && definition != null && p.Definition.Name == definition.Name));
        }

        public Parameter LookupParameter(string name) { return parameters.FirstOrDefault(p => p.Definition != null && p.Definition.Name == name); }

        public static ChangeType GetChangeTypeElementAddition() { return new ChangeType("Addition", null); }
        public static ChangeType GetChangeTypeParameter(ElementId parameterId) { return new ChangeType("Parameter", parameterId); }
    }

    /// <summary>Kind of change an updater trigger reacts to.</summary>
    public class ChangeType
    {
        internal ChangeType(string kind, ElementId parameterId) { Kind = kind; ParameterId = parameterId; }
        internal string Kind { get; private set; }
        internal ElementId ParameterId { get; private set; }
    }

    public class ElementType : Element
    {
        public string FamilyName { get; set; }
    }

    public class DesignOption : Element
    {
        public bool IsPrimary { get; set; }
        /// <summary>The design option being edited, or invalid id for the main model.</summary>
        public static ElementId GetActiveDesignOptionId(Document document) { return document.ActiveDesignOptionId ?? ElementId.InvalidElementId; }
    }

    public class Phase : Element { }
    /// <summary>The phases of a document in order (PhaseArray in the host).</summary>
    public class PhaseArray : List<Phase> { }

    public class Level : Element
    {
        public double Elevation { get; set; }
    }

    /// <summary>Project information; its values are the PROJECT_* parameters.</summary>
    public class ProjectInfo : Element { }

    /// <summary>A parameter of an element; the value is held as object of the kind StorageType names.</summary>
    public class Parameter
    {
        object stored;
        /// <summary>A value the host works out when it is read (e.g. a wall's computed area).</summary>
        internal Func<object> Computed { get; set; }
        object value { get { return Computed != null ? Computed() : stored; } set { stored = value; } }

        /// <summary>A built-in parameter as the host puts it on its elements, named by its label.</summary>
        internal static Parameter BuiltIn(BuiltInParameter id, ParameterType type, BuiltInParameterGroup group, StorageType storage, object value = null, bool isReadOnly = false)
        {
            return new Parameter(new InternalDefinition(LabelUtils.GetLabelFor(id), type, group, id), storage, value, isReadOnly);
        }

        public Parameter(Definition definition, StorageType storageType, object value = null, bool isReadOnly = false)
        {
            Definition = definition;
            StorageType = storageType;
            this.value = value;
            IsReadOnly = isReadOnly;
            // Non-built-in parameters get a hash-based id from 1000000 to 1999999 (a name hash of
            // 2345678 gives 345678 + 1000000 = 1345678), tied to no element, unlike Revit's
            // ParameterElement ids.
            Id = definition is InternalDefinition ? new ElementId(((InternalDefinition)definition).BuiltInParameter) : new ElementId(definition == null ? -1 : Math.Abs(definition.Name.GetHashCode()) % 1000000 + 1000000);
        }

        public Definition Definition { get; private set; }
        public StorageType StorageType { get; private set; }
        public bool IsReadOnly { get; set; }
        public Element Element { get; internal set; }
        public ElementId Id { get; private set; }
        public bool IsShared { get { return Definition is ExternalDefinition; } }
        public Guid GUID { get { var e = Definition as ExternalDefinition; if (e == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Not a shared parameter"); return e.GUID; } }
        public bool HasValue { get { return value != null; } }

        public string AsString() { return StorageType == StorageType.String ? (string)value : null; }
        public double AsDouble() { return value == null ? 0.0 : Convert.ToDouble(value); }
        public int AsInteger() { return value == null ? 0 : (value is ElementId ? ((ElementId)value).IntegerValue : Convert.ToInt32(value)); }
        public ElementId AsElementId() { return value as ElementId ?? ElementId.InvalidElementId; }

        public string AsValueString()
        {
            if (value == null) return null;
            switch (StorageType)
            {
                // Gives the raw internal-unit number with no unit text. Revit formats it in the
                // document's display units, so 10 feet shows as "3048 mm" in a metric project.
                case StorageType.Double: return AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture);
                case StorageType.ElementId:
                    var e = Element != null && Element.Document != null ? Element.Document.GetElement(AsElementId()) : null;
                    return e != null ? e.Name : AsElementId().ToString();
                // A YesNo parameter comes out as "1" or "0" here, where Revit shows "Yes" or "No".
                default: return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        bool SetValue(object v, StorageType kind)
        {
            if (IsReadOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (StorageType != kind) return false;
            if (Element != null && Element.Document != null && !Element.Document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            value = v;
            return true;
        }

        /// <summary>The host setting a computed value (read-only parameters included).</summary>
        internal void SetQuiet(object v) { value = v; }

        public bool Set(string v) { return SetValue(v, StorageType.String); }
        public bool Set(double v) { return SetValue(v, StorageType.Double); }
        public bool Set(int v) { return SetValue(v, StorageType.Integer); }
        public bool Set(ElementId v) { return SetValue(v, StorageType.ElementId); }

        public bool SetValueString(string text)
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    double d;
                    // Reads a plain invariant number and stores it unconverted. Revit reads
                    // display units, so "3000" in a millimetre project becomes 3000 mm there but
                    // 3000 internal units here, and "3000 mm" fails here.
                    if (!double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return false;
                    return Set(d);
                case StorageType.Integer:
                    int i;
                    if (!int.TryParse(text, out i)) return false;
                    return Set(i);
                default:
                    return false;
            }
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        readonly List<Parameter> items;
        internal ParameterSet(IEnumerable<Parameter> items) { this.items = items.ToList(); }
        public IEnumerator<Parameter> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class Definition
    {
        protected Definition(string name, ParameterType parameterType, BuiltInParameterGroup group)
        {
            Name = name; ParameterType = parameterType; ParameterGroup = group;
        }
        public string Name { get; private set; }
        public ParameterType ParameterType { get; private set; }
        public BuiltInParameterGroup ParameterGroup { get; private set; }
    }

    /// <summary>Definition of a built-in or project parameter.</summary>
    public class InternalDefinition : Definition
    {
        public InternalDefinition(string name, ParameterType parameterType, BuiltInParameterGroup group, BuiltInParameter builtInParameter = BuiltInParameter.INVALID)
            : base(name, parameterType, group) { BuiltInParameter = builtInParameter; }
        public BuiltInParameter BuiltInParameter { get; private set; }
    }

    /// <summary>Definition of a shared parameter (from a shared parameter file).</summary>
    public class ExternalDefinition : Definition
    {
        public ExternalDefinition(string name, ParameterType parameterType, BuiltInParameterGroup group, Guid guid)
            : base(name, parameterType, group) { GUID = guid; }
        public Guid GUID { get; private set; }
    }

    public class Category
    {
        public Category(string name, BuiltInCategory builtInCategory, CategoryType categoryType = CategoryType.Model)
        {
            // Every category allows bound parameters here; in Revit some, such as many annotation
            // categories, do not.
            Name = name; Id = new ElementId(builtInCategory); CategoryType = categoryType; AllowsBoundParameters = true;
        }
        public string Name { get; private set; }
        public ElementId Id { get; private set; }
        public CategoryType CategoryType { get; private set; }
        public bool AllowsBoundParameters { get; set; }
        public bool IsTagCategory { get; set; }
    }

    /// <summary>The categories of a document, by name.</summary>
    public class CategoryNameMap : IEnumerable
    {
        readonly List<Category> items = new List<Category>();
        /// <summary>Adds a category to the document's settings (the host's part).</summary>
        public void Add(Category category) { items.Add(category); }
        public bool Contains(string name) { return items.Any(c => c.Name == name); }
        public Category this[string name] { get { return items.FirstOrDefault(c => c.Name == name); } }
        public Category get_Item(BuiltInCategory category) { var id = new ElementId(category); return items.FirstOrDefault(c => c.Id == id); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Categories : CategoryNameMap
    {
        [System.Runtime.CompilerServices.IndexerName("ItemByBuiltInCategory")]
        public Category this[BuiltInCategory category] { get { return get_Item(category); } }
    }

    public class CategorySet : IEnumerable
    {
        readonly List<Category> items = new List<Category>();
        public int Size { get { return items.Count; } }
        public bool IsEmpty { get { return items.Count == 0; } }
        public bool Insert(Category category) { if (Contains(category)) return false; items.Add(category); return true; }
        public bool Contains(Category category) { return items.Any(c => c.Id == category.Id); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Settings
    {
        public Settings() { Categories = new Categories(); }
        public Categories Categories { get; private set; }
    }
}
