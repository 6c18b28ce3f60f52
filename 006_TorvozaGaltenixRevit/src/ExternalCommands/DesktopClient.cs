using System;
using System.Diagnostics;
using System.ServiceModel;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.WCF;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>One request to the desktop client; false with errMsg when the client refused it.</summary>
    internal delegate bool DesktopClientRequest(IModelToDbWcfProxy proxy, out int processId, out string errMsg);

    /// <summary>
    /// Sends a request to the running desktop client over its named pipe, as OpenRDSCommand does: the
    /// client's refusal or an unreachable client is told in a task dialog, else the client's window
    /// comes to the front.
    /// </summary>
    internal static class DesktopClient
    {
        public static void Send(DesktopClientRequest request)
        {
            var factory = new ChannelFactory<IModelToDbWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://localhost/galteNix/BaseClient/RoomWindowManager"));
            try
            {
                int processId;
                string error;
                if (!request(factory.CreateChannel(), out processId, out error))
                    TaskDialog.Show("galteNix Revit Plugin", error);
                else
                    WpfUtil.SwitchToThisWindow(Process.GetProcessById(processId).MainWindowHandle, true);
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
            catch (CommunicationException)
            {
                TaskDialog.Show("galteNix Revit Plugin", "galteNix is not responding. Try to restart it.");
            }
        }
    }
}
