using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Opens the item list of the rooms of the level or the model (the room counterpart of
    /// SpaceModelEquipmentCommand).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class RoomModelEquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Higher EquipmentRights values mean less access; above 3 is refused.
            if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You do not have permission to access this function");
                return Result.Succeeded;
            }

            var articleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);
            if (articleConfig == null)
                return Result.Failed;

            var vm = new RoomModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, articleConfig);
            WpfUtil.Show(new ModelEquipmentListView(), vm, true);
            return Result.Succeeded;
        }
    }
}
