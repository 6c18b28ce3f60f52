/*
 * Declares a validity check with its error messages, and a widget that adds a change event, a
 * dirty flag, string data and its view. The widget also offers refresh, rollback and focus calls.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Settings.View.EditWidgets;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    public interface IValidable
    {
        bool IsValid { get; }

        IEnumerable<string> Errors { get; }
    }

    public interface IWidget : IValidable
    {
        event Action Changed;

        bool IsDirty { get; }
        string Data { get; }

        IWidgetView View { get; }

        void Refresh();
        void Rollback();
        void Focus();
    }
}
