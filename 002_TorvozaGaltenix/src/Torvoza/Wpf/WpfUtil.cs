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
        /// <summary>
        /// Shows the view modally with the view model as its DataContext; the view model's Close
        /// closes it (with its DialogResult when set). True when the dialog was confirmed.
        /// </summary>
        public static bool ShowModalDialog(this System.Windows.Window view, object viewModel)
        {
            return ShowDialog(view, viewModel, false);
        }

        /// <summary>
        /// As ShowModalDialog; a topmost dialog stays over every other window (the host program's
        /// too, which is no WPF owner of it).
        /// </summary>
        public static bool ShowDialog(this System.Windows.Window view, object viewModel, bool topmost)
        {
            view.DataContext = viewModel;
            view.Topmost = topmost;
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

        /// <summary>
        /// Shows the view without waiting, with the view model as its DataContext; the view model's
        /// Close closes it.
        /// </summary>
        public static void Show(System.Windows.Window view, object viewModel, bool topmost)
        {
            view.DataContext = viewModel;
            view.Topmost = topmost;
            var closable = viewModel as Torvoza.MVVM.ViewModelBase;
            if (closable != null)
                closable.RequestClose += (sender, e) => view.Close();
            view.Show();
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
