/*
 * Backs a dialog for editing attribute configurations, which link Galtenix attributes to
 * attributes of an external application. Setting SelectedAttributeConfiguration is the hub. It
 * rebuilds the chosen configuration against the external attribute manager and replaces three
 * bound lists: linked elements, Galtenix attributes not linked, and external attributes not
 * linked. The link, unlink and create methods then edit those lists in place, but only after each
 * element's Save succeeds. The selection properties raise CanExecuteChanged so the command buttons
 * follow the current picks. Availability and default flags are saved at once in their setters, not
 * when the dialog closes.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using Torvoza.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Torvoza.Galtenix.ViewModel
{
   public class AttributeConfigurationEditViewModel : ViewModelBase
   {
      readonly AttributeConfigurationBuilder configurationBuilder;
      /// <summary>
      /// The first DefaultAttributeConfiguration in the list passed to the constructor, or null if
      /// there is none. The IsDefault setter asks it to update its status after every change of
      /// default.
      /// </summary>
      readonly DefaultAttributeConfiguration defaultConfig;
      readonly IDbAttributeManager galtenixAttributeManager;
      readonly IExternalAttributeManager externalAttributeManager;
      /// <summary>
      /// Backing field of SelectedAttributeConfiguration. CreateNewRevitAttribute and
      /// DoLinkAttribute also read it directly to create elements.
      /// </summary>
      AttributeConfiguration configuration;

      private bool isAvailableToUsers;
      private bool isDefault;
      /// <summary>
      /// True only while CreateNewAttributeConfiguration assigns its fresh configuration to
      /// SelectedAttributeConfiguration. This makes the setter skip the IsValid error box for that
      /// configuration.
      /// </summary>
      private bool newConfig;

      private DbAttributeDefinition selectedGaltenixAttributesNotLinked;
      private AttributeConfigurationElement selectedLinkedAttribute;
      private IExternalAttributeDefinition selectedExternalAttributeNotLinked;

      /// <summary>
      /// newButtonVisible and canLinkToGaltenix only map to Visible or Collapsed.
      /// externalSystemName becomes ExternalAppName for display.
      /// </summary>
      public AttributeConfigurationEditViewModel(
          IList<AttributeConfiguration> configurations, 
          string selectConfigurationName, 
          AttributeConfigurationBuilder configurationBuilder, 
          IExternalAttributeManager externalAttributeManager, 
          IDbAttributeManager galtenixAttributeManager, 
          string title, 
          bool newButtonVisible, 
          string externalSystemName, 
          bool canLinkToGaltenix = true
          ) 
      {
         Title = title;
         OnPropertyChanged("Title");
         NewButtonVisibility = newButtonVisible ? Visibility.Visible : Visibility.Collapsed;
         LinkToGaltenixButtonVisibility = canLinkToGaltenix ? Visibility.Visible : Visibility.Collapsed;
         ExternalAppName = externalSystemName;
         this.configurationBuilder = configurationBuilder;
         this.externalAttributeManager = externalAttributeManager;
         this.galtenixAttributeManager = galtenixAttributeManager;

         AttributeConfigurations = new ObservableCollection<AttributeConfiguration>(configurations);
         // The `as` cast after FirstOrDefault yields null when no DefaultAttributeConfiguration is
         // in the list; later uses check for that.
         defaultConfig = configurations.FirstOrDefault(c => c is DefaultAttributeConfiguration) as DefaultAttributeConfiguration;

         DeleteAttributeConfigurationCommand = new DelegateCommand(DeleteAttributeConfiguration, CanDeleteAttributeConfigurationExecute);

         LinkAttributeToRevitCommand = new DelegateCommand(LinkAttributeToRevit, CanLinkAttributeToRevitExecute);
         LinkAttributeToGaltenixCommand = new DelegateCommand(LinkAttributeToGaltenix, CanLinkAttributeToGaltenixExecute);
         LinkKeyAttributeCommand = new DelegateCommand(LinkKeyAttribute, CanLinkKeyAttributeExecute);
         UnlinkAttributeCommand = new DelegateCommand(UnlinkAttribute, CanUnlinkAttributeExecute);
         CreateNewRevitAttributeCommand = new DelegateCommand(CreateNewRevitAttribute, CanCreateNewRevitAttributeExecute);

         CloseCommand = new DelegateCommand(o => Close());

         // Only an AdmRights value of exactly 1 grants creation. Any other value leaves
         // UserCanCreateNewConfiguration false, and CreateNewAttributeConfiguration then throws.
         if (CSProject.CurrentInstance.CurrentUser.AdmRights == 1)
         {
            UserCanCreateNewConfiguration = true;
         }

         // Assigned last because the setter calls
         // DeleteAttributeConfigurationCommand.RaiseCanExecuteChanged and uses
         // externalAttributeManager, so both must already be set. A null result from the builder
         // would throw in the setter's ReBuild call.
         SelectedAttributeConfiguration = configurationBuilder.GetNamedOrDefaultConfiguration(configurations, selectConfigurationName);
      }

      /// <summary>
      /// Available AttributeConfigurations for current user
      /// </summary>
      public ObservableCollection<AttributeConfiguration> AttributeConfigurations { get; set; }

      public DelegateCommand CloseCommand { get; set; }

      public DelegateCommand CreateNewRevitAttributeCommand { get; set; }

      /// <summary>
      /// Delete the current SelectedAttributConfiguration
      /// (bearbeiten.CS2_Isdeleted => '1' => Invisible)
      /// AttributeConfiguration-ItemLevel only available for CS-Admin
      /// </summary>
      public DelegateCommand DeleteAttributeConfigurationCommand { get; set; }

      /// <summary>
      /// Attributes in Galtenix not linked in selected Configuration
      /// </summary>
      public ObservableCollection<DbAttributeDefinition> GaltenixAttributesNotLinked { get; private set; }

      /// <summary>
      /// Current AttributConfiguration is available for users
      /// </summary>
      public bool IsAvailableToUsers
      {
         get { return isAvailableToUsers; }
         // The flag is saved at once. If a default configuration is made unavailable, IsDefault is
         // cleared through its setter, which saves again and updates defaultConfig.
         // IsDefaultEnabled is re-announced because it depends on this flag.
         set
         {
            isAvailableToUsers = value;
            SelectedAttributeConfiguration.IsAvailableToUsers = isAvailableToUsers;
            SelectedAttributeConfiguration.Save();

            if(!this.SelectedAttributeConfiguration.IsAvailableToUsers && this.SelectedAttributeConfiguration.IsDefault)
            {
               IsDefault = false;
            }
            OnPropertyChanged("IsDefaultEnabled");
         }
      }

      /// <summary>
      /// Enables the checkbox to make a Configuration available for users
      /// </summary>
      public bool IsAvailableToUsersEnabled
      {
         get
         {
            // Enabled only when a configuration is selected and it is not read-only.
            if (SelectedAttributeConfiguration != null && !this.SelectedAttributeConfiguration.IsReadOnly)
            {
               return true;
            }
            return false;
         }            
      }

      /// <summary>
      /// Current linked AttributConfiguration is default for users
      /// </summary>
      public bool IsDefault
      {
         get { return isDefault; }
         // Setting true walks every configuration that is not read-only. It marks only the
         // selected one as default and saves just those whose HasChanged is set, so at most one
         // editable configuration keeps the flag. Example: A is default, B is selected and C is
         // read-only. A becomes false and is saved, B becomes true and is saved, and C keeps
         // whatever flag it had.
         set
         {
            isDefault = value;

            if (isDefault)
            {
               // All other AttributeSetDefinitions must have default flag = false
               foreach (var configuration in this.AttributeConfigurations)
               {
                  if (configuration.IsReadOnly)
                     continue;

                  configuration.IsDefault = configuration == SelectedAttributeConfiguration;
                  if (configuration.HasChanged)
                     configuration.Save();
               }
            }
            else
            {
               // Clearing the flag touches only the selected configuration; no other configuration
               // becomes default.
               SelectedAttributeConfiguration.IsDefault = isDefault;
               SelectedAttributeConfiguration.Save();
            }

            // After either branch, the default configuration (if one was passed in) recomputes its
            // own default and availability state from the changed flags.
            if (defaultConfig != null)
            {
               defaultConfig.UpdateDefaultAndAvailableStatus();
            }
            OnPropertyChanged("IsDefault");
         }
      }

      /// <summary>
      /// Current Attributeconfiguration can be default
      /// </summary>
      public bool IsDefaultEnabled
      {
         get
         {
            // The default checkbox is enabled only when the configuration is editable and already
            // available to users, matching the rule in IsAvailableToUsers.
            if (this.IsAvailableToUsersEnabled && this.IsAvailableToUsers)
            {
               return true;
            }
            return false;
         }
      }


      /// <summary>
      /// Links a galteNix attribute with an external attribute 
      /// (Direction external app to galteNix)
      /// </summary>
      public DelegateCommand LinkAttributeToGaltenixCommand
      {
         get;
         set;
      }

      public DelegateCommand LinkAttributeToRevitCommand
      {
         get;
         set;
      }

      public DelegateCommand LinkKeyAttributeCommand
      {
         get;
         set;
      }

      /// <summary>
      /// AttributeConfigurationElements in current SelectedAttributeConfiguration
      /// </summary>
      public ObservableCollection<AttributeConfigurationElement> LinkedAttributes { get; private set; }

      /// <summary>
      /// External attributes not linked in selected Configuration
      /// </summary>
      public ObservableCollection<IExternalAttributeDefinition> ExternalAttributesNotLinked { get; private set; }

      /// <summary>
      /// Current selected AttributeSetDefinition in combobox 'ddlAttributeSets'
      /// </summary>
      public AttributeConfiguration SelectedAttributeConfiguration
      {
         get
         {
            return configuration;
         }
         set
         {
            // A null value throws at ReBuild. ReBuild must run before Elements and the not-linked
            // lists are read, so that they reflect the external attribute manager.
            configuration = value;

            configuration.ReBuild(externalAttributeManager);

            LinkedAttributes = new ObservableCollection<AttributeConfigurationElement>(configuration.Elements);
            // Attributes whose type is internal are filtered out, so they can never be picked for
            // a link.
            GaltenixAttributesNotLinked = new ObservableCollection<DbAttributeDefinition>(configuration.NotLinkedGaltenixElements.Where(c => !c.AttributeType.IsInternal));
            ExternalAttributesNotLinked = new ObservableCollection<IExternalAttributeDefinition>(configuration.NotLinkedModelElements);

            // The three collections are new objects on every selection, so their default views are
            // new too. Grouping, and sorting below, must therefore be set again each time, or the
            // lists would show ungrouped.
            ICollectionView externalNotLinkedView = CollectionViewSource.GetDefaultView(ExternalAttributesNotLinked);
            externalNotLinkedView.GroupDescriptions.Clear();
            externalNotLinkedView.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));
            
            ICollectionView galtenixNotLinkedView = CollectionViewSource.GetDefaultView(GaltenixAttributesNotLinked);
            galtenixNotLinkedView.GroupDescriptions.Clear();
            galtenixNotLinkedView.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));

            ICollectionView linkedView = CollectionViewSource.GetDefaultView(LinkedAttributes);
            linkedView.GroupDescriptions.Clear();
            linkedView.GroupDescriptions.Add(new PropertyGroupDescription("SyncDirectionLabel"));

            // DeferRefresh makes the view sort once, after both descriptions are added. Items
            // order by Direction first, then by GaltenixAttributeLabel within each direction.
            using (linkedView.DeferRefresh())
            {
               linkedView.SortDescriptions.Clear();
               linkedView.SortDescriptions.Add(new SortDescription("Direction", ListSortDirection.Ascending));
               linkedView.SortDescriptions.Add(new SortDescription("GaltenixAttributeLabel", ListSortDirection.Ascending));
            }

            DeleteAttributeConfigurationCommand.RaiseCanExecuteChanged();
            OnPropertyChanged("SelectedAttributeConfiguration");
            OnPropertyChanged("LinkedAttributes");
            OnPropertyChanged("GaltenixAttributesNotLinked");
            OnPropertyChanged("ExternalAttributesNotLinked");

            // The backing fields are set directly, not through the properties. This way, merely
            // loading a configuration does not run the setters' Save and default-reset logic. The
            // four notifications that follow refresh the checkboxes.
            isDefault = this.SelectedAttributeConfiguration.IsDefault;
            this.isAvailableToUsers = this.SelectedAttributeConfiguration.IsAvailableToUsers;
            OnPropertyChanged("IsAvailableToUsersEnabled");
            OnPropertyChanged("IsDefaultEnabled");
            OnPropertyChanged("IsAvailableToUsers");
            OnPropertyChanged("IsDefault");

            // Validation errors are shown for each selected invalid configuration, except for one
            // just created by CreateNewAttributeConfiguration.
            if (!configuration.IsValid && !newConfig)
               MessageBox.Show(configuration.ValidateErrorMsgs, "Error");
         }
      }

      /// <summary>
      /// Selected galtenix attribute in list of non linked attributes
      /// Use PropertyChanged to refresh buttons
      /// </summary>
      public DbAttributeDefinition SelectedGaltenixAttributesNotLinked
      {
         get { return selectedGaltenixAttributesNotLinked; }
         set
         {
            // All three link commands depend on this pick, and so does
            // CreateNewRevitAttributeCommand, which needs only the Galtenix side.
            selectedGaltenixAttributesNotLinked = value;
            LinkAttributeToRevitCommand.RaiseCanExecuteChanged();
            LinkAttributeToGaltenixCommand.RaiseCanExecuteChanged();
            LinkKeyAttributeCommand.RaiseCanExecuteChanged();
            CreateNewRevitAttributeCommand.RaiseCanExecuteChanged();
         }
      }

      /// <summary>
      /// Selected attribute in list of linked attributes
      /// </summary>
      public AttributeConfigurationElement SelectedLinkedAttribute
      {
         get { return selectedLinkedAttribute; }
         set
         {
            selectedLinkedAttribute = value;
            // Only the unlink command depends on the linked-list pick.
            UnlinkAttributeCommand.RaiseCanExecuteChanged();
         }
      }

      /// <summary>
      /// Selected revit attribute in list of non linked attributes
      /// Use PropertyChanged to refresh buttons
      /// </summary>
      public IExternalAttributeDefinition SelectedExternalAttributeNotLinked
      {
         get { return selectedExternalAttributeNotLinked; }
         set
         {
            // The create command is not refreshed here because it does not depend on the external
            // pick.
            selectedExternalAttributeNotLinked = value;
            LinkAttributeToRevitCommand.RaiseCanExecuteChanged();
            LinkAttributeToGaltenixCommand.RaiseCanExecuteChanged();
            LinkKeyAttributeCommand.RaiseCanExecuteChanged();
         }
      }

      /// <summary>
      /// Visibility of Button 'New'
      /// </summary>
      public Visibility NewButtonVisibility { get; private set; }

      public Visibility LinkToGaltenixButtonVisibility { get; private set; }

      /// <summary>
      /// Name of the external application
      /// </summary>
      public string ExternalAppName { get; private set; }

      /// <summary>
      /// Title for the Window
      /// </summary>
      public string Title { get; private set; }

      /// <summary>
      /// Unlinking roomAttributes
      /// </summary>
      public DelegateCommand UnlinkAttributeCommand
      {
         get;
         set;
      }

      /// <summary>
      /// Current user can create new AttributeConfigurations
      /// CS-Admin
      /// </summary>
      public bool UserCanCreateNewConfiguration { get; private set; }

      /// <summary>
      /// Condition for executing the 'Create new'-command
      /// </summary>
      public bool CanCreateNewRevitAttributeExecute(object param)
      {
         // Needs an editable configuration and a picked Galtenix attribute. The command itself
         // then processes every checked (IsSelected) Galtenix attribute, not just the picked one.
         if (this.SelectedAttributeConfiguration == null || this.SelectedAttributeConfiguration.IsReadOnly)
         {
            return false;
         }
         return (SelectedGaltenixAttributesNotLinked != null);
      }

      /// <summary>
      /// Condition for executing the delete command
      /// </summary>
      public bool CanDeleteAttributeConfigurationExecute(object param)
      {
         // Deletion is allowed for any selected configuration that is not read-only.
         if (this.SelectedAttributeConfiguration == null || this.SelectedAttributeConfiguration.IsReadOnly)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Condition for linking an attribute in direction galteNix
      /// </summary>
      public bool CanLinkAttributeToGaltenixExecute(object param)
      {
         if (this.SelectedAttributeConfiguration == null || this.SelectedAttributeConfiguration.IsReadOnly)
         {
            return false;
         }
         // Both sides must be picked, and the Galtenix attribute must not be read-only, because
         // values are written into Galtenix in this direction.
         if ((SelectedGaltenixAttributesNotLinked != null) && (SelectedExternalAttributeNotLinked != null))
         {
            if (!SelectedGaltenixAttributesNotLinked.IsReadOnly)
            {
               return true;
            }
         }
         return false;
      }

      public bool CanLinkAttributeToRevitExecute(object param)
      {
         if (this.SelectedAttributeConfiguration == null || this.SelectedAttributeConfiguration.IsReadOnly)
         {
            return false;
         }
         // Mirror of the Galtenix case: the external attribute must be writable, because values
         // are written to the external application.
         if ((SelectedGaltenixAttributesNotLinked != null) && (SelectedExternalAttributeNotLinked != null))
         {
            if (!SelectedExternalAttributeNotLinked.IsReadOnly)
            {
               return true;
            }
         }
         return false;
      }

      public bool CanLinkKeyAttributeExecute(object param)
      {
         if (this.SelectedAttributeConfiguration == null || this.SelectedAttributeConfiguration.IsReadOnly)
         {
            return false;
         }
         if ((SelectedGaltenixAttributesNotLinked != null) && (SelectedExternalAttributeNotLinked != null))
         {
            // A key link needs only one writable side; it is disabled only when both attributes
            // are read-only. LinkKeyAttribute warns when the external side is the read-only one.
            if (!SelectedExternalAttributeNotLinked.IsReadOnly || !SelectedGaltenixAttributesNotLinked.IsReadOnly)
            {
               return true;
            }
         }
         return false;
      }

      public bool CanUnlinkAttributeExecute(object param)
      {
         if (this.SelectedAttributeConfiguration == null || this.SelectedAttributeConfiguration.IsReadOnly)
         {
            return false;
         }
         // Needs a picked, editable linked element. UnlinkAttribute itself acts on all checked
         // elements.
         if (SelectedLinkedAttribute != null && !SelectedLinkedAttribute.IsReadOnly)
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Creates a new AttributeConfiguration with the given name
      /// Current user needs galteNix ccs admin permissions
      /// </summary>
      /// <param name="name"></param>
      /// <param name="copyFromSelected"></param>
      public void CreateNewAttributeConfiguration(string name, bool copyFromSelected)
      {
         // Creation is refused with an exception, not a message, when the user lacks the admin
         // right checked in the constructor.
         if (!UserCanCreateNewConfiguration)
            throw new ApplicationException("User does not have access rights to create new configuration");

         // Implicit GaltenixAttributeManager and IsDefault=false
         foreach (var existingConfig in configurationBuilder.AllConfigurations(externalAttributeManager))
         {
            if (existingConfig.Name == name)
            {
               MessageBox.Show(string.Format("The name '{0}' is already in use. Please select another one.", name), "Name already in use");
               return;
            }
         }

         // The new configuration is saved with only its name before any elements are copied into
         // it.
         AttributeConfiguration newConfig = configurationBuilder.CreateNewItem();
         newConfig.GaltenixAttributeManager = this.galtenixAttributeManager;
         newConfig.SetValue("name", name);
         newConfig.Save();

         AttributeConfigurations.Add(newConfig);

         // LinkedAttributes still holds the previously selected configuration's elements here,
         // because the selection switches only afterwards.
         if (copyFromSelected)
            newConfig.CopyElementsFrom(LinkedAttributes);

         // The flag brackets the assignment so the setter skips the validation message box for the
         // new configuration; it is reset right after.
         this.newConfig = true;
         SelectedAttributeConfiguration = newConfig;
         this.newConfig = false;
      }

      public void CreateNewRevitAttribute(object param)
      {
         // Processes every checked Galtenix attribute. ToArray takes a snapshot because the loop
         // removes items from GaltenixAttributesNotLinked, and removing from the live collection
         // during enumeration would throw.
         foreach (DbAttributeDefinition att in GaltenixAttributesNotLinked.Where(att => att != null && att.IsSelected).ToArray())
         {
            AttributeConfigurationElement configurationElement = this.configuration.CreateNewElement(att);
            configurationElement.ExternalSystemSupportsAttributeCreation = externalAttributeManager.SupportsAttributeCreation;
            // Each element is written toward the external application. Its external id and label
            // are both set to the Galtenix attribute's label, so the external attribute is named
            // after it.
            configurationElement.SetValue("direction", AttributeConfigurationElementDirection.ToExternalApplication);
            configurationElement.SetValue("external_attribute_id", configurationElement.GaltenixAttributeDefinition.Label);
            configurationElement.SetValue("external_attribute_label", configurationElement.GaltenixAttributeDefinition.Label);

            // Lists change only after a successful save; a failed item stays in the not-linked
            // list. No external attribute is removed because none was picked.
            if (configurationElement.Save())
            {
               GaltenixAttributesNotLinked.Remove(att);
               LinkedAttributes.Add(configurationElement);
            }
         }
      }

      protected override void HandleWindowClosing()
      {
         // The selected configuration is rebuilt from the external attribute manager before the
         // base class handles the closing.
         SelectedAttributeConfiguration.ReBuild(externalAttributeManager);
         base.HandleWindowClosing();
      }

      /// <summary>
      /// Delete the currently selected attribute set definition
      /// Sets the IsDeleted flag for the currently selected attribute set definition
      /// Selecting the first attribute set definition in combo box ddlAttributeSets
      /// </summary>
      /// <param name="param"></param>
      private void DeleteAttributeConfiguration(object param)
      {
         AttributeConfiguration conf = SelectedAttributeConfiguration;
         // Deletion only sets the IsDeleted flag and saves. If Save fails, the method returns and
         // the list and selection stay as they were.
         conf.IsDeleted = true;

         if (!conf.Save())
            return;

         var confWithoutSelected = AttributeConfigurations.Where(a => a != null && a != conf );
         // Another configuration is selected before the remove; if none remains, the prebuilt
         // configuration (first of all configurations) is listed and selected, as the builder
         // offers it when no other configuration is default.
         if (!confWithoutSelected.Any())
            AttributeConfigurations.Add(configurationBuilder.AllConfigurations(externalAttributeManager).First());
         // confWithoutSelected is a lazy query, so it is evaluated here, after the fallback may
         // have been added. Example: the list holds only A and A is deleted. The query is empty,
         // the builder's first configuration F is added, FirstOrDefault now yields F, F is
         // selected, and then A is removed.
         SelectedAttributeConfiguration = confWithoutSelected.FirstOrDefault();

         this.AttributeConfigurations.Remove(conf);
      }

      private void DoLinkAttribute(AttributeConfigurationElementDirection direction)
      {
         // Relies on both selections being non-null, which every link command's can-execute check
         // requires. On a successful save, both attributes leave their not-linked lists and the
         // element joins the linked list.
         AttributeConfigurationElement linkedAtt = configuration.CreateNewElement(SelectedGaltenixAttributesNotLinked);
         linkedAtt.ExternalAttributeDefinition = SelectedExternalAttributeNotLinked;
         linkedAtt.SetValue("direction", direction);
         
         if (linkedAtt.Save())
         {
            ExternalAttributesNotLinked.Remove(SelectedExternalAttributeNotLinked);
            GaltenixAttributesNotLinked.Remove(SelectedGaltenixAttributesNotLinked);
            LinkedAttributes.Add(linkedAtt);
         }
      }

      private void LinkAttributeToGaltenix(object param)
      {
         DoLinkAttribute(AttributeConfigurationElementDirection.ToGaltenix);
      }

      private void LinkAttributeToRevit(object param)
      {
         DoLinkAttribute(AttributeConfigurationElementDirection.ToExternalApplication);
      }

      private void LinkKeyAttribute(object param)
      {
         // For a read-only external key, the user must confirm. Answering No cancels the link; Yes
         // continues as for a writable attribute.
         if(SelectedExternalAttributeNotLinked.IsReadOnly)
         {
            if (MessageBox.Show("Selecting a model attribute that is read-only as key requires that the model attribute always contains a value and that the link is created with a user that has write access to galteNix. Do you wish to proceed?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
               return;
         }

         DoLinkAttribute(AttributeConfigurationElementDirection.Key);
      }

      private void UnlinkAttribute(object param)
      {
         // Acts on every checked linked element. ToList takes a snapshot because the loop removes
         // items from LinkedAttributes.
         foreach (AttributeConfigurationElement linkedAtt in LinkedAttributes.Where(att => att.IsSelected).ToList())
         {
            DbAttributeDefinition galtenixAtt = linkedAtt.GaltenixAttributeDefinition;
            IExternalAttributeDefinition revitAtt = linkedAtt.ExternalAttributeDefinition;

            // Unlinking is a soft delete saved through IsDeleted. The lists change only if that
            // save succeeds.
            linkedAtt.IsDeleted = true;

            if (linkedAtt.Save())
            {
               LinkedAttributes.Remove(linkedAtt);
               // The Galtenix attribute always returns to the not-linked list. The external
               // attribute returns only when it exists.
               GaltenixAttributesNotLinked.Add(galtenixAtt);

               // The revit attribute may have been recently created from the galtenix attribute. Don't add that one to list of unlinked attributes
               if(!IsNewlyCreatedFromGaltenix(revitAtt))
                  ExternalAttributesNotLinked.Add(revitAtt);
            }
         }
      }

      /// <summary>
      /// True exactly when the element has no external definition. CreateNewRevitAttribute sets
      /// only id and label values, not ExternalAttributeDefinition, so there is no external object
      /// to return to the list.
      /// </summary>
      private bool IsNewlyCreatedFromGaltenix(IExternalAttributeDefinition revitAtt)
      {
         return (revitAtt == null);
      }
   }
}
