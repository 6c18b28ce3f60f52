// Stand-in for the Revit API (host program): a Document holding a plain list of Elements.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    /// <summary>A Revit model: a list of elements keyed by id, its categories, project information and the active view.</summary>
    public class Document : IDisposable
    {
        readonly List<Element> elements = new List<Element>();
        int nextId = 1000;

        public Document() : this("Project1", null) { }

        public Document(string title, Application application)
        {
            Title = title;
            Application = application;
            Settings = new Settings();
            ParameterBindings = new BindingMap(this);
            Phases = new PhaseArray();
            Create = new Autodesk.Revit.Creation.Document(this);
            // A new project has the built-in categories and the project information element.
            foreach (var c in new[] {
                new Category("Rooms", BuiltInCategory.OST_Rooms), new Category("Areas", BuiltInCategory.OST_Areas),
                new Category("Spaces", BuiltInCategory.OST_MEPSpaces), new Category("Casework", BuiltInCategory.OST_Casework),
                new Category("Furniture", BuiltInCategory.OST_Furniture), new Category("Furniture Systems", BuiltInCategory.OST_FurnitureSystems),
                new Category("Plumbing Fixtures", BuiltInCategory.OST_PlumbingFixtures), new Category("Specialty Equipment", BuiltInCategory.OST_SpecialityEquipment),
                new Category("Project Information", BuiltInCategory.OST_ProjectInformation, CategoryType.Internal) })
                Settings.Categories.Add(c);
            var info = new ProjectInfo { Name = title, Category = Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation) };
            foreach (var id in new[] { BuiltInParameter.PROJECT_NAME, BuiltInParameter.PROJECT_NUMBER, BuiltInParameter.CLIENT_NAME, BuiltInParameter.PROJECT_ADDRESS,
                BuiltInParameter.PROJECT_AUTHOR, BuiltInParameter.PROJECT_BUILDING_NAME, BuiltInParameter.PROJECT_ISSUE_DATE, BuiltInParameter.PROJECT_STATUS,
                BuiltInParameter.PROJECT_ORGANIZATION_NAME, BuiltInParameter.PROJECT_ORGANIZATION_DESCRIPTION })
                info.AddParameter(Parameter.BuiltIn(id, ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, StorageType.String));
            ProjectInformation = AddElement(info);
        }

        public string Title { get; set; }
        /// <summary>The file the document was opened from (empty when never saved).</summary>
        public string PathName { get; set; }
        public bool IsFamilyDocument { get; set; }
        public bool IsLinked { get; set; }
        public bool IsReadOnly { get; set; }
        /// <summary>True while a transaction is open on this document.</summary>
        public bool IsModifiable { get; internal set; }
        public bool IsClosed { get; private set; }
        public Application Application { get; set; }
        public Settings Settings { get; private set; }
        public BindingMap ParameterBindings { get; private set; }
        public PhaseArray Phases { get; private set; }
        public ProjectInfo ProjectInformation { get; private set; }
        public View ActiveView { get; set; }
        public ElementId ActiveDesignOptionId { get; set; }

        readonly Dictionary<ElementId, PlanTopology> planTopologies = new Dictionary<ElementId, PlanTopology>();
        /// <summary>The closed circuits bounded by room-bounding elements on a level.</summary>
        public PlanTopology get_PlanTopology(Level level)
        {
            PlanTopology pt;
            if (!planTopologies.TryGetValue(level.Id, out pt)) planTopologies[level.Id] = pt = new PlanTopology(level);
            return pt;
        }
        public Autodesk.Revit.Creation.Document Create { get; private set; }

        /// <summary>All elements of the document, in the order they were added.</summary>
        public IList<Element> Elements { get { return elements.AsReadOnly(); } }

        /// <summary>Adds an element to the document and gives it a new id (the host's part of creating elements).</summary>
        public T AddElement<T>(T element) where T : Element
        {
            element.Document = this;
            element.Id = new ElementId(nextId++);
            elements.Add(element);
            ParameterBindings.Apply(element);
            var phase = element as Phase;
            if (phase != null) Phases.Add(phase);
            return element;
        }

        /// <summary>The element list as it is now (taken when a transaction starts).</summary>
        internal List<Element> TakeSnapshot() { return elements.ToList(); }

        /// <summary>Puts back the element list of a snapshot: elements added since are dropped, deleted ones return.
        /// Parameter values are not part of the snapshot.</summary>
        internal void RestoreSnapshot(List<Element> snapshot)
        {
            foreach (var e in elements) if (!snapshot.Contains(e)) e.Document = null;
            elements.Clear();
            elements.AddRange(snapshot);
            foreach (var e in elements) e.Document = this;
        }

        public Element GetElement(ElementId id)
        {
            if (id == null) return null;
            return elements.FirstOrDefault(e => e.Id == id);
        }

        public Element GetElement(string uniqueId) { return elements.FirstOrDefault(e => e.UniqueId == uniqueId); }

        void CheckModifiable()
        {
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            var element = GetElement(id);
            if (element == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
            elements.Remove(element);
            element.Document = null;
            var deleted = new List<ElementId> { id };
            // Instances of a deleted type go with it.
            foreach (var dependent in elements.Where(e => e.TypeId == id).ToList())
                deleted.AddRange(Delete(dependent.Id));
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            var deleted = new List<ElementId>();
            foreach (var id in ids.ToList())
                if (GetElement(id) != null) deleted.AddRange(Delete(id));
            return deleted;
        }

        public void Regenerate() { CheckModifiable(); }

        public bool Close() { IsClosed = true; return true; }
        public bool Close(bool saveModified) { IsClosed = true; return true; }

        /// <summary>Saves the document to a file: the stand-in writes its title and elements as text, one a line.</summary>
        public void SaveAs(string filepath)
        {
            if (IsModifiable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document is in a transaction.");
            var lines = new List<string> { "Revit document " + Title };
            lines.AddRange(elements.Select(e => e.Id + "\t" + e.GetType().Name + "\t" + e.Name));
            System.IO.File.WriteAllLines(filepath, lines);
        }

        /// <summary>
        /// Loads a family file into the project: the family is named after the file (the name the
        /// host gives it) and has one type of that name. False, with no family, when a family of
        /// that name is loaded already.
        /// </summary>
        public bool LoadFamily(string filename, out Family family)
        {
            CheckModifiable();
            if (!System.IO.File.Exists(filename)) throw new Autodesk.Revit.Exceptions.ArgumentException("The file does not exist.");
            string name = System.IO.Path.GetFileNameWithoutExtension(filename);
            family = null;
            if (elements.OfType<Family>().Any(f => f.Name == name)) return false;
            family = AddElement(new Family { Name = name });
            AddElement(new FamilySymbol { Name = name, Family = family });
            return true;
        }

        /// <summary>Opens a family for editing: returns the family document the host keeps for it.</summary>
        public Document EditFamily(Family family)
        {
            if (IsFamilyDocument) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Cannot edit a family from a family document.");
            if (family.FamilyDocument == null)
                family.FamilyDocument = new Document(family.Name, Application) { IsFamilyDocument = true };
            return family.FamilyDocument;
        }

        /// <summary>
        /// Exports the views as images: one blank picture per view named "&lt;FilePath&gt; - &lt;view type&gt; - &lt;view name&gt;.png"
        /// (the host renders the view; the stand-in only writes the file with the host's naming).
        /// </summary>
        public void ExportImage(ImageExportOptions options)
        {
            if (string.IsNullOrEmpty(options.FilePath)) throw new Autodesk.Revit.Exceptions.ArgumentException("FilePath is empty.");
            var ids = options.ExportRange == ExportRange.SetOfViews ? options.GetViewsAndSheets() : (ActiveView == null ? new List<ElementId>() : new List<ElementId> { ActiveView.Id });
            foreach (var id in ids)
            {
                var view = GetElement(id) as View;
                if (view == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The view does not exist.");
                string type = view.ViewType == ViewType.FloorPlan ? "Floor Plan" : view.ViewType == ViewType.CeilingPlan ? "Ceiling Plan" : view.ViewType.ToString();
                string file = options.FilePath + " - " + type + " - " + view.Name + ".png";
                int size = Math.Max(1, options.PixelSize);
                using (var bmp = new System.Drawing.Bitmap(size, size))
                    bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>
        /// Exports the model as IFC (the host's own exporter): the stand-in writes an IFC2x3 file
        /// "&lt;folder&gt;\&lt;name&gt;" holding the project and one IfcSpace per placed room or space
        /// (Name = number, LongName = name). True when the file is written.
        /// </summary>
        public bool Export(string folder, string name, IFCExportOptions options)
        {
            if (!System.IO.Directory.Exists(folder)) throw new Autodesk.Revit.Exceptions.ArgumentException("The folder does not exist.");
            var lines = new List<string> { "ISO-10303-21;", "HEADER;", "FILE_SCHEMA(('IFC2X3'));", "ENDSEC;", "DATA;",
                string.Format("#1=IFCPROJECT('{0}',$,'{1}',$,$,$,$,$,$);", UniqueGuid(ProjectInformation), Step(Title)) };
            int n = 2;
            foreach (var space in elements.OfType<Autodesk.Revit.DB.SpatialElement>().Where(e => e.Location != null))
                lines.Add(string.Format("#{0}=IFCSPACE('{1}',$,'{2}',$,$,$,$,'{3}',.ELEMENT.,.INTERNAL.,$);", n++, UniqueGuid(space), Step(space.Number), Step(space.Name)));
            lines.AddRange(new[] { "ENDSEC;", "END-ISO-10303-21;" });
            System.IO.File.WriteAllLines(System.IO.Path.Combine(folder, name), lines);
            return true;
        }

        static string Step(string text) { return (text ?? string.Empty).Replace("'", "''"); }

        /// <summary>A 22-character IFC GlobalId made from the element's unique id.</summary>
        static string UniqueGuid(Element element)
        {
            var bytes = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(element.UniqueId ?? element.Id.ToString()));
            return Convert.ToBase64String(bytes).Substring(0, 22).Replace('+', '_').Replace('/', '$');
        }

        public void Dispose() { }
    }

    /// <summary>Options of the host's IFC export (the stand-in's export takes them as they are).</summary>
    public class IFCExportOptions
    {
    }

}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Structure;

    /// <summary>Creates elements in a document (doc.Create).</summary>
    public class Document
    {
        readonly Autodesk.Revit.DB.Document document;
        internal Document(Autodesk.Revit.DB.Document document) { this.document = document; }

        void Check()
        {
            if (!document.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        public Room NewRoom(Phase phase)
        {
            Check();
            return document.AddElement(Room.CreateIn(document, null, null, phase));
        }

        public Room NewRoom(Level level, UV point)
        {
            Check();
            return document.AddElement(Room.CreateIn(document, level, point == null ? null : new XYZ(point.U, point.V, level == null ? 0 : level.Elevation), null));
        }

        /// <summary>Places an unplaced room in a plan circuit.</summary>
        public Room NewRoom(Room room, PlanCircuit circuit)
        {
            Check();
            if (room.Location != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The room is already placed.");
            var level = document.GetElement(circuit.LevelId) as Level;
            var inside = circuit.GetPointInside();
            room.LevelId = circuit.LevelId;
            room.Location = new LocationPoint(new XYZ(inside.U, inside.V, level == null ? 0 : level.Elevation));
            circuit.IsRoomLocated = true;
            return room;
        }

        public Space NewSpace(Phase phase)
        {
            Check();
            return document.AddElement(Space.CreateIn(document, null, null, phase));
        }

        public Space NewSpace(Level level, UV point)
        {
            Check();
            return document.AddElement(Space.CreateIn(document, level, point == null ? null : new XYZ(point.U, point.V, level == null ? 0 : level.Elevation), null));
        }

        public Space NewSpace(Level level, Phase phase, UV point)
        {
            Check();
            return document.AddElement(Space.CreateIn(document, level, point == null ? null : new XYZ(point.U, point.V, level == null ? 0 : level.Elevation), phase));
        }

        internal FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, StructuralType structuralType)
        {
            Check();
            return document.AddElement(new FamilyInstance(symbol) { Location = new LocationPoint(location) });
        }

        /// <summary>Places an instance of the symbol on a host element (e.g. in a room) on a level.</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
        {
            Check();
            if (symbol == null || symbol.Document != document) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not in this document.");
            if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            return document.AddElement(new FamilyInstance(symbol)
            {
                Location = new LocationPoint(location), Host = host, Room = host as Room, Space = host as Space,
                LevelId = level == null ? ElementId.InvalidElementId : level.Id
            });
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Events;

    /// <summary>The Revit application: version, language, product, shared parameter file and document events.</summary>
    public class Application
    {
        public Application()
        {
            VersionName = "Autodesk Revit 2019";
            VersionBuild = "20180328_1600(x64)";
            Language = Autodesk.Revit.ApplicationServices.LanguageType.English_USA;
            Product = ProductType.Revit;
            Create = new Autodesk.Revit.Creation.Application();
        }

        public string VersionName { get; set; }
        public string VersionBuild { get; set; }
        public LanguageType Language { get; set; }
        public ProductType Product { get; set; }
        public string SharedParametersFilename { get; set; }
        public Autodesk.Revit.Creation.Application Create { get; private set; }

        /// <summary>Opens the shared parameter file named by SharedParametersFilename (null when none is set or it does not exist).</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename)) return null;
            return DefinitionFile.Open(SharedParametersFilename);
        }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;

        /// <summary>Raises DocumentOpened (what the host does after opening a document).</summary>
        public void OnDocumentOpened(Document document) { DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document)); }
        /// <summary>Raises DocumentClosing.</summary>
        public void OnDocumentClosing(Document document) { DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(document)); }
        /// <summary>Raises FailuresProcessing with the given failures (what the host does when a transaction commits with failures).</summary>
        public void OnFailuresProcessing(FailuresAccessor accessor) { FailuresProcessing?.Invoke(this, new FailuresProcessingEventArgs(accessor)); }
    }

    /// <summary>Application seen by an external application at start-up (no document yet).</summary>
    public class ControlledApplication : Application { }

    public enum ProductType { Revit, Architecture, MEP }

    public enum LanguageType
    {
        Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5, Chinese_Simplified = 6,
        Chinese_Traditional = 7, Japanese = 8, Korean = 9, Russian = 10, Czech = 11, Polish = 12, Hungarian = 13,
        Brazilian_Portuguese = 14, English_GB = 15
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public Autodesk.Revit.DB.CategorySet NewCategorySet() { return new Autodesk.Revit.DB.CategorySet(); }
        public Autodesk.Revit.DB.InstanceBinding NewInstanceBinding(Autodesk.Revit.DB.CategorySet categories) { return new Autodesk.Revit.DB.InstanceBinding(categories); }
        public Autodesk.Revit.DB.TypeBinding NewTypeBinding(Autodesk.Revit.DB.CategorySet categories) { return new Autodesk.Revit.DB.TypeBinding(categories); }
    }
}
