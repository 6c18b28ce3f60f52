// Stand-in for the Revit API (host program): families, family types (symbols), instances and linked models.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public enum FamilyPlacementType
    {
        OneLevelBased, OneLevelBasedHosted, TwoLevelsBased, ViewBased, WorkPlaneBased, CurveBased, CurveBasedDetail, CurveDrivenStructural, Adaptive, Invalid
    }

    public class Family : Element
    {
        public Family() { FamilyPlacementType = FamilyPlacementType.OneLevelBased; IsEditable = true; }
        public Category FamilyCategory { get; set; }
        public FamilyPlacementType FamilyPlacementType { get; set; }
        public bool IsEditable { get; set; }
        /// <summary>The document the host opens when the family is edited.</summary>
        public Document FamilyDocument { get; set; }
        /// <summary>The types of the family in its document.</summary>
        public ISet<ElementId> GetFamilySymbolIds()
        {
            return new HashSet<ElementId>(Document == null ? new ElementId[0] : new FilteredElementCollector(Document).OfClass(typeof(FamilySymbol)).ToElements().Cast<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
        }
    }

    public class FamilySymbol : ElementType
    {
        Family family;

        public FamilySymbol()
        {
            var familyName = AddParameter(Parameter.BuiltIn(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM, ParameterType.Text, BuiltInParameterGroup.INVALID, StorageType.String, null, true));
            familyName.Computed = () => family == null ? null : family.Name;
        }

        public Family Family
        {
            get { return family; }
            set { family = value; if (value != null) { FamilyName = value.Name; if (Category == null) Category = value.FamilyCategory; } }
        }
        public bool IsActive { get; private set; }
        /// <summary>
        /// Only sets the flag; Revit's Activate also regenerates the type in the document and must
        /// run inside a transaction.
        /// </summary>
        public void Activate() { IsActive = true; }

        /// <summary>Preview image of the type; the stand-in draws an empty bitmap of the size asked for.</summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size size) { return new System.Drawing.Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height)); }
    }

    public enum ElementOnPhaseStatus { None, Past, Existing, Demolished, New, Future, Temporary, NotYetConstructed }

    public class FamilyInstance : Element
    {
        readonly Dictionary<ElementId, Room> roomsByPhase = new Dictionary<ElementId, Room>();

        public FamilyInstance(FamilySymbol symbol)
        {
            Symbol = symbol;
            if (symbol != null) { TypeId = symbol.Id; Category = symbol.Category; Name = symbol.Name; }
            AddParameter(Parameter.BuiltIn(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, StorageType.String));
            AddParameter(Parameter.BuiltIn(BuiltInParameter.ALL_MODEL_MARK, ParameterType.Text, BuiltInParameterGroup.PG_IDENTITY_DATA, StorageType.String));
            CreatedPhaseId = ElementId.InvalidElementId;
            DemolishedPhaseId = ElementId.InvalidElementId;
        }

        public FamilySymbol Symbol { get; set; }
        public Element Host { get; set; }
        public Room Room { get; set; }
        public Room FromRoom { get; set; }
        public Room ToRoom { get; set; }
        public Space Space { get; set; }
        /// <summary>Area this insert cuts out of its host (host data).</summary>
        public double OpeningArea { get; set; }
        public ElementId CreatedPhaseId { get; set; }
        public ElementId DemolishedPhaseId { get; set; }

        /// <summary>
        /// A phase with no stored room gives the Room property, whatever that phase is; Revit works
        /// out the room the instance lies in during that phase.
        /// </summary>
        public Room get_Room(Phase phase) { Room r; return roomsByPhase.TryGetValue(phase.Id, out r) ? r : Room; }
        /// <summary>
        /// Revit has no setter for the per-phase room; the stub lets a model assign one.
        /// </summary>
        public void set_Room(Phase phase, Room room) { roomsByPhase[phase.Id] = room; }

        /// <summary>Status of the element in a phase, from the phases it was created and demolished in (by phase order in the document).</summary>
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            if (Document == null || CreatedPhaseId == ElementId.InvalidElementId) return ElementOnPhaseStatus.Existing;
            var phases = Document.Phases.Select(p => p.Id).ToList();
            int at = phases.IndexOf(phaseId), created = phases.IndexOf(CreatedPhaseId), demolished = phases.IndexOf(DemolishedPhaseId);
            if (at < 0) return ElementOnPhaseStatus.None;
            if (at < created) return ElementOnPhaseStatus.Future;
            if (demolished >= 0 && at > demolished) return ElementOnPhaseStatus.Past;
            if (demolished == at) return created == at ? ElementOnPhaseStatus.Temporary : ElementOnPhaseStatus.Demolished;
            return created == at ? ElementOnPhaseStatus.New : ElementOnPhaseStatus.Existing;
        }
    }

    /// <summary>A linked model placed in the host document.</summary>
    public class RevitLinkInstance : Element
    {
        /// <summary>
        /// Revit creates link instances through RevitLinkInstance.Create, so this public
        /// constructor exists only in the stub; a null transform becomes the identity.
        /// </summary>
        public RevitLinkInstance(Document linkDocument, Transform transform) { LinkDocument = linkDocument; Transform = transform ?? Transform.Identity; }
        public Document LinkDocument { get; set; }
        public Transform Transform { get; set; }
        public Document GetLinkDocument() { return LinkDocument; }
        public Transform GetTotalTransform() { return Transform; }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
}
