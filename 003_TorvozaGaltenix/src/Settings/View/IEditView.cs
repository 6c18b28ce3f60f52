/*
 * Declares an edit view that raises ok, cancel, undo and displayed events and can be closed.
 */
using System;
using System.Windows;
using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Settings.View
{
    public interface IEditView : IView
    {
        event Action Ok;
        event Action Cancel;
        event Action Undo;
        event Action Displayed;

        void Close();
    }
}
