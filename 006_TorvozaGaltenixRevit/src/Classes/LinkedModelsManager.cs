using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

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
    }
}
