/*
 * Backs a dialog for choosing a level for a new article. It loads all article levels once and
 * builds a tree: each level gets the levels whose ParentId equals its Id as sublevels, and
 * ParentId 0 marks the roots. Every level list is sorted by Number. OK is enabled for a selected
 * leaf level, or whenever the tree is collapsed. Responsibilities lists the first item of each
 * responsibility the current user can write to, and the first one is preselected.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Torvoza.Galtenix.ViewModel
{
   public class NewArticleViewModel : ViewModelBase
   {
      readonly IList<ArticleLevel> allLevels;
      private ArticleLevel selectedLevel;

      public NewArticleViewModel()
      {
         var levelBuilder = new ArticleLevelBuilder();

         allLevels = levelBuilder.GetAllItems();

         // Roots are the levels with ParentId 0; deeper levels are reached only through SubLevels.
         Levels =  new ObservableCollection<ArticleLevel>(allLevels.Where(l => l.ParentId == 0));
         SetSort(Levels);

         foreach (var level in allLevels)
         {
            level.SubLevels = new ObservableCollection<ArticleLevel>(allLevels.Where(l => l.ParentId == level.Id));
            // The cast through object relies on SubLevels holding the ObservableCollection
            // assigned on the line above.
            SetSort((ObservableCollection<ArticleLevel>)(object)level.SubLevels);
         }

         // The can-execute check passes for a level with no sublevels, or one whose SubLevels is
         // null or empty. Example: a level with two sublevels keeps OK disabled, while one of its
         // childless sublevels enables it.
         OkCommand = new DelegateCommand(o =>
         {
            DialogResult = true;
            Close();
         },
         o => (SelectedLevel != null && (SelectedLevel.SubLevels == null || SelectedLevel.SubLevels.Count == 0)) 
         || TreeVisibility == Visibility.Collapsed);

         TreeVisibility = Visibility.Visible;
         Responsibilities = CSProject.CurrentInstance.User.GetResponsibilities(UserPermissions.Write).Select(p => p.Item1).ToList();
         // SelectedResponsibility stays null when the user has write access to no responsibility.
         SelectedResponsibility = Responsibilities.FirstOrDefault();
      }

      private static void SetSort(ObservableCollection<ArticleLevel> collection)
      {
         // Sorting is applied to the default view, which bound controls use, so the underlying
         // collection keeps its load order.
         CollectionViewSource.GetDefaultView(collection).SortDescriptions.Add(new SortDescription("Number", ListSortDirection.Ascending));
      }

      public ArticleLevel SelectedLevel
      {
         get { return selectedLevel; }
         set
         {
            selectedLevel = value;
            // OK is re-evaluated after every selection, because being a leaf decides whether it is
            // enabled.
            OkCommand.RaiseCanExecuteChanged();
         }
      }

      public Visibility TreeVisibility { get; set; }

      /// <summary>True when the dialog was confirmed with OK (the add-ins read it as a plain bool).</summary>
      public new bool DialogResult
      {
         // Maps the base's nullable result to a plain bool, so both null and false read as false.
         get { return base.DialogResult == true; }
         set { base.DialogResult = value; }
      }

      public ICollection<string> Responsibilities { get; set; }

      public string SelectedResponsibility { get; set; }

      public ObservableCollection<ArticleLevel> Levels { get; set; }

      public DelegateCommand OkCommand { get; private set; }
   }
}
