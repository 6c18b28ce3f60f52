using System;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Command of the plug-in's lists and windows (a delegate command; the actions that change the
    /// model queue their Revit work themselves through <see cref="RevitTaskExecutor"/>).
    /// </summary>
    public class RevitDelegateCommand : DelegateCommand
    {
        public RevitDelegateCommand(Action<object> execute) : base(execute)
        {
        }

        public RevitDelegateCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute)
        {
        }
    }
}
