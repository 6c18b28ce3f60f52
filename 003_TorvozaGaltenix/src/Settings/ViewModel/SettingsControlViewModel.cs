/*
 * Relays the Add, Edit and Delete clicks of a SettingsControlView to this model's events of the
 * same names, and exposes bindable state for the buttons. The handlers raise the events directly,
 * so an owner subscribes to them before the user can click. DeleteVisibility, AddVisibility and
 * HasSelection are set by the owner and notify the view on each assignment.
 */
using Torvoza.MVVM;
using Torvoza.Galtenix.Settings.View;
using System;
using System.Windows;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsControlViewModel : ViewModelBase<SettingsControlView>
    {
        private bool hasSelection;
        private Visibility deleteVisibility;
        private Visibility addVisibility;

        public SettingsControlViewModel(SettingsControlView view)
            : base(view)
        {
            view.Add += this.View_Add;
            view.Edit += this.View_Edit;
            view.Delete += this.View_Delete;

            // Both buttons start visible; an owner hides them through the properties.
            this.deleteVisibility = Visibility.Visible;
            this.addVisibility = Visibility.Visible;
        }

        public event Action Add;

        public event Action Edit;

        public event Action Delete;

        public Visibility DeleteVisibility
        {
            get
            {
                return this.deleteVisibility;
            }
            set
            {
                this.deleteVisibility = value;
                this.Notify(() => this.DeleteVisibility);
            }
        }

        public Visibility AddVisibility
        {
            get
            {
                return this.addVisibility;
            }
            set
            {
                this.addVisibility = value;
                this.Notify(() => this.AddVisibility);
            }
        }

        public bool HasSelection
        {
            get
            {
                return this.hasSelection;
            }

            set
            {
                this.hasSelection = value;
                this.Notify(() => this.HasSelection);
            }
        }

        private void View_Delete()
        {
            this.Delete();
        }

        private void View_Edit()
        {
            this.Edit();
        }

        private void View_Add()
        {
            this.Add();
        }
    }
}
