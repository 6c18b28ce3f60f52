/*
 * Opens the link window for the first selected spatial element so it can be linked to an existing
 * galteNix item. If the view model throws because no model name is set, the user is told and the
 * Options dialog is shown modally instead. In that case the link window never opens.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.View;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	internal class LinkExistingRoomCommand : GaltenixCommand
	{
		protected override Result Execute(Classes.IRevitCommandData data, ExternalCommandData commandData)
		{
			// This is null when no spatial element is selected, and the null is still passed to
			// the view model.
			Element element = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<SpatialElement>().FirstOrDefault();

            LinkRoomViewModel viewModel;
			try
			{
				viewModel = new LinkExistingRoomViewModel(data, element as SpatialElement);
			}
			catch (ModelNameAttribute.ModelNameNotSetException)
			{
				System.Windows.MessageBox.Show("The configuration you are using requires a model name to be set. Please set this in the Options dialog", "Model name is required", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
				WpfUtil.ShowModalDialog(new Views.OptionsWindow(), new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
				// The missing-name path still reports success to Revit, although nothing was
				// linked.
				return Result.Succeeded;
			}
			var window = new LinkRoomWindow();
			WpfUtil.Show(window, viewModel, true);
			return Result.Succeeded;
		}
	}
}
