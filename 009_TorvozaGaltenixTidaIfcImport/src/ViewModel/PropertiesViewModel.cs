/*
 * Abstract base for property panels. Subclasses build the list of property rows, and this class
 * rebuilds the list whenever the configuration or the instance-properties switch changes. It then
 * groups and sorts the list's default collection view for the bound UI.
 */
using Torvoza.Galtenix.Tida.IfcImport.Model;
using Torvoza.MVVM;
using System.Collections.Generic;
using System.Windows.Data;

namespace Torvoza.Galtenix.Tida.IfcImport.ViewModel
{
    public abstract class PropertiesViewModel : ViewModelBase
    {
        #region Member Properties

        private List<PropertyViewModel> properties;
        private TdbImportConfiguration importConfiguration;
        private string propertiesInfo;
        private bool showInstanceProperties;

        #endregion

        #region Methods

        protected abstract List<PropertyViewModel> BuildProperties();

        #endregion

        #region Properties

        public string PropertiesInfo
        {
            get { return this.propertiesInfo; }
            protected set 
            {
                this.propertiesInfo = value;
                OnPropertyChanged("PropertiesInfo");
            }
        }

        public List<PropertyViewModel> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Every set rebuilds the list, even when the value is unchanged, so a subclass's
        /// BuildProperties sees the new value.
        /// </summary>
        public bool GetInstanceProperties
        {
            get
            {
                return showInstanceProperties;
            }

            set
            {
                showInstanceProperties = value;
                UpdateProperties();
            }
        }

        protected TdbImportConfiguration ImportConfiguration
        {
            get
            {
                return importConfiguration;
            }
        }

        #endregion

        #region Public Methods

        public void SetCurrentConfiguration(TdbImportConfiguration configuration)
        {
            this.importConfiguration = configuration;
            // The list is rebuilt, grouped and sorted for the new configuration before Properties
            // is raised.
            this.UpdateProperties();
            this.OnPropertyChanged("Properties");
        }

        /// <summary>
        /// Drops the list entirely rather than emptying it, so bound views show no rows until the
        /// next rebuild.
        /// </summary>
        public void ClearProperties()
        {
            this.PropertiesInfo = string.Empty;
            this.properties = null;
            this.OnPropertyChanged("Properties");
        }

        #endregion

        #region Protected Methods

        protected void UpdateProperties()
        {

            this.properties = BuildProperties();

            // Grouping and sorting go on the default view shared by everything bound to this list.
            // DeferRefresh makes the view re-sort once, when the using block ends, not after each
            // change.
            System.ComponentModel.ICollectionView cvs = CollectionViewSource.GetDefaultView(this.properties);
            using (cvs.DeferRefresh())
            {
                // Clearing first keeps descriptions from piling up if BuildProperties returns the
                // same list again.
                cvs.GroupDescriptions.Clear();
                cvs.GroupDescriptions.Add(new PropertyGroupDescription("GroupLabel"));
                cvs.SortDescriptions.Clear();
                // Example: rows in group A with GroupOrder 2 and group B with GroupOrder 1 show
                // B's rows first, and each group is ordered by Label.
                cvs.SortDescriptions.Add(new System.ComponentModel.SortDescription("GroupOrder", System.ComponentModel.ListSortDirection.Ascending));
                cvs.SortDescriptions.Add(new System.ComponentModel.SortDescription("Label", System.ComponentModel.ListSortDirection.Ascending));
            }

            this.OnPropertyChanged("Properties");
        }

        #endregion

    }
}
