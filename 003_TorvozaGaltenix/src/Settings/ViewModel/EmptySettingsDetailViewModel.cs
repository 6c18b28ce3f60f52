/*
 * An IDetail with nothing to edit: IsDirty is always false, and SaveChanges only raises Close.
 */
using Torvoza.MVVM;
using System;
namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class EmptySettingsDetailViewModel : IDetail
    {
        public event Action Close;

        public bool IsDirty
        {
            get { return false; }
        }

        public void SaveChanges()
        {
            this.Close();
        }
    }
}
