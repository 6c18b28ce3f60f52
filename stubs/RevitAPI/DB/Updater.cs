// Stand-in for the Revit API (host program): dynamic model updaters, their registry and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class AddInId
    {
        public AddInId(Guid val) { Guid = val; }
        public Guid Guid { get; private set; }
        public override bool Equals(object obj) { var o = obj as AddInId; return o != null && o.Guid == Guid; }
        public override int GetHashCode() { return Guid.GetHashCode(); }
    }

    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid guid) { AddInId = addInId; Guid = guid; }
        public AddInId AddInId { get; private set; }
        public Guid Guid { get; private set; }
        public override bool Equals(object obj) { var o = obj as UpdaterId; return o != null && o.Guid == Guid && Equals(o.AddInId, AddInId); }
        public override int GetHashCode() { return Guid.GetHashCode(); }
    }

    public enum ChangePriority
    {
        GridsLevelsReferencePlanes, FloorsRoofsStructuralWalls, Structure, MEPAccessoriesFittingsSegmentsWires,
        MEPCalculations, MEPFixtures, MEPSystems, InteriorWalls, DoorsOpeningsWindows, FreeStandingComponents, Annotations, Views, RoomsSpacesZones
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    /// <summary>What changed in the transaction an updater is called for.</summary>
    public class UpdaterData
    {
        readonly Document document;
        readonly ICollection<ElementId> added, modified;

        internal UpdaterData(Document document, ICollection<ElementId> added, ICollection<ElementId> modified)
        {
            this.document = document;
            this.added = added;
            this.modified = modified;
        }

        public Document GetDocument() { return document; }
        public ICollection<ElementId> GetAddedElementIds() { return added.ToList(); }
        public ICollection<ElementId> GetModifiedElementIds() { return modified.ToList(); }
    }

    /// <summary>Registered updaters and their triggers. Notify plays the host's part after a change.</summary>
    public static class UpdaterRegistry
    {
        class Trigger { public ElementFilter Filter; public ChangeType Change; }
        class Entry { public IUpdater Updater; public bool Optional; public readonly List<Trigger> Triggers = new List<Trigger>(); }

        static readonly List<Entry> entries = new List<Entry>();

        static Entry Find(UpdaterId id) { return entries.FirstOrDefault(e => e.Updater.GetUpdaterId().Equals(id)); }

        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            if (updater == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("updater");
            if (IsUpdaterRegistered(updater.GetUpdaterId()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.");
            entries.Add(new Entry { Updater = updater, Optional = isOptional });
        }

        internal static bool IsUpdaterRegistered(UpdaterId id) { return Find(id) != null; }

        public static void UnregisterUpdater(UpdaterId id)
        {
            var e = Find(id);
            if (e == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
            entries.Remove(e);
        }

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            var e = Find(id);
            if (e == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
            e.Triggers.Add(new Trigger { Filter = filter, Change = change });
        }


        /// <summary>Number of triggers of a registered updater.</summary>
        public static int GetTriggerCount(UpdaterId id) { var e = Find(id); return e == null ? 0 : e.Triggers.Count; }

        /// <summary>
        /// Calls every registered updater whose triggers match the change, inside an open transaction as the host does:
        /// added elements match addition triggers, modified elements match parameter triggers for the changed parameters.
        /// </summary>
        public static void Notify(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> changedParameters = null)
        {
            added = added ?? new List<ElementId>();
            modified = modified ?? new List<ElementId>();
            foreach (var e in entries.ToList())
            {
                // Only addition and parameter triggers ever match here. Revit also runs updaters
                // for deletion, geometry and any-change triggers, which this stub never fires.
                var a = added.Where(id => e.Triggers.Any(t => t.Change.Kind == "Addition" && t.Filter.PassesFilter(document, id))).ToList();
                // When changedParameters is null, every parameter trigger matches. Revit fires a
                // parameter trigger only when that parameter has changed.
                var m = modified.Where(id => e.Triggers.Any(t => t.Change.Kind == "Parameter" && (changedParameters == null || changedParameters.Contains(t.Change.ParameterId)) && t.Filter.PassesFilter(document, id))).ToList();
                if (a.Count == 0 && m.Count == 0) continue;
                // Revit runs updaters itself while a transaction commits. Here they run only when
                // Notify is called, and the document is made modifiable for that call and then
                // restored.
                bool open = document.IsModifiable;
                document.IsModifiable = true;
                try { e.Updater.Execute(new UpdaterData(document, a, m)); }
                finally { document.IsModifiable = open; }
            }
        }
    }
}
