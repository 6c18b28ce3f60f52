/*
 * Opens the galteNix room data sheet for the first selected room or space by asking the running
 * galteNix application over a local named pipe. It logs in first when no project session exists.
 * It then requires the linked item to be a Room or StandardRoom and calls the matching open method
 * on the proxy. On success, the main window of the process id returned by the proxy is brought to
 * the front; connection failures are shown in a dialog rather than thrown.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;
using System.Diagnostics;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class OpenRDSCommand : GaltenixCommand
	{
		protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
		{
			if (CSProject.CurrentInstance == null)
			{
				if (!GaltenixRevitPlugin.Plugin.Login(true))
				{
					// A declined or failed login cancels the command before the selection is read.
					return Result.Cancelled;
				}
			}

			var element = RevitUtils.GetSelectedObjects(commandData.Application.ActiveUIDocument).OfType<SpatialElement>().FirstOrDefault();
			if (element == null)
			{
				TaskDialog.Show("galteNix Revit Plugin", "Please select a room of space to open RDS for.");
				return Result.Succeeded;
			}

			var linkedItem = element.GetLinkedRofusItem(data);
			// Only Room and StandardRoom items are opened here; any other linked type gets the
			// same message as an unlinked element.
			if (linkedItem == null || (!(linkedItem is Room) && !(linkedItem is StandardRoom)))
			{
				TaskDialog.Show("galteNix Revit Plugin", "Selected room/space is not linked to a room/template in galteNix.");
				return Result.Succeeded;
			}

			// Creating the channel does not contact galteNix; connection errors appear when a
			// proxy method is called inside the try below.
			var factory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
			var proxy = factory.CreateChannel();
			try
			{
                int processId;
                string error;
                bool hasOpened;
                if (linkedItem is StandardRoom)
                    hasOpened = proxy.TryOpenRDSByStandardRoomId(linkedItem.Id, out processId, out error);
                else
                    hasOpened = proxy.TryOpenRDSByRoomId(linkedItem.Id, out processId, out error);
                if (!hasOpened)
                {
					TaskDialog.Show("galteNix Revit Plugin", error);
				}
				else
				{
					// galteNix returns the process id so that its main window can be switched to.
					Process openedProcess = Process.GetProcessById(processId);
					WpfUtil.SwitchToThisWindow(openedProcess.MainWindowHandle, true);
				}
				factory.Close();
			}
			catch (EndpointNotFoundException)
			{
				TaskDialog.Show("galteNix Revit Plugin", "galteNix application is not open");
			}
			catch (TimeoutException)
			{
				TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
			}
			catch (FaultException)
			{
				TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
			}
			catch (CommunicationException)
			{
				TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
			}

			// Every handled outcome, failures included, returns Succeeded.
			return Result.Succeeded;
		}
	}
}
