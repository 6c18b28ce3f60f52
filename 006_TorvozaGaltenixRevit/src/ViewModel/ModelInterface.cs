/*
 * Static helpers that look up elements of the active Revit document by id strings and then either
 * select them or zoom the view onto one. Both throw ArgumentException when the document is
 * missing, before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ModelInterface
    {
        #region Static

        public static void SelectElementsInModel(IEnumerable<string> elementIds, UIDocument activeDocument)
        {
            // Selecting needs the document's Selection, so a null document and a null Selection
            // both throw.
            if (activeDocument?.Selection == null)
            {
                throw new System.ArgumentException("The operation can't be performed if the active document is not in a valid state.", nameof(activeDocument));
            }
            // Convert element ids to revit elements
            IList<Element> elemList = global::EnumerableExtensions.IgnoreNulls(elementIds.Select(elemId => activeDocument.Document.GetElement(elemId))).ToList(); 
            // Ids that GetElement cannot resolve give null and are dropped by IgnoreNulls, so only
            // found elements are selected.
            RevitUtils.SetSelectedElements(activeDocument, elemList);
        }

        public static void ZoomOnElementInModel(string elementId, UIDocument activeDocument)
        {
            if (activeDocument == null)
            {
                throw new ArgumentException("The operation can't be performed if the active document is not in a valid state.", nameof(activeDocument));
            }
            Element element = activeDocument.Document.GetElement(elementId);
            // An unknown id does nothing here instead of throwing.
            if (element != null)
            {
                activeDocument.ShowElements(element);
            }
        }

        #endregion
    }
}
