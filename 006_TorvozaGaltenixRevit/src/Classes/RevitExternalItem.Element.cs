using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract partial class RevitExternalItem<TRevitClass>
    {
        /// <summary>
        /// The element, looked up again in its document by unique id (by id when the unique id is
        /// not found); null when it has been deleted.
        /// </summary>
        public TRevitClass RevitElement
        {
            get { return (TRevitClass)(document.GetElement(uniqueId) ?? document.GetElement(id)); }
        }
    }
}
