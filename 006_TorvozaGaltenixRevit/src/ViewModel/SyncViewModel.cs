using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Sync.SpatialElement;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// View model of the sync window: the user picks rooms, spaces (or cancels), the model elements
    /// of the chosen filter are matched with the galteNix rooms by the key of the attribute
    /// configuration, and Synchronize writes the values both ways through
    /// <see cref="SpatialElementSyncronizer"/>.
    /// </summary>
    public class SyncViewModel : ViewModelBase
    {
        /// <summary>Which model elements take part (all in schedule, placed, on the view's level, selected).</summary>
        public class RevitObjectFilter
        {
            public enum RevitObjectFilterType
            {
                AllInSchedule,
                AllPlaced,
                AllInCurrentLevel,
                AllSelected
            }

            private static readonly string[] Labels = { "All in schedule", "All placed", "All in current level", "All selected" };

            public RevitObjectFilter(RevitObjectFilterType type)
            {
                Index = type;
            }

            public RevitObjectFilterType Index { get; private set; }

            public string Name { get { return Labels[(int)Index]; } }

            public static ObservableCollection<RevitObjectFilter> All
            {
                get { return new ObservableCollection<RevitObjectFilter>(new[] { RevitObjectFilterType.AllInSchedule, RevitObjectFilterType.AllPlaced, RevitObjectFilterType.AllInCurrentLevel, RevitObjectFilterType.AllSelected }.Select(t => new RevitObjectFilter(t))); }
            }

            public override string ToString()
            {
                return Name;
            }
        }

        private readonly IRevitCommandData data;
        private readonly Selection selection;

        public SyncViewModel(IRevitCommandData data, Selection selection)
        {
            this.data = data;
            this.selection = selection;
            RevitObjectFilters = RevitObjectFilter.All;
            SelectedRevitObjectFilter = RevitObjectFilters.First();

            var dialog = new TaskDialog("galteNix Revit Plugin") { MainInstruction = "What do you want to synchronize with galteNix?" };
            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, "Rooms");
            dialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, "Spaces");
            dialog.CommonButtons = TaskDialogCommonButtons.Cancel;
            switch (dialog.Show())
            {
                case TaskDialogResult.CommandLink1:
                    SelectedSyncType = new SyncType.Rooms();
                    break;
                case TaskDialogResult.CommandLink2:
                    SelectedSyncType = new SyncType.Spaces();
                    break;
                default:
                    return;
            }
            var configuration = SelectedSyncType.GetAttributeConfiguration(data);
            // throws ModelNameNotSetException when the configuration maps the model name and it is empty
            ModelNameAttribute.CheckForModelRestriction(data, configuration);
            Config = new SyncConfig(this, configuration) { CurrentPhase = RevitUtils.GetCurrentPhase(data.Document) };
            SynchronizeCommand = new RevitDelegateCommand(o => Synchronize());
            CancelCommand = new RevitDelegateCommand(o => IsCanceled = true);
        }

        /// <summary>Null when the user cancelled the choice.</summary>
        public SyncType SelectedSyncType { get; private set; }
        public ObservableCollection<RevitObjectFilter> RevitObjectFilters { get; private set; }
        public RevitObjectFilter SelectedRevitObjectFilter { get; set; }
        public SyncConfig Config { get; private set; }
        public RevitDelegateCommand SynchronizeCommand { get; private set; }
        public RevitDelegateCommand CancelCommand { get; private set; }
        public string ResultMessage { get; private set; }
        public bool IsCanceled { get; private set; }
        public int Progress { get; private set; }
        public string ProgressText { get; private set; }

        public void SetProgressText(string text)
        {
            ProgressText = text;
            OnPropertyChanged("ProgressText");
        }

        public void ReportProgress(int percent)
        {
            Progress = percent;
            OnPropertyChanged("Progress");
        }

        /// <summary>
        /// Matches the galteNix rooms (with the configuration's attributes, which the sync reads and
        /// writes) with the model elements of the selected filter.
        /// </summary>
        public SyncMatchResultBase<RevitSpatialElement, SpatialDbItem> Match()
        {
            var manager = new RevitSpatialElementSyncManager<SpatialDbItem>(Config.AttributeConfiguration);
            var rooms = CSProject.CurrentInstance.RoomBuilder.GetItems(Config.AttributeConfiguration.AllGaltenixAttributes);
            var elements = SelectedSyncType.GetElements(SelectedRevitObjectFilter.Index, data, selection);
            return manager.SyncMatch(rooms, elements, data);
        }

        /// <summary>Runs the synchronization; its message goes to <see cref="ResultMessage"/>.</summary>
        public bool Synchronize()
        {
            IsCanceled = false;
            string message;
            var ok = SpatialElementSyncronizer.SyncGaltenixAndRevit(Config, SelectedSyncType, data, Match(), out message);
            ResultMessage = message;
            Close();
            return ok;
        }
    }
}
