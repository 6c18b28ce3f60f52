/*
 * Represents one entry in a settings submenu, tracking hover and the currently selected entry and
 * showing orange when either applies. A click raises Selected only when this entry is not already
 * the selected one. Each entry learns the current selection only through OnSelectionChanged.
 */
using System;
using Torvoza.MVVM;
using Torvoza.Galtenix.Settings.View;

namespace Torvoza.Galtenix.Settings.ViewModel
{
    public class SettingsSubMenuEntryViewModel : ViewModelBase<SettingsSubMenuEntryView>
    {
        private readonly Func<IDetail> detailGenerator;
        private bool isHovered;

        private SettingsSubMenuEntryViewModel selectedSubmenu;

        public SettingsSubMenuEntryViewModel(SettingsSubMenuEntryView view, string name, Func<IDetail> detail)
            : base(view)
        {
            View.Clicked += View_Clicked;
            View.Hover += x =>
                              {
                                  isHovered = x;
                                  Notify(() => Foreground);
                              };

            detailGenerator = detail;

            Name = name;
        }

        public IDetail Detail
        {
            // The generator is called on every read of Detail, not once.
            get { return detailGenerator(); }
        }

        public event Action<SettingsSubMenuEntryViewModel> Selected;

        public string Name { get; private set; }

        public string Foreground
        {
            // An entry is highlighted while hovered or selected, and white otherwise.
            get { return IsSelected || isHovered ? "#FFf16126" : "White"; }
        }

        public string FontWeight
        {
            get { return "normal"; }
        }

        private bool IsSelected
        {
            get { return selectedSubmenu == this; }
        }

        public void OnSelectionChanged(SettingsSubMenuEntryViewModel detail)
        {
            selectedSubmenu = detail;
            Notify(() => FontWeight);
            Notify(() => Foreground);
        }

        private void View_Clicked()
        {
            if (!IsSelected)
            {
                // Selected is raised without a null check, so a handler must be attached before
                // the first click.
                Selected(this);
            }
        }
    }
}
