/*
 * Backs a window where the user checks which Revit categories to keep, with one row per category
 * from GetAllCategories. A row starts checked when its category Id appears in the user default
 * list, or in the system default list when that reload is requested. CloseCommand writes the
 * checked categories through SetCurrentCategories and CancelCommand discards them. An
 * administrator-only command writes the same selection with the flag set to true.
 */
using Torvoza.Galtenix.Classes;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class FamilyCategorySelectorViewModel : ViewModelBase
    {
        private readonly IRevitCommandData data;

        public FamilyCategorySelectorViewModel(IRevitCommandData data)
        {
            this.data = data;
            // Items is filled before any command exists, so the view has rows as soon as it binds.
            Load(false);

            RestoreDefaultsCommand = new DelegateCommand(o =>
            {
                // Overwrites the stored registry value and resets the project's category list,
                // then reloads the rows from the user defaults.
                Torvoza.Galtenix.Classes.Registry.WriteString(Torvoza.Galtenix.Classes.Registry.Key.ArticleCategories, "");
                CSProject.CurrentInstance.ResetCurrentFamilySymbolCategories();
                Load(false);
            });

            RestoreSystemDefaultsCommand = new DelegateCommand(o =>
            {
                // Only reloads the rows, and nothing is saved until CloseCommand runs.
                Load(true);
            });

            SelectAllCommand = new DelegateCommand(o =>
            {
                // Each row's setter raises its own change notice, so the checkboxes update without
                // replacing Items.
                Items.ForEach(c => c.Selected = true);
            });

            DeSelectAllCommand = new DelegateCommand(o =>
            {
                Items.ForEach(c => c.Selected = false);
            });

            CancelCommand = new DelegateCommand(o =>
            {
                // Skips Save, so changes made in the window are dropped.
                Close();
            });

            CloseCommand = new DelegateCommand(o =>
            {
                Save();
                Close();
            });

            // The command is enabled only when AdmRights equals 1.
            SaveAsDefaultCommand = new DelegateCommand(o => SaveToDb(), p => CSProject.CurrentInstance.CurrentUser.AdmRights == 1);
        }

        public IList<FamilyCategoryViewModel> Items { get; set; }

        public ICommand RestoreDefaultsCommand { get; private set; }
        public ICommand RestoreSystemDefaultsCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand DeSelectAllCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand SaveAsDefaultCommand { get; private set; }

        public string WindowTitle
        {
            get { return "Family Categories"; }
        }

        private void Load(bool loadSystemDefault)
        {
            // A new list is built on each load, and the Items setter raises no notice, so the
            // notice at the end of this method tells the view to rebind.
            Items = new List<FamilyCategoryViewModel>();

            var defaultCategories = loadSystemDefault
                ? RevitExternalArticleAttributeManager.GetSystemDefaultCategories(data.Document)
                : RevitExternalArticleAttributeManager.GetDefaultCategories(data.Document);

            foreach (var cat in RevitExternalArticleAttributeManager.GetAllCategories(data))
            {
                Items.Add(
                    new FamilyCategoryViewModel
                    {
                        Selected = defaultCategories.Any(c => c.Id == cat.Id),
                        Category = cat
                    });
            }

            OnPropertyChanged("Items");
        }

        private void Save()
        {
            // Passes only the checked rows with the flag false, while SaveToDb passes true.
            RevitExternalArticleAttributeManager.SetCurrentCategories(Items.Where(vm => vm.Selected).Select(vm => vm.Category), false);
        }

        private void SaveToDb()
        {
            RevitExternalArticleAttributeManager.SetCurrentCategories(Items.Where(vm => vm.Selected).Select(vm => vm.Category), true);
        }
    }

    public class FamilyCategoryViewModel : ViewModelBase
    {
        private bool selected;

        public bool Selected
        {
            get { return selected; }
            set
            {
                // The notice is raised even when the value does not change.
                selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public string Label
        {
            get { return Category.Name; }
        }

        public Category Category { get; set; }
    }
}
