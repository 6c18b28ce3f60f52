/*
 * Runs the galteNix sync window with change tracking paused and PluginIsCreatingRooms raised, so
 * the room updater neither prompts for nor clears the rooms the sync creates. Whether tracking was
 * running is saved first, so only a tracker that was running gets restarted. Each exit path
 * restores both settings before returning: user cancel, missing model name and normal finish. Any
 * result message from the view model is shown once the window has closed and the settings are
 * restored.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Wpf;
using Torvoza.Galtenix.Revit.ViewModel;
using RevitObjectFilterType = Torvoza.Galtenix.Revit.ViewModel.SyncViewModel.RevitObjectFilter.RevitObjectFilterType;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class SyncCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			bool trackChanges = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
			if (trackChanges)
			{
				GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
			}
			LinkRoomUpdater.PluginIsCreatingRooms = true;

			SyncViewModel viewModel;
			try
			{
				viewModel = new SyncViewModel(data, commandData.Application.ActiveUIDocument.Selection);
				if (viewModel.SelectedSyncType == null)
				{
					// The user cancelled the operation.
					LinkRoomUpdater.PluginIsCreatingRooms = false;
					if (trackChanges)
					{
						GaltenixRevitPlugin.Plugin.StartTrackingChanges();
					}
					return Result.Succeeded;
				}
			}
			catch (ModelNameAttribute.ModelNameNotSetException)
			{
				// Unlike LinkExistingRoomCommand, no explanatory message box comes before the
				// Options dialog here.
				WpfUtil.ShowModalDialog(new OptionsWindow(), new OptionsWindowViewModel(commandData.Application.ActiveUIDocument.Document));
				LinkRoomUpdater.PluginIsCreatingRooms = false;
				if (trackChanges)
				{
					GaltenixRevitPlugin.Plugin.StartTrackingChanges();
				}
				return Result.Succeeded;
			}
			var window = new SyncWindow();
			WpfUtil.ShowDialog(window, viewModel, false);

			if (trackChanges)
			{
				GaltenixRevitPlugin.Plugin.StartTrackingChanges();
			}
			LinkRoomUpdater.PluginIsCreatingRooms = false;

			// The result message is shown only after tracking and the flag have been restored.
			if (!string.IsNullOrEmpty(viewModel.ResultMessage))
			{
				TaskDialog.Show("galteNix Revit Plugin", viewModel.ResultMessage);
			}

			return Result.Succeeded;
		}
	}
}
