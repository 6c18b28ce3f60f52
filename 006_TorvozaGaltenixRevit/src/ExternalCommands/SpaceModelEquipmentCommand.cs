/*
 * Opens the equipment list for spaces. Users whose equipment rights value exceeds 3 are turned
 * away with a message. Otherwise the current article attribute configuration is loaded, and a
 * ModelEquipmentListView is shown bound to a SpaceModelEquipmentListViewModel built from the
 * command data, the plugin and that configuration.
 */
using Torvoza.Galtenix.Classes;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class SpaceModelEquipmentCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You do not have permission to access this function");
                // The denial returns Succeeded, so Revit reports no command failure beyond the
                // dialog.
                return Result.Succeeded;
            }

            var articleConfig = GaltenixRevitPlugin.Plugin.GetCurrentArticleAttributeConfiguration(data);

            // A missing configuration returns Failed without showing the view.
            if (articleConfig == null)
                return Result.Failed;

            var vm = new SpaceModelEquipmentListViewModel(data, GaltenixRevitPlugin.Plugin, articleConfig);
            var vw = new ModelEquipmentListView();

            WpfUtil.Show(vw, vm, true);

            return Result.Succeeded;
        }

    }
}
