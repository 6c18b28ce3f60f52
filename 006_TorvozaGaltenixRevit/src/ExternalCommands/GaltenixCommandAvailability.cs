using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    public class GaltenixCommandAvailability : IExternalCommandAvailability {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // With no open document the command is unavailable, and family documents are excluded
            // just as in GaltenixCommand.
            if (applicationData.ActiveUIDocument == null) return false;
            return !applicationData.ActiveUIDocument.Document.IsFamilyDocument;
        }
    }
}
