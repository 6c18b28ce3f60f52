namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System.Linq;

    /// <summary>
    /// Enabled whenever a family instance is selected; whether its type is linked to an item is
    /// checked only when the command runs.
    /// </summary>
    public class CanOpenFFE : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;
            return RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument).OfType<FamilyInstance>().Any();
        }
    }

    /// <summary>
    /// Enabled whenever a family instance is selected; whether it belongs to an occurrence is
    /// checked only when the command runs.
    /// </summary>
    public class CanOpenOccurrence : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null)
                return false;
            return RevitUtils.GetSelectedObjects(applicationData.ActiveUIDocument).OfType<FamilyInstance>().Any();
        }
    }
}
