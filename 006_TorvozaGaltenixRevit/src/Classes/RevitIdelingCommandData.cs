/*
 * Supplies a document fixed at construction through the command-data interface, returning the same
 * instance on every read with no active-document check.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitIdelingCommandData : IRevitCommandData
    {
        private readonly Document doc;

        public RevitIdelingCommandData(Document doc)
        {
            this.doc = doc;
        }

        public Document Document
        {
            get { return doc; }
        }
    }
}
