using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Room = Autodesk.Revit.DB.Architecture.Room;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.Sync.SpatialElement
{
    /// <summary>
    /// What a synchronization works on: Revit rooms, spaces or areas, with the labels shown to the
    /// user, the view family of their detail views, their attribute configuration and how a new one
    /// is made for a galteNix room.
    /// </summary>
    public abstract class SyncType
    {
        public abstract string RevitObjectLabel { get; }
        public abstract string GaltenixObjectLabel { get; }
        public virtual ViewFamily ViewFamily { get { return ViewFamily.FloorPlan; } }

        /// <summary>The attribute configuration the plug-in holds for this kind of element.</summary>
        public abstract AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data);

        /// <summary>The elements of the model the filter selects.</summary>
        public abstract System.Collections.Generic.IList<Autodesk.Revit.DB.SpatialElement> GetElements(SyncViewModel.RevitObjectFilter.RevitObjectFilterType filter, IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection);

        protected abstract Category GetCategory(IRevitCommandData data);

        /// <summary>A new unplaced element of the phase; null when Revit cannot make one.</summary>
        public abstract Autodesk.Revit.DB.SpatialElement NewElement(Document document, Phase phase);

        /// <summary>Creates and binds the shared parameters of the configuration the category lacks.</summary>
        public void CreateSharedParameters(AttributeConfiguration configuration, Document document)
        {
            configuration.CreateInstanceSharedParameters(GetCategory(new RevitIdelingCommandData(document)), document);
        }

        public override string ToString()
        {
            return RevitObjectLabel;
        }

        public class Rooms : SyncType
        {
            public override string RevitObjectLabel { get { return "rooms"; } }
            public override string GaltenixObjectLabel { get { return "rooms"; } }
            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data) { return GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data); }
            public override System.Collections.Generic.IList<Autodesk.Revit.DB.SpatialElement> GetElements(SyncViewModel.RevitObjectFilter.RevitObjectFilterType filter, IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection)
            {
                return RevitUtils.GetRevitElements<Room>(filter, data, selection)?.ToList<Autodesk.Revit.DB.SpatialElement>();
            }
            protected override Category GetCategory(IRevitCommandData data) { return RevitExternalRoomAttributeManager.Create(data).Category; }
            public override Autodesk.Revit.DB.SpatialElement NewElement(Document document, Phase phase) { return document.Create.NewRoom(phase); }
        }

        public class Spaces : SyncType
        {
            public override string RevitObjectLabel { get { return "spaces"; } }
            public override string GaltenixObjectLabel { get { return "rooms"; } }
            public override AttributeConfiguration GetAttributeConfiguration(IRevitCommandData data) { return GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data); }
            public override System.Collections.Generic.IList<Autodesk.Revit.DB.SpatialElement> GetElements(SyncViewModel.RevitObjectFilter.RevitObjectFilterType filter, IRevitCommandData data, Autodesk.Revit.UI.Selection.Selection selection)
            {
                return RevitUtils.GetRevitElements<Space>(filter, data, selection)?.ToList<Autodesk.Revit.DB.SpatialElement>();
            }
            protected override Category GetCategory(IRevitCommandData data) { return RevitExternalSpaceAttributeManager.Create(data).Category; }
            public override Autodesk.Revit.DB.SpatialElement NewElement(Document document, Phase phase) { return document.Create.NewSpace(phase); }
        }
    }
}
