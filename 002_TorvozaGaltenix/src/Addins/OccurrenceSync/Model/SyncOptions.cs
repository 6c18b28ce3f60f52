using System.Linq;

using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// The sync options.
    /// </summary>
    public class SyncOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncOptions"/> class.
        /// </summary>
        public SyncOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncOptions"/> class.
        /// </summary>
        /// <param name="syncMode">
        /// The synchronization mode.
        /// </param>
        public SyncOptions(SyncOccurrencesModes syncMode)
        {
            // Each flag of the combined mode sets one option. The parameterless constructor leaves
            // every option false.
            this.UpdateGaltenix = syncMode.HasFlag(SyncOccurrencesModes.UpdateGaltenix);
            this.UpdateQuantityGaltenix = syncMode.HasFlag(SyncOccurrencesModes.UpdateQuantityGaltenix);
            this.UpdateQuantityModel = syncMode.HasFlag(SyncOccurrencesModes.UpdateQuantityModel);
            this.SplitOccurrences = syncMode.HasFlag(SyncOccurrencesModes.SplitOccurrences);
            this.SplitOccurrencesCompletely = syncMode.HasFlag(SyncOccurrencesModes.SplitOccurrencesCompletely);
            this.SynchronizeNotLinked = syncMode.HasFlag(SyncOccurrencesModes.SynchronizeNotLinked);
            this.LinkMatchedInstances = syncMode.HasFlag(SyncOccurrencesModes.LinkMatchedInstances);
            // The SynchronizeAmbiguous mode flag sets ResolveConflictsRandomly, so the property
            // name and the flag name differ.
            this.ResolveConflictsRandomly = syncMode.HasFlag(SyncOccurrencesModes.SynchronizeAmbiguous);
        }

        /// <summary>
        /// Gets or sets the selected instance config.
        /// </summary>
        public AttributeConfiguration SelectedInstanceConfig { get; set; }

        /// <summary>
        /// Gets or sets the selected article config.
        /// </summary>
        public AttributeConfiguration SelectedArticleConfig { get; set; }

        /// <summary>
        /// Gets or sets the selected room config.
        /// </summary>
        public AttributeConfiguration SelectedRoomConfig { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether whether to show only for FFE relevant articles.
        /// </summary>
        public bool HideSubFFE { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether whether to show only relevant equipment.
        /// </summary>
        public bool HideNotToBeModeled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether update galtenix.
        /// </summary>
        public bool UpdateGaltenix { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether update quantity galtenix.
        /// </summary>
        public bool UpdateQuantityGaltenix { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether update quantity model.
        /// </summary>
        public bool UpdateQuantityModel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether split and create.
        /// </summary>
        public bool SplitOccurrences { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether split and create completely.
        /// </summary>
        public bool SplitOccurrencesCompletely { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether sync not linked elements, i.e. find corresponding articles in galtenix and create them if needed.
        /// </summary>
        public bool SynchronizeNotLinked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether link single matched elements.
        /// </summary>
        public bool LinkMatchedInstances { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether resolve conflicts randomly.
        /// </summary>
        public bool ResolveConflictsRandomly { get; set; }

        /// <summary>
        /// Gets a value indicating whether direction to galteNix.
        /// </summary>
        public bool DirectionToGaltenix => this.UpdateGaltenix
                                         && this.SelectedInstanceConfig.Elements.Any(
                                                configElement =>
                                                configElement.Direction == AttributeConfigurationElementDirection.ToGaltenix);
    }
}
