/*
 * Opens a modal window for choosing an attribute configuration, with a view model set to list
 * every available configuration and allow saving settings. The command then reports success to
 * Revit.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
  [Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Automatic)]
  class AttributeConfigurationSelectionCommand : GaltenixCommand
  {
    protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
    {
      var window = new AttributeConfigurationSelectionWindow();

      var vm = new AttributeConfigurationSelectionViewModel(data, new AttributeConfigurationSelectionViewModel.Options()
      {
        ShowAllAvailableConfigs = true,
      }){CanSaveSettings = true};

      // The dialog outcome is not inspected, so the command returns Succeeded whether the user
      // confirms or cancels.
      WpfUtil.ShowModalDialog(window, vm);

      return Result.Succeeded;
    }
  }
}
