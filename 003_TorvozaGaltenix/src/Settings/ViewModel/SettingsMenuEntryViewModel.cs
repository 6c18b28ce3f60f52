/*
 * A top-level menu entry that shows its submenu views only while selected, toggles selection on
 * each click, and changes its text colour while the pointer hovers over it. It subscribes to each
 * submenu's Selected event and passes it upward as SubmenuSelected. OnSubmenuSelected passes a
 * chosen submenu back down to all of its submenus.
 */
using Torvoza.Galtenix.Settings.View;
using Torvoza.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Torvoza.Galtenix.Settings.ViewModel
{
  public class SettingsMenuEntryViewModel : ViewModelBase<SettingsMenuEntryView>
  {
    private bool selected = false;
    private bool isHovered = false;
    /// <summary>
    /// The empty list is replaced by subEntries in the constructor.
    /// </summary>
    private readonly IEnumerable<SettingsSubMenuEntryViewModel> subMenues = new List<SettingsSubMenuEntryViewModel>();

    public SettingsMenuEntryViewModel(SettingsMenuEntryView view, string name, IEnumerable<SettingsSubMenuEntryViewModel> subEntries) : base(view)
    {
      View.Clicked += View_Clicked;
      View.Hover += (hover) => 
      {
        isHovered = hover;                
        Notify(() => Foreground);
      };
      subMenues = subEntries;
      Name = name;


      // Submenu_Selected raises SubmenuSelected without a check, so the owner must subscribe
      // before any submenu can be selected.
      subMenues.ForEach(x => x.Selected += Submenu_Selected);

      Notify(() => SubMenuViews);
    }

    void Submenu_Selected(SettingsSubMenuEntryViewModel detail)
    {
      SubmenuSelected(detail);
    }

    public event Action<SettingsSubMenuEntryViewModel> SubmenuSelected;

    public string Name { get; private set; }

    public IEnumerable<SettingsSubMenuEntryView> SubMenuViews
    {
      get
      {
        return subMenues.Select(s => s.View);
      }
    }

    public string FontWeight
    {
      get
      {
        return "normal";
      }        
    }

    public string Foreground
    {
      get
      {
        // Hover colour is an ARGB hex string; otherwise the text is White.
        return isHovered ? "#FFf16126" : "White";
      }
    }

    public Visibility SubMenusVisibility
    {
      get
      {
        return selected ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    public void SelectMenu(bool isSelected)
    {
      selected = isSelected;
      Notify(() => SubMenusVisibility);
      Notify(() => FontWeight);
    }

    public void OnSubmenuSelected(SettingsSubMenuEntryViewModel submenu)
    {
      // Every submenu, including the chosen one, receives the selection so each can compare itself
      // with it and update.
      subMenues.ForEach(x => x.OnSelectionChanged(submenu));
    }

    #region === Handler ====    

    void View_Clicked()
    {
      // Each click toggles selection, so a second click hides the submenus again.
      SelectMenu(!selected);
    }        
    #endregion
  }
}
