using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// The models linked into the current document: each linked document once, with the placed
    /// link instances of it and their transforms into the current model.
    /// </summary>
    public static class LinkedModelsManager
    {
        /// <summary>One placed link instance of a linked document.</summary>
        public class LinkedInstanceData
        {
            public LinkedInstanceData(RevitLinkInstance instance)
            {
                Instance = instance;
                LinkTransform = instance.GetTotalTransform();
            }

            public RevitLinkInstance Instance { get; private set; }

            /// <summary>Maps the linked document's coordinates into the current model.</summary>
            public Transform LinkTransform { get; private set; }
        }

        /// <summary>A linked document and its placed instances.</summary>
        public class LinkedDocumentData
        {
            public LinkedDocumentData(Document document, IEnumerable<LinkedInstanceData> instances)
            {
                Document = document;
                Instances = instances.ToList();
            }

            public Document Document { get; private set; }
            public IList<LinkedInstanceData> Instances { get; private set; }
        }

        /// <summary>
        /// All loaded linked documents with their instances; links whose document is not loaded are
        /// left out.
        /// </summary>
        public static IList<LinkedDocumentData> GetAllLinkedDocumentInstances(IRevitCommandData data)
        {
            return new FilteredElementCollector(data.Document).OfClass(typeof(RevitLinkInstance)).ToElements()
                .Cast<RevitLinkInstance>()
                .Where(i => i.GetLinkDocument() != null)
                .GroupBy(i => i.GetLinkDocument())
                .Select(g => new LinkedDocumentData(g.Key, g.Select(i => new LinkedInstanceData(i))))
                .ToList();
        }

        /// <summary>
        /// Asks which linked models to copy from (every loaded link, ticked) and which configurations
        /// to use: the room one alone when <paramref name="spaceConfiguration"/> comes in null, else the
        /// room and space ones. Null when no link is loaded, the user cancels or ticks none.
        /// </summary>
        public static IList<LinkedDocumentData> SelectLinkedDocuments(IRevitCommandData data, ref AttributeConfiguration roomConfiguration, ref AttributeConfiguration spaceConfiguration)
        {
            var linkedDocuments = GetAllLinkedDocumentInstances(data);
            if (linkedDocuments.Count == 0) return null;
            var models = linkedDocuments.Select(d =>
            {
                var linkType = data.Document.GetElement(d.Instances[0].Instance.GetTypeId());
                var roomBounding = linkType == null ? null : linkType.LookupParameter("Room Bounding");
                return new LinkedModelInfo(d.Document.Title, d.Document.PathName, true, roomBounding != null && roomBounding.AsInteger() == 1,
                    linkType == null ? -1 : linkType.Id.IntegerValue);
            }).ToList();
            ISelectAttributeConfigurations configurations = spaceConfiguration == null
                ? (ISelectAttributeConfigurations)new SelectRoomAttributeConfigurationViewModel(new SelectAttributeConfigurationsView(false), roomConfiguration, data)
                : new SelectRoomAndSpaceAttributeConfigurationsViewModel(new SelectAttributeConfigurationsView(true), roomConfiguration, spaceConfiguration, data);
            var viewModel = new SelectLinkedDocumentsViewModel(models, configurations);
            if (!new SelectLinkedDocumentsWindow().ShowModalDialog(viewModel)) return null;

            roomConfiguration = configurations.RoomAttributeConfiguration;
            if (spaceConfiguration != null) spaceConfiguration = configurations.SpaceAttributeConfiguration;
            var selected = linkedDocuments.Where((d, i) => models[i].IsIncluded).ToList();
            return selected.Count == 0 ? null : selected;
        }
    }
}
