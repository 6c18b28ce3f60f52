using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Torvoza.Wpf
{
    /// <summary>
    /// Small WPF/window helpers.
    /// </summary>
    public static class WpfUtil
    {
        [DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
        private static extern void SwitchToThisWindowNative(IntPtr hWnd, bool fAltTab);

        /// <summary>Brings the window of another process to the front (user32 SwitchToThisWindow).</summary>
        public static void SwitchToThisWindow(IntPtr hWnd, bool altTab)
        {
            try
            {
                SwitchToThisWindowNative(hWnd, altTab);
            }
            catch (DllNotFoundException)
            {
                // no window manager api on this platform
            }
            catch (EntryPointNotFoundException)
            {
            }
        }

        /// <summary>
        /// Lets the dispatcher run everything queued at background priority and above, so pending
        /// drawing happens before a blocking call.
        /// </summary>
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
            Dispatcher.PushFrame(frame);
        }

        /// <summary>A colour "#RRGGBB" drawn from the seed: the same seed gives the same colour.</summary>
        public static string GenerateRandomStringColor(int seed)
        {
            var random = new Random(seed);
            return string.Format("#{0:X2}{1:X2}{2:X2}", random.Next(256), random.Next(256), random.Next(256));
        }
    }
}
