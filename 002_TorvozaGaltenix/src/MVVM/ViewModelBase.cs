using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Torvoza.MVVM
{
    /// <summary>
    /// Base of view models: property change notification and a close request the view listens to.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised by Close; the window showing this view model closes itself on it.</summary>
        public event EventHandler RequestClose;

        /// <summary>Result of a dialog shown for this view model, set before Close.</summary>
        public bool? DialogResult { get; set; }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises PropertyChanged for the property the expression names, e.g. Notify(() => Name).</summary>
        protected void Notify<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        /// <summary>Shows an error message box.</summary>
        protected void Error(string message)
        {
            MessageBox.Show(message, Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>Asks a Yes/No question; true on Yes.</summary>
        protected bool AskForBool(string question)
        {
            return MessageBox.Show(question, Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>Asks a Yes/No/Cancel question.</summary>
        protected MessageBoxResult AskFor(string question)
        {
            return MessageBox.Show(question, Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM"), MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        public virtual void Close()
        {
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Work to run once the view is shown (set by the view model, run by the dialog service).</summary>
        protected Action OnInit { get; set; }

        internal void RunInit()
        {
            OnInit?.Invoke();
        }

        /// <summary>Hook run when the view is closing; subclasses finish their work here.</summary>
        protected virtual void HandleWindowClosing()
        {
        }
    }

    /// <summary>
    /// View model that owns its view; the view gets this as DataContext.
    /// </summary>
    public abstract class ViewModelBase<TView> : ViewModelBase where TView : class
    {
        protected ViewModelBase(TView view)
        {
            View = view;
            if (view is FrameworkElement element)
            {
                element.DataContext = this;
            }
        }

        public TView View { get; private set; }

        /// <summary>A window view is closed; other views just get the close request.</summary>
        public override void Close()
        {
            base.Close();
            (View as Window)?.Close();
        }
    }
}
