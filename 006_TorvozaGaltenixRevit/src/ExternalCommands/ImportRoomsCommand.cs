/*
 * Shows the room import window for the current room attribute configuration through
 * WpfUtil.ShowModalDialog. A missing configuration fails the command; otherwise the command
 * returns Succeeded once that call returns, whatever was done in the window.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.Galtenix.Revit.ImportRooms.ViewModel;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class ImportRoomsCommand : GaltenixCommand
    { 
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            var roomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            if (roomAttributeConfiguration == null) return Result.Failed;

            var w = new ImportRoomsWindow();
            var vm = new ImportRoomsViewModel(data, roomAttributeConfiguration);
            WpfUtil.ShowModalDialog(w, vm);
            
            return Result.Succeeded;
        }
    }
}
