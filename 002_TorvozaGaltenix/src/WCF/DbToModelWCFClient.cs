/*
 * Asks a running CAD application, through a WCF named-pipe endpoint, to select a room or an item
 * occurrence in its model, then brings that application's window to the front. Two concrete
 * subclasses pass a base address, a process name and localized not-running and busy messages to
 * the abstract base, which keeps them in readonly fields. Each select method opens a new channel
 * for a single call, closes the factory, and turns a missing endpoint or a timeout into a message
 * box. A false reply shows a not-found message with either a hint or the remote error text.
 * Process lookups count only the current Windows session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using Torvoza.Galtenix.Language;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.WCF
{
    /// <summary>
    /// Gives the base client a fixed pipe base address, a process name and the localized
    /// not-running and busy messages for one CAD application.
    /// </summary>
    public class DbToArchiCadWcfClient : DbToModelWcfClient
    {
        public const string BASE_ADDRESS = "net.pipe://localhost/galteNix/ArchiCAD";

        public DbToArchiCadWcfClient()
            : base(BASE_ADDRESS, "ArchiCAD", Language.Language.GetLang("LANG_ARCHICAD_NOT_RUNNING"), Language.Language.GetLang("LANG_ARCHICAD_IS_BUSY"))
        {
        }
    }

    /// <summary>
    /// Same pattern as the sibling subclass, with its own pipe address, process name and messages.
    /// </summary>
    public class DbToRevitWcfClient : DbToModelWcfClient
    {
        public const string BASE_ADDRESS = "net.pipe://localhost/galteNix/Revit";

        public DbToRevitWcfClient() : base(BASE_ADDRESS, "Revit", Language.Language.GetLang("LANG_REVIT_NOT_RUNNING"), Language.Language.GetLang("LANG_REVIT_IS_BUSY"))
        {
            
        }
    }

    public abstract class DbToModelWcfClient : IDbToModelWcfClient
    {
        public const string END_POINT_SELECTION_MANAGER = "SelectingObjects";

        protected DbToModelWcfClient(string baseAddress, string processName, string notRunningErrorMsg, string busyErrorMsg)
        {
            this.baseAddress = baseAddress;
            this.processName = processName;
            this.notRunningErrorMsg = notRunningErrorMsg;
            this.busyErrorMsg = busyErrorMsg;
        }

        /// <summary>
        /// Set once by the constructor; every call builds its endpoint and process lookup from
        /// these.
        /// </summary>
        private readonly string baseAddress;
        private readonly string processName;
        private readonly string notRunningErrorMsg;
        private readonly string busyErrorMsg;

        /// <summary>
        /// Counts processes named processName in the current session. Only exactly one gives true,
        /// so zero or two instances both give false.
        /// </summary>
        public bool SingleCadInstanceIsRunning()
        {
            return GetProcessesByName(processName).ToList().Count == 1;
        }

        public void SelectRoomById(int roomId)
        {
		    // A new factory and channel are made for every call; the endpoint is baseAddress
		    // followed by "/SelectingObjects".
		    ChannelFactory<IDbToModelWcfProxy> pipeFactory =
			    new ChannelFactory<IDbToModelWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress(baseAddress + "/" + END_POINT_SELECTION_MANAGER));
		    IDbToModelWcfProxy proxy = pipeFactory.CreateChannel();

            string errorMessage;
            bool result;
            try
            {
                // The remote side fills errorMessage through the out parameter; it is read only
                // when result is false.
                result = proxy.SelectRoomById(roomId, out errorMessage);
                // The close waits at most one second. A TimeoutException from it is caught below
                // in the same way as one from the call.
                pipeFactory.Close(new TimeSpan(0, 0, 0, 1));
            }
            catch(EndpointNotFoundException)
            {
                MessageBox.Show(notRunningErrorMsg, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            catch (TimeoutException)
            {
                MessageBox.Show(busyErrorMsg, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            

            if (result)
            {
                // On success, the first matching process in this session is brought to the
                // foreground through its main window handle.
                WpfUtil.SwitchToThisWindow(GetProcessesByName(processName).ToList()[0].MainWindowHandle, true);
            }
            else
            {
                // For an empty or whitespace errorMessage, the base text gets a space and the
                // linked-room hint, shown with a Warning icon. For "X failed", the base text gets
                // a blank line and "X failed", shown with an Error icon.
                var errorDetails = string.IsNullOrWhiteSpace(errorMessage)
                    ? string.Format(" {0}", Language.Language.GetLang("LANG_CHECK_ROOM_IS_LINKED"))
                    : string.Format("\n\n{0}", errorMessage);
                MessageBox.Show(Language.Language.GetLang("LANG_NO_SUCH_ROOM_IN_MODEL") + errorDetails, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, string.IsNullOrWhiteSpace(errorMessage) ? MessageBoxImage.Warning : MessageBoxImage.Error);   
            }
        }

        /// <summary>
        /// Same request, reply and error flow as SelectRoomById, but the remote side is asked for
        /// an article's occurrence in a room.
        /// </summary>
        public void SelectOccurrenceByRoomAndArticle(int roomId, int articleId)
        {
            ChannelFactory<IDbToModelWcfProxy> pipeFactory =
                new ChannelFactory<IDbToModelWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress(baseAddress + "/" + END_POINT_SELECTION_MANAGER));
            IDbToModelWcfProxy proxy = pipeFactory.CreateChannel();

            string errorMessage;
            bool result;
            try
            {
                result = proxy.SelectOccurrenceByRoomAndArticle(roomId, articleId, out errorMessage);
                pipeFactory.Close(new TimeSpan(0, 0, 0, 1));
            }
            catch (EndpointNotFoundException)
            {
                MessageBox.Show(notRunningErrorMsg, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            catch (TimeoutException)
            {
                MessageBox.Show(busyErrorMsg, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }


            if (result)
            {
                WpfUtil.SwitchToThisWindow(GetProcessesByName(processName).ToList()[0].MainWindowHandle, true);
            }
            else
            {
                var errorDetails = string.IsNullOrWhiteSpace(errorMessage)
                    ? string.Format(" {0}", Language.Language.GetLang("LANG_CHECK_ROOM_IS_LINKED"))
                    : string.Format("\n\n{0}", errorMessage);
                MessageBox.Show(Language.Language.GetLang("The occurrence was not found in model. Check that room and Item is linked and that the Item occurs in the room in Revit.") + errorDetails, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, string.IsNullOrWhiteSpace(errorMessage) ? MessageBoxImage.Warning : MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same flow again, with a unique quantity id narrowing the selection alongside room and
        /// article.
        /// </summary>
        public void SelectOccurrenceByQuantityId(int roomId, int articleId, int uniqueQuantityId)
        {
            ChannelFactory<IDbToModelWcfProxy> pipeFactory =
                new ChannelFactory<IDbToModelWcfProxy>(new NetNamedPipeBinding(), new EndpointAddress(baseAddress + "/" + END_POINT_SELECTION_MANAGER));
            IDbToModelWcfProxy proxy = pipeFactory.CreateChannel();

            string errorMessage;
            bool result;
            try
            {
                result = proxy.SelectOccurrenceByQuantityId(roomId, articleId, uniqueQuantityId, out errorMessage);
                pipeFactory.Close(new TimeSpan(0, 0, 0, 1));
            }
            catch (EndpointNotFoundException)
            {
                MessageBox.Show(notRunningErrorMsg, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            catch (TimeoutException)
            {
                MessageBox.Show(busyErrorMsg, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }


            if (result)
            {
                WpfUtil.SwitchToThisWindow(GetProcessesByName(processName).ToList()[0].MainWindowHandle, true);
            }
            else
            {
                var errorDetails = string.IsNullOrWhiteSpace(errorMessage)
                    ? string.Format(" {0}", Language.Language.GetLang("LANG_CHECK_ROOM_IS_LINKED"))
                    : string.Format("\n\n{0}", errorMessage);
                MessageBox.Show(Language.Language.GetLang("The occurrence was not found in model. Check that room and Item is linked and that the Item occurs in the room in Revit.") + errorDetails, Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, string.IsNullOrWhiteSpace(errorMessage) ? MessageBoxImage.Warning : MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same-named processes in other user sessions on the machine are excluded, so another
        /// user's instance is never counted or switched to.
        /// </summary>
        private static IEnumerable<Process> GetProcessesByName(string processName)
        {
            return Process.GetProcessesByName(processName)
                .Where(p => p.SessionId == Process.GetCurrentProcess().SessionId); 
        }
    }
}
