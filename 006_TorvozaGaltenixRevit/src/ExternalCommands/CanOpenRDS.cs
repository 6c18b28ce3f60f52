/*
 * Enables the open-RDS command only while a document is open and the selection holds a spatial
 * element; login and linking are checked later, by the command itself.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System.Linq;

    public class CanOpenRDS : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

			var element = RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument).OfType<SpatialElement>().FirstOrDefault();
			if (element != null)
            {
                return true;
            }

            return false;
        }
    }
}
