/*
 * Backs a dialog for filtering items by responsibility. Load reads every code and name from
 * article_responsibility on the current project's connection, then ticks the codes stored under
 * the given registry key. A snapshot of those ticks lets IsModified detect changes. Close stores
 * the ticked codes under the key and closes, Cancel closes without storing, and Restore Defaults
 * reruns Load, which drops any unsaved ticks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Npgsql;

namespace Torvoza.Galtenix.ViewModel
{
    public class ResponsibilitySelectorViewModel : ViewModelBase
    {
        private readonly Registry.IKey regKey;
        /// <summary>
        /// Selection as it stood after the last Load, keyed by responsibility code; IsModified
        /// compares against it.
        /// </summary>
        private Dictionary<string, bool> selectedResponsibilities;

        public ResponsibilitySelectorViewModel(Registry.IKey regKeyArticleResponsibility)
        {
            this.regKey = regKeyArticleResponsibility;
            this.RestoreDefaultsCommand = new DelegateCommand(
                o =>
                {
                    Load();
                });
            this.SelectAllCommand = new DelegateCommand(o => Items.ForEach(c => c.Selected = true));
            this.DeSelectAllCommand = new DelegateCommand(o => Items.ForEach(c => c.Selected = false));
            this.CancelCommand = new DelegateCommand(o => this.Close());
            this.CloseCommand = new DelegateCommand(o =>
            {
                this.Save();
                this.Close();
            });
            // Enabled only for users whose AdmRights equals 1.
            this.SaveAsDefaultCommand =
                new DelegateCommand(o => this.SaveToDb(),
                    p => CSProject.CurrentInstance.CurrentUser.AdmRights == 1);
            Load();
        }

        public IList<ArticleResponsibilityViewModel> Items { get; set; }

        public ICommand RestoreDefaultsCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        public ICommand DeSelectAllCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand SaveAsDefaultCommand { get; private set; }

        public string WindowTitle
        {
            get { return "Item Responsibility filter"; }

        }

        public bool IsModified
        {
            get
            {
                // True when any item's tick differs from the snapshot. Every item must have come
                // from the last Load, or the dictionary lookup throws for an unknown code.
                return Items.Any(
                    item => selectedResponsibilities[item.Responsibility] != item.Selected);
            }
        }

        private void Load()
        {
            // Items is replaced rather than cleared, so the Items change notification at the end
            // is what lets the view pick up the new list.
            this.Items = new List<ArticleResponsibilityViewModel>();
            using (var cmd = CSProject.CurrentInstance.RawConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT responsibility, name FROM article_responsibility";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = new ArticleResponsibilityViewModel
                        {
                            Label = "{0} - {1}".FormatWith(DBUtil.ToString(reader["responsibility"]), DBUtil.ToString(reader["name"])),
                            Responsibility = DBUtil.ToString(reader["responsibility"])
                        };
                        Items.Add(item);
                    }
                }
                // Stored codes with no matching row are ignored, and a code matching several items
                // ticks all of them.
                Registry.ReadStringArray(regKey).ForEach(c => Items.Where(vm => vm.Responsibility == c).ForEach(vm => vm.Selected = true));
                // ToDictionary throws on a repeated key, so responsibility codes in the table must
                // be unique.
                selectedResponsibilities = Items.ToDictionary(item => item.Responsibility, item => item.Selected);
                OnPropertyChanged("Items");
            }
        }

        private void Save()
        {
            // Stores only the ticked codes; unticked ones are simply absent from the stored array.
            Registry.WriteStringArray(regKey,
                    Items.Where(vm => vm.Selected).Select(vm => vm.Responsibility).ToArray());
        }

        private void SaveToDb()
        {
        }
    }
}
