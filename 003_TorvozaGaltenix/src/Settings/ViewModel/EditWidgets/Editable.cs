using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    /// <summary>
    /// A value with its original: Current is edited (bound), IsDirty tells whether it differs, and
    /// Changed is raised on every change.
    /// </summary>
    public class Editable<T> : INotifyPropertyChanged
    {
        private T current;

        public Editable(T original)
        {
            Original = original;
            current = original;
        }

        public event Action Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Original { get; private set; }

        public T Current
        {
            get { return current; }
            set
            {
                current = value;
                var handler = PropertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs("Current"));
                var changed = Changed;
                if (changed != null) changed();
            }
        }

        public bool IsDirty
        {
            get { return !EqualityComparer<T>.Default.Equals(current, Original); }
        }
    }
}
