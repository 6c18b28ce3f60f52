/*
 * Declares a detail with a close event, a dirty flag and a save call.
 */
using System;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public interface IDetail
    {
        event Action Close;

        bool IsDirty { get; }

        void SaveChanges();
    }
}
