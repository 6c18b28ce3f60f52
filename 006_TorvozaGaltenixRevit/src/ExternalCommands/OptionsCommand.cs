/*
 * Shows the options dialog modally for the active document and always reports success; the link
 * and sync commands open the same dialog when a model name is missing.
 */
namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.UI;
	using Torvoza.Galtenix.Revit.Classes;
	using Torvoza.Galtenix.Revit.ViewModel;
	using Torvoza.Galtenix.Revit.Views;
	using Torvoza.Wpf;

	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	internal class OptionsCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			WpfUtil.ShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
			return Result.Succeeded;
		}
	}
}
