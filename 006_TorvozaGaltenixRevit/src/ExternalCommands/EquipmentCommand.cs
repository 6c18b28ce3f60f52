/*
 * Opens the room equipment list for the current article attribute configuration. Users whose
 * EquipmentRights value is above 3 are turned away, and a missing configuration fails the command.
 * When a spatial element is selected, the view model is initialised with it before the window is
 * shown.
 */
using Torvoza.Galtenix.Classes;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class EquipmentCommand : GaltenixCommand
    { 
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Example: a rights value of 4 is refused while 3 is allowed; the refusal still
            // returns Succeeded.
            if (CSProject.CurrentInstance.CurrentUser.EquipmentRights > 3)
            {
                TaskDialog.Show("Insufficient permissions", "You do not have permission to access this function");
                return Result.Succeeded;
            }

            var articleAttributeConfiguration = Plugin.GetCurrentArticleAttributeConfiguration(data);
            if (articleAttributeConfiguration == null) return Result.Failed;

            // Only the first selected element that is a SpatialElement is used; when there is
            // none, Init is not called.
            var selectedSpace = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<SpatialElement>().FirstOrDefault();

            var vm = new RoomEquipmentListViewModel(data, articleAttributeConfiguration);
            if(selectedSpace != null)
                vm.Init(data, selectedSpace);
            
            var w = new EquipmentListWindow();
            WpfUtil.Show(w, vm, true);
            
            return Result.Succeeded;
        }
    }
}
