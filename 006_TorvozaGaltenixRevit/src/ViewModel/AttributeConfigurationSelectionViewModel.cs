using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Lets the user pick the attribute configurations the plug-in works with, one list per kind
    /// the caller asks for (rooms, templates, spaces, space templates, areas, items, occurrences).
    /// Each list holds the valid configurations of its kind and starts on the plug-in's current one.
    /// OK keeps the choice; with <see cref="CanSaveSettings"/> it also becomes the plug-in's current
    /// and last used configuration.
    /// </summary>
    public class AttributeConfigurationSelectionViewModel : ViewModelBase
    {
        /// <summary>Which kinds of configurations are offered.</summary>
        public class Options
        {
            public bool ShowAllAvailableConfigs { get; set; }
            public bool ShowRoomAttributeConfigs { get; set; }
            public bool ShowStandardRoomAttributeConfigs { get; set; }
            public bool ShowSpaceAttributeConfigs { get; set; }
            public bool ShowStandardSpaceAttributeConfigs { get; set; }
            public bool ShowAreaAttributeConfigs { get; set; }
            public bool ShowArticleAttributeConfigs { get; set; }
            public bool ShowOccurrenceAttributeConfigs { get; set; }
        }

        /// <summary>One configuration in a list.</summary>
        public class AttributeConfigurationSelectionOption
        {
            public AttributeConfigurationSelectionOption(AttributeConfiguration configuration)
            {
                Configuration = configuration;
            }

            public AttributeConfiguration Configuration { get; private set; }
            public string Name { get { return Configuration.Name; } }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>The configurations of one kind and the one selected.</summary>
        public class AttributeConfigurationSelectionGroup : ViewModelBase
        {
            private readonly AttributeConfigurationBuilder builder;
            private readonly Action<AttributeConfiguration> setCurrent;
            private AttributeConfigurationSelectionOption selectedConfiguration;

            internal AttributeConfigurationSelectionGroup(string title, bool isVisible, AttributeConfigurationBuilder builder,
                Func<IExternalAttributeManager> manager, Func<AttributeConfiguration> current, Action<AttributeConfiguration> setCurrent)
            {
                Title = title;
                IsVisible = isVisible;
                this.builder = builder;
                this.setCurrent = setCurrent;
                Configurations = new ObservableCollection<AttributeConfigurationSelectionOption>();
                if (!isVisible)
                    return;
                List<AttributeConfiguration> valid;
                if (builder.TryGetAllValidConfigurations(manager(), out valid))
                    valid.ForEach(c => Configurations.Add(new AttributeConfigurationSelectionOption(c)));
                var currentConfiguration = current();
                SelectedConfiguration = Configurations.FirstOrDefault(o => currentConfiguration != null && o.Configuration.Name == currentConfiguration.Name)
                    ?? Configurations.FirstOrDefault();
            }

            public string Title { get; private set; }
            public bool IsVisible { get; private set; }
            public ObservableCollection<AttributeConfigurationSelectionOption> Configurations { get; private set; }

            /// <summary>Null when no valid configuration of this kind exists.</summary>
            public AttributeConfigurationSelectionOption SelectedConfiguration
            {
                get { return selectedConfiguration; }
                set
                {
                    selectedConfiguration = value;
                    OnPropertyChanged("SelectedConfiguration");
                }
            }

            internal void Save()
            {
                if (!IsVisible || SelectedConfiguration == null)
                    return;
                setCurrent(SelectedConfiguration.Configuration);
                builder.SetLasedUsedConfiguration(SelectedConfiguration.Configuration);
            }
        }

        public AttributeConfigurationSelectionViewModel(IRevitCommandData data, Options options)
        {
            var plugin = GaltenixRevitPlugin.Plugin;
            bool all = options.ShowAllAvailableConfigs;
            RoomAttributeConfigs = new AttributeConfigurationSelectionGroup("Rooms", all || options.ShowRoomAttributeConfigs,
                new RoomAttributeConfigurationBuilder(), () => RevitExternalRoomAttributeManager.Create(data),
                () => plugin.GetCurrentRoomAttributeConfiguration(data), plugin.SetCurrentRoomAttributeConfiguration);
            StandardRoomAttributeConfigs = new AttributeConfigurationSelectionGroup("Room templates", all || options.ShowStandardRoomAttributeConfigs,
                new StandardRoomAttributeConfigurationBuilder(), () => RevitExternalRoomAttributeManager.Create(data),
                () => plugin.GetCurrentStandardRoomAttributeConfiguration(data), plugin.SetCurrentStandardRoomAttributeConfiguration);
            SpaceAttributeConfigs = new AttributeConfigurationSelectionGroup("Spaces", all || options.ShowSpaceAttributeConfigs,
                new SpaceAttributeConfigurationBuilder(), () => RevitExternalSpaceAttributeManager.Create(data),
                () => plugin.GetCurrentSpaceAttributeConfiguration(data), plugin.SetCurrentSpaceAttributeConfiguration);
            StandardSpaceAttributeConfigs = new AttributeConfigurationSelectionGroup("Space templates", all || options.ShowStandardSpaceAttributeConfigs,
                new SpaceStandardRoomAttributeConfigurationBuilder(), () => RevitExternalSpaceAttributeManager.Create(data),
                () => plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data), plugin.SetCurrentSpaceStandardRoomAttributeConfiguration);
            AreaAttributeConfigs = new AttributeConfigurationSelectionGroup("Areas", all || options.ShowAreaAttributeConfigs,
                new AreaRoomLevelAttributeConfigurationBuilder(), () => RevitExternalAreaAttributeManager.Create(data),
                () => plugin.GetCurrentAreaAttributeConfiguration(data), plugin.SetCurrentAreaAttributeConfiguration);
            ArticleAttributeConfigs = new AttributeConfigurationSelectionGroup("Items", all || options.ShowArticleAttributeConfigs,
                new ArticleAttributeConfigurationBuilder(), () => new RevitExternalArticleAttributeManager(data),
                () => plugin.GetCurrentArticleAttributeConfiguration(data), plugin.SetCurrentArticleAttributeConfiguration);
            OccurrenceAttributeConfigs = new AttributeConfigurationSelectionGroup("Occurrences", all || options.ShowOccurrenceAttributeConfigs,
                new OccurrenceConfigurationBuilder(CSProject.CurrentInstance), () => new RevitExternalInstanceAttributeManager(data),
                () => plugin.GetCurrentOccurrenceAttributeConfiguration(data), plugin.SetCurrentOccurrenceAttributeConfiguration);
            OKCommand = new DelegateCommand(o => Ok());
            CancelCommand = new DelegateCommand(o => { DialogResult = false; Close(); });
        }

        /// <summary>OK makes the choice the plug-in's current and last used configurations.</summary>
        public bool CanSaveSettings { get; set; }

        public AttributeConfigurationSelectionGroup RoomAttributeConfigs { get; private set; }
        public AttributeConfigurationSelectionGroup StandardRoomAttributeConfigs { get; private set; }
        public AttributeConfigurationSelectionGroup SpaceAttributeConfigs { get; private set; }
        public AttributeConfigurationSelectionGroup StandardSpaceAttributeConfigs { get; private set; }
        public AttributeConfigurationSelectionGroup AreaAttributeConfigs { get; private set; }
        public AttributeConfigurationSelectionGroup ArticleAttributeConfigs { get; private set; }
        public AttributeConfigurationSelectionGroup OccurrenceAttributeConfigs { get; private set; }

        public IEnumerable<AttributeConfigurationSelectionGroup> Groups
        {
            get { return new[] { RoomAttributeConfigs, StandardRoomAttributeConfigs, SpaceAttributeConfigs, StandardSpaceAttributeConfigs, AreaAttributeConfigs, ArticleAttributeConfigs, OccurrenceAttributeConfigs }.Where(g => g.IsVisible); }
        }

        public DelegateCommand OKCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        private void Ok()
        {
            if (CanSaveSettings)
            {
                foreach (var group in Groups)
                    group.Save();
            }
            DialogResult = true;
            Close();
        }
    }
}
