/*
 * Backs an editor that maps Galtenix attributes to IFC model attribute paths inside named
 * configurations stored through the project connection. Choosing a configuration loads its stored
 * attributes into allConfigurationItems, the full working set across all element types. The
 * selected element type filters that set into ConfigurationItems, and UnassignedAttributes lists
 * the predefined attributes of that type not yet bound. Binding or creating an item moves an
 * attribute from the unassigned list into a new item and marks the configuration modified, and
 * saving reconciles the working set with the stored attributes and persists them. Command
 * availability is refreshed by explicit RaiseCanExecuteChanged calls after each state change, and
 * adding, copying, switching or closing first offers to save pending changes.
 */
namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Torvoza.Galtenix.Library;
  using MVVM = Torvoza.MVVM;

  /// <summary>
  /// Holds two parallel selections: an unassigned attribute paired with a model attribute drives
  /// binding, while a selected configuration item drives editing and deletion. Selecting one side
  /// clears the other.
  /// </summary>
  public class IfcConfigurationViewModel : Torvoza.MVVM.ViewModelBase
  {
    // fields

    private readonly Torvoza.Galtenix.Classes.Project project;
    /// <summary>
    /// Measurement attributes read once in the constructor. RefreshGaltenixAttributes appends them
    /// to the IfcSpace predefined attributes.
    /// </summary>
    private readonly List<GaltenixAttributeViewModel> availableMeasurements;

    /// <summary>
    /// Loaded configuration for selectedConfigurationDefinition. Add and Copy assign it before
    /// setting the definition, so the setter's name comparison sees equal names and skips the save
    /// prompt.
    /// </summary>
    private IfcConfiguration selectedConfiguration;
    private ConfigurationDefinition selectedConfigurationDefinition;
    private GaltenixGroupViewModel selectedElementType;
    private string selectedSubtype;
    private ConfigurationItemViewModel selectedConfigItem;
    private GaltenixAttributeViewModel selectedGaltenixAttribute;
    private IfcModelAttribute selectedModelAttribute;
    /// <summary>
    /// Working set for every element type of the current configuration. ConfigurationItems shows
    /// only the entries for the selected type, and LoadConfigurationItems replaces this list with a
    /// new one.
    /// </summary>
    private List<ConfigurationItemViewModel> allConfigurationItems;
    /// <summary>
    /// Explicit modified flag. IsConfigurationModified also reports true when any single item
    /// reports IsModified.
    /// </summary>
    private bool isModified;
    private bool isConnected;

    // constructors

    public IfcConfigurationViewModel(Torvoza.Galtenix.Classes.Project project)
    {
      this.project = project;
      this.allConfigurationItems = new List<ConfigurationItemViewModel>();

      // Configuration names are read once here. Later adds, copies, renames and deletes edit this
      // collection in place.
      ConfigurationNames = new ObservableCollection<ConfigurationDefinition>(IfcConfiguration.GetConfigurationNames(this.project.Connection));
      ConfigurationElementTypes = new ObservableCollection<GaltenixGroupViewModel>(GaltenixGroupViewModel.GetGaltenixGroups());
      IfcSubtypes = new ObservableCollection<string>();
      UnassignedAttributes = new ObservableCollection<GaltenixAttributeViewModel>();
      IfcModelAttributes = new ObservableCollection<IfcModelAttribute>();
      ConfigurationItems = new ObservableCollection<ConfigurationItemViewModel>();

      AddConfigurationCommand = new MVVM.DelegateCommand(AddConfiguration);
      CopyConfigurationCommand = new MVVM.DelegateCommand(CopyConfiguration);
      RenameConfigurationCommand = new MVVM.DelegateCommand(RenameConfiguration, CanExecuteModifyConfiguration);
      DeleteConfigurationCommand = new MVVM.DelegateCommand(DeleteConfiguration, CanExecuteModifyConfiguration);
      BindAsUpdateAttributeCommand = new MVVM.DelegateCommand(BindAsUpdateAttribute, CanExecuteBindAsUpdate);
      BindAsLinkAttributeCommand = new MVVM.DelegateCommand(BindAsLinkAttribute, CanExecuteBindAsLink);
      DeleteConfigurationItemCommand = new MVVM.DelegateCommand(DeleteConfigurationItem, CanExecuteModifyConfigurationItem);
      SaveConfigChangesCommand = new MVVM.DelegateCommand(SaveConfigItemChanges, CanExecuteSaveConfigItem);
      CancelConfigChangesCommand = new MVVM.DelegateCommand(CancelChanges, CanExecuteSaveConfigItem);
      // The can-execute predicate CanCloseEditor shows the save prompt whenever the configuration
      // is modified.
      CloseEditorCommand = new MVVM.DelegateCommand(o => Close(), CanCloseEditor);
      RefreshViewStatusCommand = new MVVM.DelegateCommand(RefreshViewStatus);
      // Creating needs a changeable configuration and a selected unassigned attribute, but no
      // model attribute, because the path is entered afterwards.
      CreateAttributeCommand = new MVVM.DelegateCommand(CreateAttribute, o => IsChangeable && SelectedGaltenixAttribute != null);
      EditAttributeCommand = new MVVM.DelegateCommand(o =>
        {
          // The callback re-evaluates Save and Cancel, since the extra-properties editor can
          // change the item's modified state.
          SelectedConfigurationItem.OpenExtraProperties(this, obj =>
          {
            SaveConfigChangesCommand.RaiseCanExecuteChanged();
            CancelConfigChangesCommand.RaiseCanExecuteChanged();
          });
        },
        o => SelectedConfigurationItem != null);

      // The first configuration is loaded straight into the field, bypassing the setter, so no
      // items are loaded until Init or a selection assigns SelectedConfigurationDefinition.
      if (ConfigurationNames.Any())
      {
        selectedConfiguration = IfcConfiguration.GetConfiguration(this.project.Connection, ConfigurationNames.First().Name);
      }

      // Assigned to the field, so none of the refreshes in the element-type setter run here.
      selectedElementType = ConfigurationElementTypes.FirstOrDefault(t => t.ObjectName == ConfigurationElementType.IfcSpace);

      availableMeasurements = GaltenixAttributeViewModel.GetMeasurements(this.project.Connection);
    }

    // properties

    public MVVM.DelegateCommand DeleteConfigurationCommand { get; private set; }

    public MVVM.DelegateCommand AddConfigurationCommand { get; private set; }

    public MVVM.DelegateCommand RenameConfigurationCommand { get; private set; }

    public MVVM.DelegateCommand CopyConfigurationCommand { get; private set; }

    public MVVM.DelegateCommand BindAsUpdateAttributeCommand { get; private set; }

    public MVVM.DelegateCommand BindAsLinkAttributeCommand { get; private set; }

    public MVVM.DelegateCommand DeleteConfigurationItemCommand { get; private set; }

    public MVVM.DelegateCommand SaveConfigChangesCommand { get; private set; }

    public MVVM.DelegateCommand CancelConfigChangesCommand { get; private set; }

    public MVVM.DelegateCommand CreateAttributeCommand { get; private set; }

    public MVVM.DelegateCommand EditAttributeCommand { get; private set; }

    public MVVM.DelegateCommand CloseEditorCommand { get; private set; }

    public MVVM.DelegateCommand RefreshViewStatusCommand { get; private set; }

    public ConfigurationDefinition SelectedConfigurationDefinition
    {
      get
      {
        return selectedConfigurationDefinition;
      }
      set
      {
        // Leaving a configuration with pending changes opens the save prompt. If the user cancels
        // or the save leaves the configuration invalid, the selection is kept and the notification
        // pushes the old value back to the bound control. A null value counts as a different name.
        if (selectedConfiguration != null && selectedConfiguration.Name != value?.Name && SaveConfigChangesCommand.CanExecute(null) && !SaveChangesInCurrentConfig())
        {
          this.OnPropertyChanged(nameof(SelectedConfigurationDefinition));
        }
        else
        {
          // Flags are cleared first, then the configuration is reloaded by name and its items
          // rebuilt. Cleared flags stop a stale modified state from carrying over to the newly
          // loaded items.
          IsConfigurationModified = false;
          selectedConfigurationDefinition = value;
          selectedConfiguration = value != null ? IfcConfiguration.GetConfiguration(this.project.Connection, value.Name) : null;
          LoadConfigurationItems();
          RefreshConfigurationItems();
          OnPropertyChanged(nameof(IsChangeable));
          OnPropertyChanged(nameof(SelectedConfigurationDefinition));
          DeleteConfigurationCommand.RaiseCanExecuteChanged();
          RenameConfigurationCommand.RaiseCanExecuteChanged();
          // Resetting to the first element type runs the setter, which rebuilds the subtypes, the
          // filtered items and the unassigned attributes for the new configuration.
          SelectedConfigurationElementType = ConfigurationElementTypes.FirstOrDefault();
          BindAsLinkAttributeCommand.RaiseCanExecuteChanged();
          BindAsUpdateAttributeCommand.RaiseCanExecuteChanged();
          SaveConfigChangesCommand.RaiseCanExecuteChanged();
          CancelConfigChangesCommand.RaiseCanExecuteChanged();
        }
      }
    }

    public bool IsChangeable
    {
      // Default configurations are read-only, and having no configuration is also not changeable.
      // Every edit command and new item depends on this value.
      get { return selectedConfiguration != null && !selectedConfiguration.IsDefault; }
    }

    public bool IsConfigurationModified
    {
      get { return isModified || allConfigurationItems.Any(c => c.IsModified); }
      private set
      {
        isModified = value;
        // Clearing the flag also resets each item's IsModified, so the getter really returns
        // false. Setting it true only sets the field.
        if (!value && allConfigurationItems != null)
        {
          allConfigurationItems.Where(c => c.IsModified).ForEach(c => c.IsModified = false);
        }
        SaveConfigChangesCommand.RaiseCanExecuteChanged();
        CancelConfigChangesCommand.RaiseCanExecuteChanged();
      }
    }

    public bool IsConfigItemSelected
    {
      get { return SelectedConfigurationItem != null; }
    }

    public bool IsGenericIfcTypeSelected
    {
      // Generic types are those with an entry in DefaultSubtypes. This getter requires a non-null
      // SelectedConfigurationElementType.
      get { return IfcModelAttribute.DefaultSubtypes.ContainsKey(SelectedConfigurationElementType.ObjectName); }
    }

    public bool IsConfigurationValid
    {
      get
      {
        // Only complete items count here, meaning both the attribute name and the IFC path are
        // non-blank. Space items form one group, while element and element-type items form
        // another.
        Func<ConfigurationItemViewModel, bool> isPrimaryAttributeItem = c => c.IfcObjectType == ConfigurationElementType.IfcSpace && !string.IsNullOrWhiteSpace(c.GaltenixAttribute.Attribute) && !string.IsNullOrWhiteSpace(c.IfcAttributePath.Path);
        Func<ConfigurationItemViewModel, bool> isSecondaryAttributeItem = c => (c.IfcObjectType == ConfigurationElementType.IfcElement || c.IfcObjectType == ConfigurationElementType.IfcElementType) &&
          !string.IsNullOrWhiteSpace(c.GaltenixAttribute.Attribute) && !string.IsNullOrWhiteSpace(c.IfcAttributePath.Path);
        Func<ConfigurationItemViewModel, bool> isKeyAttributeItem = c => c.GaltenixAttribute.IsKeyAttribute && !string.IsNullOrWhiteSpace(c.GaltenixAttribute.Attribute) && !string.IsNullOrWhiteSpace(c.IfcAttributePath.Path);
        // Each group is valid if it is empty or has exactly one complete key item. Example: two
        // complete IfcSpace items that are both key attributes give a count of 2, so the
        // configuration is invalid. No complete IfcSpace items at all is valid.
        return (!allConfigurationItems.Any(isPrimaryAttributeItem) || allConfigurationItems.Where(isPrimaryAttributeItem).Count(isKeyAttributeItem) == 1) &&
          (!allConfigurationItems.Any(isSecondaryAttributeItem) || allConfigurationItems.Where(isSecondaryAttributeItem).Count(isKeyAttributeItem) == 1);
      }
    }

    public bool IsModelConnected
    {
      get
      {
        return isConnected;
      }
      set
      {
        // The subtypes are rebuilt only on a real change, so repeated RefreshViewStatus calls with
        // the same result do nothing.
        if (value != isConnected)
        {
          isConnected = value;
          RefreshIfcSubtypes();
          OnPropertyChanged(nameof(IsModelConnected));
        }
      }
    }

    public GaltenixGroupViewModel SelectedConfigurationElementType
    {
      get
      {
        return selectedElementType;
      }
      set
      {
        // There is no equality check, so every assignment rebuilds everything.
        // RefreshGaltenixAttributes must run after RefreshConfigurationItems, because it excludes
        // attributes already bound in the new ConfigurationItems.
        selectedElementType = value;
        OnPropertyChanged(nameof(SelectedConfigurationElementType));
        OnPropertyChanged(nameof(IsGenericIfcTypeSelected));
        RefreshIfcSubtypes();
        RefreshConfigurationItems();
        RefreshGaltenixAttributes();
      }
    }

    public string SelectedSubtype
    {
      get { return selectedSubtype; }
      set
      {
        // Null is ignored, so when no subtype is found the previous subtype and its model
        // attribute list stay in place.
        if (value != null)
        {
          selectedSubtype = value;
          RefreshModelAttributes();
        }
      }
    }

    public GaltenixAttributeViewModel SelectedGaltenixAttribute
    {
      get
      {
        return selectedGaltenixAttribute;
      }
      set
      {
        selectedGaltenixAttribute = value;
        // Only a non-null value clears the item selection. The item setter clears this one the
        // same way, and skipping null keeps the two setters from recursing.
        if (value != null)
        {
          SelectedConfigurationItem = null;
        }
        OnPropertyChanged(nameof(SelectedGaltenixAttribute));
        BindAsLinkAttributeCommand.RaiseCanExecuteChanged();
        BindAsUpdateAttributeCommand.RaiseCanExecuteChanged();
        CreateAttributeCommand.RaiseCanExecuteChanged();
      }
    }

    public IfcModelAttribute SelectedModelAttribute
    {
      get
      {
        return selectedModelAttribute;
      }
      set
      {
        selectedModelAttribute = value;
        OnPropertyChanged(nameof(SelectedModelAttribute));
        BindAsLinkAttributeCommand.RaiseCanExecuteChanged();
        BindAsUpdateAttributeCommand.RaiseCanExecuteChanged();
      }
    }

    public ConfigurationItemViewModel SelectedConfigurationItem
    {
      get { return selectedConfigItem; }
      set
      {
        this.selectedConfigItem = value;
        EditAttributeCommand.RaiseCanExecuteChanged();
        DeleteConfigurationItemCommand.RaiseCanExecuteChanged();
        OnPropertyChanged(nameof(SelectedConfigurationItem));
        OnPropertyChanged(nameof(IsConfigItemSelected));
        OnPropertyChanged(nameof(IfcAttributePath));
        // This mirrors SelectedGaltenixAttribute: choosing an item clears the unassigned-attribute
        // selection, so binding and item editing never act together.
        if (value != null)
        {
          SelectedGaltenixAttribute = null;
        }
      }
    }

    public string IfcAttributePath
    {
      get
      {
        // Proxies the selected item's path for binding. With no item selected it shows an empty
        // string and ignores writes.
        return SelectedConfigurationItem != null ? SelectedConfigurationItem.IfcAttributePath.Path : string.Empty;
      }
      set
      {
        if (SelectedConfigurationItem != null)
        {
          // The path is written into the item object shared with allConfigurationItems, so the
          // next save picks it up.
          IsConfigurationModified = true;
          SelectedConfigurationItem.IfcAttributePath.Path = value;
        }
      }
    }

    public ObservableCollection<ConfigurationDefinition> ConfigurationNames { get; private set; }

    public ObservableCollection<GaltenixGroupViewModel> ConfigurationElementTypes { get; private set; }

    public ObservableCollection<string> IfcSubtypes { get; private set; }

    public ObservableCollection<GaltenixAttributeViewModel> UnassignedAttributes { get; private set; }

    public ObservableCollection<IfcModelAttribute> IfcModelAttributes { get; private set; }

    public ObservableCollection<ConfigurationItemViewModel> ConfigurationItems { get; private set; }

    // public methods

    public void Init()
    {
      ConfigurationDefinition def;
      // Prefers the configuration the project's EDM currently uses, if its name is listed.
      // Otherwise it falls back to the one named "BASIC", then to the first one.
      if (project.EDM != null && project.EDM.Configuration != null && ConfigurationNames.Any(d => d.Name == project.EDM.Configuration.Name))
      {
        def = ConfigurationNames.FirstOrDefault(d => d.Name == project.EDM.Configuration.Name);
      }
      else
      {
        def = ConfigurationNames.FirstOrDefault(d => d.Name == "BASIC") ?? ConfigurationNames.FirstOrDefault();
      }

      if (def != null)
      {
        // The setter already resets the element type to the first one. Assigning it again here
        // reruns the subtype, item and attribute refreshes.
        SelectedConfigurationDefinition = def;
        SelectedConfigurationElementType = ConfigurationElementTypes.FirstOrDefault();
        OnPropertyChanged(nameof(SelectedConfigurationDefinition));
        OnPropertyChanged(nameof(SelectedConfigurationElementType));
      }
    }

    // private methods

    private void CopyConfiguration(object param)
    {
      // Pending changes are offered for saving first. Cancelling, or an invalid save, aborts the
      // copy.
      if (SaveConfigChangesCommand.CanExecute(null) && !SaveChangesInCurrentConfig())
      {
        return;
      }
      var oldDefinition = SelectedConfigurationDefinition;
      var name = SetConfigurationName(SelectedConfigurationDefinition.Name);
      // A blank name means the dialog was dismissed or left empty. A duplicate name has already
      // been reported by ValidateConfigurationName.
      if (string.IsNullOrWhiteSpace(name) || !ValidateConfigurationName(name))
      {
        return;
      }
      // The copy is created through the connection and becomes the loaded configuration, so the
      // setter call below sees a matching name and does not prompt.
      selectedConfiguration = selectedConfiguration.CopyConfiguration(name, project.Connection);
      var def = new ConfigurationDefinition(name, false);
      // The copy goes right after its source. If the source is not in the list, IndexOf returns -1
      // and the copy is inserted at position 0.
      ConfigurationNames.Insert(ConfigurationNames.IndexOf(oldDefinition) + 1, def);
      SelectedConfigurationDefinition = def;
    }

    private void DeleteConfiguration(object param)
    {
      // Any result other than No goes ahead with the delete.
      if (MVVM.DialogServiceBase.CommonDialogService.ShowMessageBox(this, "Are you sure to delete selected configuration?", "Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.No)
      {
        return;
      }

      var oldDefinition = selectedConfigurationDefinition;
      // The selection moves before the entry is removed, so the neighbour's index is still valid.
      // Example: deleting index 0 of 3 selects index 1, deleting index 2 selects index 1, and
      // deleting the only entry selects null.
      var currentIndex = ConfigurationNames.IndexOf(oldDefinition);
      if (currentIndex > 0)
      {
        SelectedConfigurationDefinition = ConfigurationNames[currentIndex - 1];
      }
      else
      {
        SelectedConfigurationDefinition = ConfigurationNames.Count > 1 ? ConfigurationNames[currentIndex + 1] : null;
      }

      ConfigurationNames.Remove(oldDefinition);
      // The stored configuration is deleted after the list entry is removed, using the name
      // captured before the selection moved.
      IfcConfiguration.DeleteConfiguration(oldDefinition.Name, project.Connection);
    }

    private void AddConfiguration(object param)
    {
      if (SaveConfigChangesCommand.CanExecute(null) && !SaveChangesInCurrentConfig())
      {
        return;
      }
      var name = SetConfigurationName(string.Empty);
      if (string.IsNullOrWhiteSpace(name) || !ValidateConfigurationName(name))
      {
        return;
      }
      var def = new ConfigurationDefinition(name, false);
      // The new definition goes after the current one, or at position 0 when nothing is selected,
      // since IndexOf returns -1.
      ConfigurationNames.Insert(ConfigurationNames.IndexOf(SelectedConfigurationDefinition) + 1, def);
      // Creating it here before setting the definition makes the setter's name check match, so no
      // save prompt appears.
      selectedConfiguration = new IfcConfiguration(name, project.Connection);
      SelectedConfigurationDefinition = def;
    }

    private void RenameConfiguration(object param)
    {
      var oldName = SelectedConfigurationDefinition.Name;
      var newName = SetConfigurationName(oldName);
      if (string.IsNullOrWhiteSpace(newName) || !ValidateConfigurationName(newName))
      {
        return;
      }
      // The rename is persisted first. The list entry is then replaced at the same position, and
      // the field is set directly so the setter neither reloads the items nor prompts to save.
      selectedConfiguration.Rename(newName, project.Connection);
      var renamedConfiguration = new ConfigurationDefinition(newName, false);
      ConfigurationNames[ConfigurationNames.IndexOf(SelectedConfigurationDefinition)] = renamedConfiguration;
      selectedConfigurationDefinition = renamedConfiguration;
      OnPropertyChanged(nameof(SelectedConfigurationDefinition));
    }

    private void BindAsUpdateAttribute(object param)
    {
      // Update bindings pass true for the database-update flag. CanExecuteBindAsUpdate keeps them
      // away from read-only attributes.
      BindAttribute(SelectedModelAttribute.Path, true);
    }

    private void BindAsLinkAttribute(object param)
    {
      BindAttribute(SelectedModelAttribute.Path, false);
    }

    private void SaveConfigItemChanges(object param)
    {
      // An invalid configuration is not saved at all. The working set and the modified flag stay
      // as they are, so the user can keep editing.
      if (!IsConfigurationValid)
      {
        MVVM.DialogServiceBase.CommonDialogService.ShowMessageBox(this, Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_IFC_CONFIGURATION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
        return;
      }

      // Update existing configuration items according to view model.
      // Note that it takes place only in case of the same names of Ifc elements and Galtenix attributes.
      // In other case, it'll be new configuration item which will be added later.
      foreach (var oldItem in selectedConfiguration.ConfigurationAttributes)
      {
        // An item matches a stored attribute by exact attribute name and by object type compared
        // case-insensitively. A stored attribute with no complete match is deleted from the
        // configuration.
        var newItem = allConfigurationItems.FirstOrDefault(i => i.GaltenixAttribute.Attribute == oldItem.AttributeName && i.IfcObjectType.ToString().ToUpper() == oldItem.IfcObjectName.ToUpper());
        if (newItem == null || string.IsNullOrWhiteSpace(newItem.GaltenixAttribute.Attribute) || string.IsNullOrWhiteSpace(newItem.IfcAttributePath.Path))
        {
          selectedConfiguration.DeleteAttribute(oldItem.IfcObjectName, oldItem.AttributeName, project.Connection);
        }
        else
        {
          // Matched attributes are updated in place, taking the path, the update flag and the data
          // type from the item.
          oldItem.SelectStatement = newItem.IfcAttributePath.Path;
          oldItem.CanUpdateDatabase = newItem.IsUpdateDb;
          oldItem.DataType = newItem.GaltenixAttribute.DataType;
        }
      }

      // Add configuration items which are new or removed (i.e. unassigned from configuration)
      for (var i = allConfigurationItems.Count - 1; i >= 0; i--)
      {
        // The loop runs backwards because incomplete items are removed from allConfigurationItems
        // inside it.
        var newItem = allConfigurationItems[i];
        if (!string.IsNullOrWhiteSpace(newItem.GaltenixAttribute.Attribute) && !string.IsNullOrWhiteSpace(newItem.IfcAttributePath.Path))
        {
          // Only complete items with no stored attribute of the same object name and attribute
          // name are added. This name comparison is case-sensitive.
          if (!selectedConfiguration.ConfigurationAttributes.Any(o => o.IfcObjectName == newItem.IfcObjectType.ToString() && o.AttributeName == newItem.GaltenixAttribute.Attribute))
          {
            var attr = new IfcConfigurationAttribute(newItem.GaltenixAttribute.Attribute, newItem.GaltenixAttribute.Type.ToString(),
              newItem.IfcAttributePath.Path, newItem.IsUpdateDb, newItem.GaltenixAttribute.DataType, newItem.IfcObjectType.ToString());
            selectedConfiguration.AddAttribute(attr);
          }
        }
        else
        {
          // remove unassigned configuration item
          allConfigurationItems.Remove(newItem);
          // An incomplete item in the current filtered list returns its attribute to
          // UnassignedAttributes. The selection moves to the following item, or to null at the
          // end.
          var currentIndex = ConfigurationItems.IndexOf(newItem);
          if (currentIndex >= 0)
          {
            UnassignedAttributes.Add(newItem.GaltenixAttribute);
            SelectedConfigurationItem = (currentIndex < ConfigurationItems.Count - 1) ? ConfigurationItems[currentIndex + 1] : null;
            ConfigurationItems.RemoveAt(currentIndex);
          }
        }
      }

      // The flags are cleared only when Save reports success. Otherwise Save and Cancel stay
      // enabled.
      if (selectedConfiguration.Save(project.Connection))
      {
        IsConfigurationModified = false;
        SaveConfigChangesCommand.RaiseCanExecuteChanged();
        CancelConfigChangesCommand.RaiseCanExecuteChanged();
      }
    }

    private void CancelChanges(object param)
    {
      // Rebuilds the working set from selectedConfiguration's attributes, which only change on
      // save. Every edit since the last save is discarded.
      LoadConfigurationItems();
      RefreshConfigurationItems();
      RefreshGaltenixAttributes();
      IsConfigurationModified = false;
      SaveConfigChangesCommand.RaiseCanExecuteChanged();
      CancelConfigChangesCommand.RaiseCanExecuteChanged();
    }

    private bool CanCloseEditor(object param)
    {
      // Returns true when nothing is modified. Otherwise it defers to the Yes/No/Cancel prompt,
      // and only Cancel or an invalid save blocks closing.
      return !IsConfigurationModified || SaveChangesInCurrentConfig();
    }

    private void DeleteConfigurationItem(object param)
    {
      // Removing a key item clears IsAssignedToKey on the model attribute with the same path, so
      // that path shows as free again.
      if (SelectedConfigurationItem.GaltenixAttribute.IsKeyAttribute)
      {
        var keyAttribute = IfcModelAttributes.FirstOrDefault(a => a.Path == SelectedConfigurationItem.IfcAttributePath.Path);
        if (keyAttribute != null)
        {
          keyAttribute.IsAssignedToKey = false;
        }
      }
      allConfigurationItems.Remove(SelectedConfigurationItem);
      UnassignedAttributes.Add(SelectedConfigurationItem.GaltenixAttribute);
      // The item is located before the selection moves. Example: removing index 2 of 5 selects the
      // item at index 3, which becomes index 2 after RemoveAt. Removing the last item selects
      // null.
      var currentIndex = ConfigurationItems.IndexOf(SelectedConfigurationItem);
      SelectedConfigurationItem = (currentIndex < ConfigurationItems.Count - 1) ? ConfigurationItems[currentIndex + 1] : null;
      ConfigurationItems.RemoveAt(currentIndex);
      IsConfigurationModified = true;
      SaveConfigChangesCommand.RaiseCanExecuteChanged();
      CancelConfigChangesCommand.RaiseCanExecuteChanged();
    }

    private void CreateAttribute(object param)
    {
      // The new item has an empty path and the update flag set. The extra-properties editor opens
      // at once to fill it in, and a save drops the item back to unassigned if the path stays
      // blank.
      var newItem = new ConfigurationItemViewModel(SelectedConfigurationElementType, selectedGaltenixAttribute, string.Empty, true, IsChangeable, isModified: true);
      allConfigurationItems.Add(newItem);
      ConfigurationItems.Add(newItem);
      var currentIndex = UnassignedAttributes.IndexOf(SelectedGaltenixAttribute);
      // The next unassigned attribute is selected before the current one is removed. The current
      // attribute is read from the field before this assignment changes it.
      SelectedGaltenixAttribute = currentIndex < UnassignedAttributes.Count - 1 ? UnassignedAttributes[currentIndex + 1] : null;
      UnassignedAttributes.RemoveAt(currentIndex);
      SelectedConfigurationItem = newItem;
      IsConfigurationModified = true;
      SaveConfigChangesCommand.RaiseCanExecuteChanged();
      CancelConfigChangesCommand.RaiseCanExecuteChanged();
      SelectedConfigurationItem.OpenExtraProperties(this, o => { });
    }

    private bool CanExecuteModifyConfigurationItem(object param)
    {
      return IsConfigItemSelected && IsChangeable;
    }

    private bool CanExecuteModifyConfiguration(object param)
    {
      return IsChangeable;
    }

    private bool CanExecuteBindAsUpdate(object param)
    {
      // Update bindings are refused for read-only attributes, while link bindings below only need
      // both selections and a changeable configuration.
      return IsChangeable && SelectedModelAttribute != null && SelectedGaltenixAttribute != null && !SelectedGaltenixAttribute.IsReadOnly;
    }

    private bool CanExecuteBindAsLink(object param)
    {
      return IsChangeable && SelectedModelAttribute != null && SelectedGaltenixAttribute != null;
    }

    private bool CanExecuteSaveConfigItem(object param)
    {
      return IsConfigurationModified;
    }

    private string SetConfigurationName(string initialValue)
    {
      // The dialog result is its Value. Callers treat a blank result as cancellation.
      var dialog = new Galtenix.Views.UserTextInputWindow()
      {
        Label = Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME") + ":",
        Title = Torvoza.Galtenix.Language.Language.GetLang("LANG_NEW_CONFIGURATION"),
        Value = initialValue,
        ShowInTaskbar = false,
        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
      };
      MVVM.DialogServiceBase.CommonDialogService.ShowDialog(dialog);
      return dialog.Value;
    }

    private bool ValidateConfigurationName(string name)
    {
      // The duplicate check uses exact, case-sensitive name equality against the listed
      // configurations.
      if (ConfigurationNames.Any(n => n.Name == name))
      {
        MVVM.DialogServiceBase.CommonDialogService.ShowMessageBox(this, Torvoza.Galtenix.Language.Language.GetLang("LANG_WRONG_CONFIGURATION_NAME"),
          Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
        return false;
      }
      return true;
    }

    private bool SaveChangesInCurrentConfig()
    {
      switch (MVVM.DialogServiceBase.CommonDialogService.ShowMessageBox(this, Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_CONFIGURATION"),
        Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM"), System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question))
      {
        // Yes saves and returns the validity, so an invalid configuration, which
        // SaveConfigItemChanges refuses to save, stops the caller.
        case System.Windows.MessageBoxResult.Yes:
          SaveConfigItemChanges(null);
          return IsConfigurationValid;
        case System.Windows.MessageBoxResult.No:
          // No discards by clearing the modified state only. The items are rebuilt when the caller
          // selects another configuration.
          IsConfigurationModified = false;
          return true;
        case System.Windows.MessageBoxResult.Cancel:
          return false;
        default:
          // Any other result lets the caller proceed.
          return true;
      }
    }

    private void BindAttribute(string path, bool updateDb)
    {
      bool isItemRemoved = false;

      // In case of Key attribute remove any items which contain same path and move the selection of Ifc model attribute
      if (SelectedGaltenixAttribute.IsKeyAttribute && !string.IsNullOrEmpty(path))
      {
        // Binding a key attribute claims the model path: every item already bound to that path,
        // compared case-insensitively, is removed from the working set and its attribute returned
        // to UnassignedAttributes.
        SelectedModelAttribute.IsAssignedToKey = true;
        ConfigurationItems.Where(c => SelectedModelAttribute.Path.ToUpper() == c.IfcAttributePath.Path.ToUpper()).ToList().ForEach(c =>
        {
          UnassignedAttributes.Add(c.GaltenixAttribute);
          this.allConfigurationItems.Remove(c);
          isItemRemoved = true;
        });
        // The model attribute selection moves to the next entry, else the previous one, else null.
        // Example: with 4 entries, index 3 moves to index 2, and index 1 moves to index 2.
        var currentIndex = IfcModelAttributes.IndexOf(SelectedModelAttribute);
        SelectedModelAttribute = (currentIndex < IfcModelAttributes.Count - 1) ? IfcModelAttributes[currentIndex + 1] :
          (currentIndex > 0) ? IfcModelAttributes[currentIndex - 1] : null;
      }

      // The path argument was read from SelectedModelAttribute before the selection moved above,
      // so the new item gets the claimed path and not the newly selected one.
      var configurationItem = new ConfigurationItemViewModel(SelectedConfigurationElementType, SelectedGaltenixAttribute, path, updateDb, IsChangeable, isModified: true);
      allConfigurationItems.Add(configurationItem);
      ConfigurationItems.Add(configurationItem);
      // Attributes returned above are appended at the end, so the selected attribute's index is
      // unchanged.
      var currentAttributeIndex = UnassignedAttributes.IndexOf(SelectedGaltenixAttribute);
      SelectedGaltenixAttribute = (currentAttributeIndex < UnassignedAttributes.Count - 1) ? UnassignedAttributes[currentAttributeIndex + 1] : null;
      UnassignedAttributes.RemoveAt(currentAttributeIndex);
      SelectedConfigurationItem = configurationItem;
      if (isItemRemoved)
      {
        // The loop above removed items only from allConfigurationItems, so the filtered list is
        // rebuilt. This also resets the selection to the first item.
        RefreshConfigurationItems();
      }
      IsConfigurationModified = true;
      SaveConfigChangesCommand.RaiseCanExecuteChanged();
      CancelConfigChangesCommand.RaiseCanExecuteChanged();
    }

    private void RefreshConfigurationItems()
    {
      this.ConfigurationItems.RemoveAll(i => true);
      // The filter keeps working-set items whose object type equals the selected element type,
      // preserving their order.
      this.allConfigurationItems.Where(i => i.IfcObjectType == SelectedConfigurationElementType.ObjectName).ForEach(i => this.ConfigurationItems.Add(i));

      SelectedConfigurationItem = ConfigurationItems.FirstOrDefault();
    }

    private void LoadConfigurationItems()
    {
      // Stored attributes are skipped when their object name or attribute type does not parse, or
      // when their element type is not listed. A skipped attribute has no item, so the next save
      // deletes it from the configuration.
      allConfigurationItems = new List<ConfigurationItemViewModel>();
      if (selectedConfiguration == null)
      {
        return;
      }
      foreach (var config in selectedConfiguration.ConfigurationAttributes)
      {
        ConfigurationElementType elmType;
        // Example: a stored object name that is not a ConfigurationElementType member fails
        // TryParse and is dropped.
        if (Enum.TryParse(config.IfcObjectName, out elmType))
        {
          if (ConfigurationElementTypes.Any(t => t.ObjectName == elmType))
          {
            var element = ConfigurationElementTypes.First(t => t.ObjectName == elmType);
            GaltenixAttributeType attrType;
            if (Enum.TryParse(config.AttributeType, out attrType))
            {
              var attr = new GaltenixAttributeViewModel(config.AttributeName, attrType, config.DataType, elmType, string.Empty);
              // when configuration items are loaded, modified status should be false.
              allConfigurationItems.Add(new ConfigurationItemViewModel(element, attr, config.SelectStatement, config.CanUpdateDatabase, IsChangeable, false));
            }
          }
        }
      }
    }

    private void RefreshGaltenixAttributes()
    {
      // Rebuilds the attributes that can still be bound for the selected element type.
      UnassignedAttributes.Clear();

      IEnumerable<GaltenixAttributeViewModel> collection;

      switch (SelectedConfigurationElementType.ObjectName)
      {
        case ConfigurationElementType.IfcSpace:
          collection = GaltenixAttributeViewModel.PredefinedAttributes[ConfigurationElementType.IfcSpace].Concat(availableMeasurements);
          break;
        case ConfigurationElementType.IfcElementType:
          // Element-type attributes depend on project flags: "NKKNGroup" needs IsShowNKKN, and
          // names starting with "NS3420" need IsShowNS3420ForArticle.
          collection = GaltenixAttributeViewModel.PredefinedAttributes[ConfigurationElementType.IfcElementType].
            Where(a => (project.IsShowNKKN || a.Attribute != "NKKNGroup") && (project.IsShowNS3420ForArticle || !a.Attribute.StartsWith("NS3420")));
          break;
        default:
          collection = GaltenixAttributeViewModel.PredefinedAttributes[SelectedConfigurationElementType.ObjectName];
          break;
      }

      // An attribute counts as assigned if any filtered item has the same name, ignoring case.
      collection.Where(a => ConfigurationItems.All(c => c.GaltenixAttribute.Attribute.ToUpper() != a.Attribute.ToUpper())).ForEach(a => UnassignedAttributes.Add(a));

      SelectedGaltenixAttribute = UnassignedAttributes.FirstOrDefault();
    }

    private void RefreshModelAttributes()
    {
      IfcModelAttributes.Clear();

      // The query is lazy, so it is evaluated against ConfigurationItems each time a model
      // attribute is checked.
      var keyConfigItems = ConfigurationItems.Where(c => c.GaltenixAttribute.IsKeyAttribute).Select(c => c.IfcAttributePath.Path);
      IfcModelAttribute.GetModelAttributes(SelectedSubtype, project).
        ForEach(a =>
          {
            // A model attribute is marked as assigned to a key when a key item is bound to its
            // path, ignoring case.
            a.IsAssignedToKey = keyConfigItems.Any(k => a.Path.ToUpper() == k.ToUpper());
            IfcModelAttributes.Add(a);
          });

      SelectedModelAttribute = IfcModelAttributes.FirstOrDefault();
    }

    private void RefreshIfcSubtypes()
    {
      IfcSubtypes.Clear();

      // Generic types list the subtypes found through the project and prefer the default subtype,
      // matched case-insensitively, else the first. Other types offer only their entity name.
      if (IfcModelAttribute.DefaultSubtypes.ContainsKey(SelectedConfigurationElementType.ObjectName))
      {
        IfcModelAttribute.GetSubtypes(SelectedConfigurationElementType.ObjectName, project).ForEach(t => IfcSubtypes.Add(t));
        SelectedSubtype = IfcSubtypes.FirstOrDefault(t => t.ToUpper() == IfcModelAttribute.DefaultSubtypes[SelectedConfigurationElementType.ObjectName].ToUpper()) ??
          IfcSubtypes.FirstOrDefault();
      }
      else
      {
        IfcSubtypes.Add(SelectedConfigurationElementType.IfcEntityName);
        SelectedSubtype = SelectedConfigurationElementType.IfcEntityName;
      }
      // Raised here because the SelectedSubtype setter raises no notification itself.
      OnPropertyChanged(nameof(SelectedSubtype));
    }

    private void RefreshViewStatus(object param)
    {
      // The model counts as connected whenever the project has an EDM. The setter rebuilds the
      // subtypes only when this value changes.
      IsModelConnected = project.EDM != null;
    }
  }
}
