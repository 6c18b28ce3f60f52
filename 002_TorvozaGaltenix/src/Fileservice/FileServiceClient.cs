using System;
using System.ServiceModel;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Fileservice
{
    /// <summary>
    /// Opens the SOAP channels of the file service. The service address is the project preference
    /// "fileservice-url" (e.g. http://localhost:8099/); the port types are served under it as
    /// FileUpload, FileDownload and FileDelete.
    /// </summary>
    internal static class FileServiceClient
    {
        public const string UrlPreference = "fileservice-url";

        /// <summary>Size of the blocks sent and read; responses carry one block.</summary>
        public const int BlockSize = 64 * 1024;

        public static T CreateChannel<T>(IProject project, string service)
        {
            String url = project.GetPreferenceValue(UrlPreference);
            if (String.IsNullOrEmpty(url))
            {
                throw new InvalidOperationException("No file service address: the preference '" + UrlPreference + "' is not set.");
            }
            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = 4 * BlockSize,
                SendTimeout = TimeSpan.FromMinutes(2)
            };
            binding.ReaderQuotas.MaxArrayLength = 4 * BlockSize;
            var factory = new ChannelFactory<T>(binding, new EndpointAddress(url.TrimEnd('/') + "/" + service));
            return factory.CreateChannel();
        }

        /// <summary>
        /// Leaves the thread's synchronization context until disposed: Mono's WCF client finishes a
        /// synchronous call through it, and a WinForms thread waiting in the call (the progress
        /// dialogs install such a context) never runs it, so the call timed out.
        /// </summary>
        public static IDisposable WithoutSynchronizationContext()
        {
            return new ContextScope();
        }

        private sealed class ContextScope : IDisposable
        {
            private readonly System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;

            public ContextScope()
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            }

            public void Dispose()
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>Closes a channel, or aborts it when it is faulted.</summary>
        public static void Close(object channel)
        {
            var communicationObject = (ICommunicationObject)channel;
            if (communicationObject.State == CommunicationState.Faulted)
            {
                communicationObject.Abort();
            }
            else
            {
                communicationObject.Close();
            }
        }
    }
}
