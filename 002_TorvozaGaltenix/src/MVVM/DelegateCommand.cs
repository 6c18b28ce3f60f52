using System;
using System.Windows.Input;

namespace Torvoza.MVVM
{
    /// <summary>
    /// ICommand over delegates. Without a canExecute it can always run.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public DelegateCommand(Action<object> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Typed variant: the command parameter is cast to T.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommand
    {
        public DelegateCommand(Action<T> execute) : base(o => execute((T)o))
        {
        }

        public DelegateCommand(Action<T> execute, Predicate<T> canExecute) : base(o => execute((T)o), o => canExecute((T)o))
        {
        }
    }
}
