using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Torvoza.Wpf.Controls;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.ViewModel
{
   /// <summary>
   /// Shared state and commands for the link dialogs; subclasses supply the item list, the selected
   /// item and the attribute configuration.
   /// </summary>
   public abstract class LinkViewModelBase : ViewModelBase
   {
      #region Properties

      /// <summary>The dialog service the host set up (DialogServiceBase.CommonDialogService).</summary>
      protected static DialogServiceBase CommonDialogService { get { return DialogServiceBase.CommonDialogService; } }

      private string dbItemsFilter;
      private TreeViewItemViewModel selectedLevel;
      private string progressText;
      /// <summary>
      /// Title of the DialogWindow
      /// </summary>
      public string DialogTitle { get; protected set; }

      /// <summary>
      /// Command for the 'Link'-Buttons
      /// </summary>
      public DelegateCommand LinkCommand { get; protected set; }

      /// <summary>
      /// Command for the 'Unlink'-Buttons
      /// </summary>
      public DelegateCommand UnlinkCommand { get; protected set; }

      /// <summary>
      /// Command to Select the used AttributeConfiguration
      /// </summary>
      public DelegateCommand SelectAttributeConfigurationCommand { get; protected set; }

      /// <summary>
      /// Create new BmItem in Galtenix on selected level
      /// </summary>
      public DelegateCommand NewCommand { get; protected set; }

      /// <summary>
      /// Closing the viewModel without linking
      /// Set DialogResult to false
      /// </summary>
      public DelegateCommand ViewModelCloseCommand { get; protected set; }

      /// <summary>
      /// Closing the WPF-Window
      /// </summary>
      public DelegateCommand WindowCloseCommand { get; protected set; }

      /// <summary>
      /// Information to the linked item
      /// </summary>
      public string CurrentLinkInformation { get; protected set; }

      /// <summary>
      /// List of Levels
      /// </summary>
      public IList<TreeViewItemViewModel> Levels { get; protected set; }

      /// <summary>
      /// Current selected Level in the ListViewItem
      /// use property notifier to refresh DbItemslist
      /// </summary>
      public TreeViewItemViewModel SelectedLevel
      {
         get { return selectedLevel; }
         set
         {
            // Assigning the same level again does nothing, so the item list is not reloaded and no
            // commands are re-evaluated.
            if (selectedLevel != value)
            {
               selectedLevel = value; 
               if(selectedLevel != null)
               {
                  // Marks the node as selected in the tree so a selection set from code is shown
                  // to the user; null is allowed and simply clears the selection.
                  selectedLevel.IsSelected = true;
               }

               // The item list is rebuilt before the change notification, so bindings and
               // CanExecute checks that follow already see the items of the new level.
               RefreshDbItemList();

               OnPropertyChanged("SelectedLevel");
               // Link and New depend on the selected level, so both buttons must be re-evaluated
               // whenever it changes.
               LinkCommand.RaiseCanExecuteChanged();
               NewCommand.RaiseCanExecuteChanged();
            }
         }
      }

      /// <summary>
      /// Selected Attribute for filter operations
      /// </summary>
      public DbAttributeDefinition SelectedDbItemsFilterAttribute { get; set; }

      /// <summary>
      /// Filter string for displayed dbItems
      /// </summary>
      public string DbItemsFilter
      {
         get { return dbItemsFilter; }
         set
         {
            dbItemsFilter = value;
            OnPropertyChanged("DbItemsFilter");
         }
      }

      public bool InProgress { get; private set; }

      public string ProgressText {
         get { return progressText; }
         set
         {
            progressText = value;
            // InProgress is derived from the text: null or empty means idle, so setting an empty
            // string ends the progress state.
            InProgress = ! string.IsNullOrEmpty(progressText);

            OnPropertyChanged("ProgressText");
            OnPropertyChanged("InProgress");

            // Pumps the dispatcher so the progress text is painted during long work on the UI
            // thread; bound handlers can run re-entrantly here.
            WpfUtil.DoEvents();
         }
      }

      /// <summary>
      /// Indicates to update galteNix items when adding/updating link
      /// Example InstanceLink: Set Room.PfId-Attribute value, when linking
      /// </summary>
      public bool UpdateGaltenixData { get; set; }

      public bool UserHasGaltenixWriteAccess { get; protected set; }

      /// <summary>
      /// Refreshing ListViewItem 'dbItemsOnSelectedLevel'
      /// </summary>
      public DelegateCommand RefreshDbItemsCommand { get; set; }

      /// <summary>
      /// List of all DbItems in all workingSets in which the user has 'read' access rights
      /// </summary>
      public IList<DbItem> DbItemsOnSelectedLevel { get; protected set; }

      /// <summary>
      /// Definition for alle visible columns in ListViewItems
      /// </summary>
      public GridListViewColumnDefinitionCollection DbItemsListColumns { get; protected set; }

      public IGridListViewSaver GridListViewSaver { get; protected set; }
      
      /// <summary>
      /// Attribute definitions offered for the item list columns and filter.
      /// </summary>
      public abstract List<DbAttributeDefinition> DbItemAttributes { get; }
      public abstract string AttributeConfigurationName { get; }
      public abstract DbItem SelectedDbItem { get; set; }
      /// <summary>
      /// Tells the dialog whether linking will write back to the database.
      /// </summary>
      public abstract bool IsWriteToGaltenixExpected { get; }

      /// <summary>
      /// Building the ListViewItem 'dbItemsOnSelectedLevel'
      /// </summary>
      public DelegateCommand BuildDbItemsOnSelectedLevelCommand { get; set; }

      #endregion
      #region Help Methods

      /// <summary>
      /// Refreshing the ListViewItem 'dbItemsOnSelectedLevel'
      /// </summary>
      protected abstract void RefreshDbItemList();

      #endregion
   }
}
