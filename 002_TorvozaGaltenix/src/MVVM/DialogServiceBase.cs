using System;
using System.Linq;
using System.Windows;

namespace Torvoza.MVVM
{
    /// <summary>
    /// Lets view models open dialogs and message boxes without knowing the windows. The host
    /// (client or plug-in) sets CommonDialogService at start-up.
    /// </summary>
    public abstract class DialogServiceBase
    {
        public static DialogServiceBase CommonDialogService { get; set; }

        /// <summary>Shows a new TView modally with the view model as DataContext; owner is a view model or a window.</summary>
        public abstract bool? ShowDialog<TView>(object owner, object viewModel) where TView : Window, new();

        /// <summary>Shows an already made dialog modally.</summary>
        public abstract bool? ShowDialog(Window dialog);

        public abstract MessageBoxResult ShowMessageBox(object owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
    }

    /// <summary>
    /// WPF dialog service: the owner window is the owner itself when it is a window, else the open
    /// window whose DataContext is the owner view model. A view model's Close request closes its
    /// dialog.
    /// </summary>
    public class DialogService : DialogServiceBase
    {
        public override bool? ShowDialog<TView>(object owner, object viewModel)
        {
            var view = new TView { DataContext = viewModel };
            Window ownerWindow = FindWindow(owner);
            if (ownerWindow != null && !ReferenceEquals(ownerWindow, view))
            {
                view.Owner = ownerWindow;
            }

            var closable = viewModel as ViewModelBase;
            EventHandler closeRequested = (sender, e) =>
            {
                if (closable.DialogResult.HasValue)
                {
                    view.DialogResult = closable.DialogResult; // closes the modal window
                }
                else
                {
                    view.Close();
                }
            };
            if (closable != null)
            {
                closable.RequestClose += closeRequested;
                view.Loaded += (sender, e) => closable.RunInit();
            }
            try
            {
                return view.ShowDialog();
            }
            finally
            {
                if (closable != null)
                {
                    closable.RequestClose -= closeRequested;
                }
            }
        }

        public override bool? ShowDialog(Window dialog)
        {
            if (dialog.Owner == null)
            {
                Window ownerWindow = FindWindow(dialog.DataContext);
                if (ownerWindow != null && !ReferenceEquals(ownerWindow, dialog))
                {
                    dialog.Owner = ownerWindow;
                }
            }
            return dialog.ShowDialog();
        }

        public override MessageBoxResult ShowMessageBox(object owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Window ownerWindow = FindWindow(owner);
            return ownerWindow != null
                ? MessageBox.Show(ownerWindow, messageBoxText, caption, button, icon)
                : MessageBox.Show(messageBoxText, caption, button, icon);
        }

        private static Window FindWindow(object owner)
        {
            var window = owner as Window;
            if (window != null || owner == null || Application.Current == null)
            {
                return window;
            }
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => ReferenceEquals(w.DataContext, owner));
        }
    }
}
