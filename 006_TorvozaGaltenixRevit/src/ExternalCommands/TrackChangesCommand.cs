using Torvoza.Galtenix.Classes;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes.Item;

/// <summary>
/// External command for the track changes button for start and stop tracking changes on the room updater.
/// </summary>
namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Automatic)]
	class TrackChangesCommand : IExternalCommand
	{
		/// <summary>
		/// Toggles room tracking. The transaction is automatic, unlike the other commands, which
		/// use manual transactions.
		/// </summary>
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			try
			{
				bool trackChangesRunning = false;
				// Login if not done yet.
				if (CSProject.CurrentInstance == null)
				{
					// Right after a login the running state stays false, so the first press always
					// starts tracking.
					if (!GaltenixRevitPlugin.Plugin.Login(true))
					{
						return Result.Failed;
					}
				}
				else
				{
					trackChangesRunning = GaltenixRevitPlugin.Plugin.TrackChangesRunning;
				}
				if (!trackChangesRunning)
				{
					GaltenixRevitPlugin.Plugin.StartTrackingChanges();
				}
				else
				{
					GaltenixRevitPlugin.Plugin.StopTrackChanges(true);
				}
			}
			catch (Exception exc)
			{
				CommandErrorHandling.HandleException(exc, false);
				return Result.Failed;
			}

			return Result.Succeeded;
		}
	}
}
