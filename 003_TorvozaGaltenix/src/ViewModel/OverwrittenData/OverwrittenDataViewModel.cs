/*
 * Groups overwritten field values by FlagNo and lets each element's IsToRevert flag hold the
 * selection, which the commands read and set. DeleteSelectedCommand reverts the models of all
 * marked elements and then closes. SelectAllCommand switches between all marked and none, and
 * SetIsToRevertCommand reacts to the Space key in the list. The bool argument picks which header
 * labels supply the header texts.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.MVVM;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Torvoza.Galtenix.ViewModel.OverwrittenData
{
    public class OverwrittenDataViewModel : ViewModelBase
    {
        public DelegateCommand DeleteSelectedCommand { get; private set; }
        public DelegateCommand SelectAllCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand SetIsToRevertCommand { get; private set; }

        private readonly IEnumerable<OverwrittenDataGroup> groups;

        private readonly IHeaderLabels articleData;

        public OverwrittenDataViewModel(IEnumerable<DynamicDerivedFieldData> models, WindowCache cache, bool articleData)
        {
            // ToList builds the groups once, so every later query sees the same group objects
            // rather than new ones made on each enumeration.
            groups = models
                .GroupBy(x => x.FlagNo)
                .Select(x => new OverwrittenDataGroup(x, cache))
                .ToList();

            this.articleData = articleData ? (IHeaderLabels)new ArticleHeader() : new RDSHeader();

            this.DeleteSelectedCommand = new DelegateCommand(o => {
                var revertCandidates = groups
                    .SelectMany(x => x.Elements)
                    .Where(x => x.IsToRevert)
                    .Select(x => x.Model);

                // revertCandidates is lazy and is evaluated inside Commit, before Close.
                this.Commit(revertCandidates);
                Close();
            });

            this.SelectAllCommand = new DelegateCommand(o => {
                if (AllSelected)
                {
                    this.ClearAllSelected();
                }
                else
                {
                    // With a single element overall, ChangeSelection toggles it instead of setting
                    // it, which still marks it because it was not marked.
                    this.ChangeSelection(groups.SelectMany(x => x.Elements).ToList());
                }

                // SelectAllName depends on AllSelected, so it is notified after the flags change.
                // With no elements at all, AllSelected is true and the deselect label shows.
                this.Notify(() => SelectAllName);
            });

            this.CloseCommand = new DelegateCommand(o => Close());
            this.SetIsToRevertCommand = new DelegateCommand(this.SetIsToRevert);
        }

        public bool AllSelected => groups.SelectMany(x => x.Elements).All(x => x.IsToRevert);

        /// <summary>
        /// Creates a new view over the same element objects on every read, grouped by each
        /// element's FlagName.
        /// </summary>
        public ListCollectionView ListCollection => new ListCollectionView(groups.SelectMany(x => x.Elements).ToList())
        {
            GroupDescriptions = { new PropertyGroupDescription("FlagName") }
        };

        public string InheritedValueHeader => this.articleData.InheritedValue;
        public string OverwrittenValueHeader => this.articleData.OverwrittenValue;
        public string RemoveOverwrittenValueHeader => this.articleData.RemoveOverwrittenValue;

        public string SelectAllName => !AllSelected ? Language.Language.GetLang("LANG_SELECT_ALL") : Language.Language.GetLang("LANG_DESELECT_ALL");

        public void ClearAllSelected()
        {
            foreach (var element in groups.SelectMany(x => x.Elements))
            {
                element.IsToRevert = false;
            }
        }

        private void Commit(IEnumerable<DynamicDerivedFieldData> toRevert)
        {
            foreach (var model in toRevert)
            {
                model.Revert();
            }
        }

        private void SetIsToRevert(object args)
        {
            if (!(args is KeyEventArgs e))
            {
                return;
            }

            if (!(e.Source is System.Windows.Controls.ListView list))
            {
                return;
            }

            // Space with one selected row toggles that row. With several rows selected, for
            // example three, it marks all three, and a second Space leaves them marked.
            if (e.Key == Key.Space && list != null)
            {
                this.ChangeSelection(list.SelectedItems);
            }
        }

        private void ChangeSelection(IList elements)
        {
            if (elements.Count == 1)
            {
                var item = elements[0] as OverwrittenDataElement;
                if (!(item is null))
                {
                    item.IsToRevert = !item.IsToRevert;
                }
            }
            else
            {
                // Items that are not OverwrittenDataElement are skipped, and an empty list falls
                // through to this branch and changes nothing.
                foreach (var item in elements)
                {
                    if (item is OverwrittenDataElement)
                    {
                        (item as OverwrittenDataElement).IsToRevert = true;
                    }
                }
            }
        }
    }
}
