using System;
using System.Linq;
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
        /// <summary>
        /// Shows the view modally with the view model as its DataContext; the view model's Close
        /// closes it (with its DialogResult when set). True when the dialog was confirmed.
        /// </summary>
        public static bool ShowModalDialog(this System.Windows.Window view, object viewModel)
        {
            return ShowDialog(view, viewModel, true);
        }

        /// <summary>
        /// As ShowModalDialog; with ownedByActiveWindow the application's active window (if any,
        /// none in a host program such as Revit) becomes the owner, so the dialog stays on top of it.
        /// </summary>
        public static bool ShowDialog(this System.Windows.Window view, object viewModel, bool ownedByActiveWindow)
        {
            view.DataContext = viewModel;
            if (ownedByActiveWindow && view.Owner == null && System.Windows.Application.Current != null)
            {
                var active = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(w => w.IsActive && !ReferenceEquals(w, view));
                if (active != null)
                    view.Owner = active;
            }
            var closable = viewModel as Torvoza.MVVM.ViewModelBase;
            EventHandler closeRequested = (sender, e) =>
            {
                if (closable.DialogResult.HasValue)
                    view.DialogResult = closable.DialogResult;
                else
                    view.Close();
            };
            if (closable != null)
                closable.RequestClose += closeRequested;
            try
            {
                return view.ShowDialog() == true;
            }
            finally
            {
                if (closable != null)
                    closable.RequestClose -= closeRequested;
            }
        }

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
