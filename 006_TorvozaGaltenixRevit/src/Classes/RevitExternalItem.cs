/*
 * Serves as the common base for typed wrappers around Revit elements. It records the element's id,
 * unique id and owning document at construction, and hands attribute reads, writes and presence
 * checks to RevitUtils together with RevitElement and the definition. The missing and read-only
 * attribute lists are created on first access and reused afterwards. CommitChanges does no work
 * and reports true, so a value counts as applied once SetElementValue returns.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract partial class RevitExternalItem<TRevitClass> : IRevitExternalItem where TRevitClass : Element
    {
        private readonly ElementId id;
        private readonly string uniqueId;
        private List<IExternalAttributeDefinition> readOnlyAttributes;
        private List<IExternalAttributeDefinition> missingAttributes;
        private readonly Document document;

        public abstract string Label { get; }

        /// <summary>
        /// Keeps only identifiers and the owning document from the element passed in.
        /// </summary>
        protected RevitExternalItem(TRevitClass item)
        {
            uniqueId = item.UniqueId;
            id = item.Id;
            document = item.Document;
        }

        Element IRevitExternalItem.RevitBaseElement
        {
            get
            {
                return RevitElement;
            }
        }

        public virtual string Name
        {
            get
            {
                return RevitElement.Name;
            }
        }

        public bool IsEditable { get { return true; } }

        public List<IExternalAttributeDefinition> MissingAttributes
        {
            // Created on first access and then reused, so entries callers add stay for the item's
            // lifetime.
            get { return missingAttributes ?? (missingAttributes = new List<IExternalAttributeDefinition>()); }
        }

        public List<IExternalAttributeDefinition> ReadOnlyAttributes
        {
            get { return readOnlyAttributes ?? (readOnlyAttributes = new List<IExternalAttributeDefinition>()); }
        }

        public bool IsKeyParamDefined
        {
            get { return true; }
        }

        /// <summary>
        /// Also passes the stored document to RevitUtils, along with the element and definition.
        /// </summary>
        public object GetElementValue(IExternalAttributeDefinition definition)
        {
            return RevitUtils.GetElementValue(document, RevitElement, definition);
        }

        public bool SetElementValue(object value, IExternalAttributeDefinition definition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
        {
            return RevitUtils.SetElementValue(RevitElement, value, definition);
        }

        /// <summary>
        /// Always returns true without doing anything, whatever flags are passed.
        /// </summary>
        public bool CommitChanges(bool skipMissingParams, bool skipReadOnlyParams)
        {
            return true;
        }

        public bool ElementHasParam(IExternalAttributeDefinition definition)
        {
            return RevitUtils.ElementHasParam(RevitElement, definition);
        }
    }
}
