/*
 * Row view model for a single Revit external instance that has no Galtenix link, wrapping a
 * RevitExternalInstanceWrapper. Its context menu is rebuilt on every read from the two enable
 * flags and the callbacks the owner has set. Each flag setter raises a change for ContextMenuItems
 * so a bound menu refreshes. Delete passes the wrapped instance to the base DeleteExternalItem.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class OccurrenceRowModelInstanceViewModel : OccurrenceRowViewModel
    {

        #region Variables

        private bool isLinkEnabled;
        private bool isAddToGaltenixEnabled;

        #endregion

        #region Init

        public OccurrenceRowModelInstanceViewModel(RevitExternalInstanceWrapper dataModel)
        {
            DataModel = dataModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The three callbacks can only be set from outside, and the row invokes them with itself
        /// so the owner knows which row was acted on.
        /// </summary>
        public Action<OccurrenceRowModelInstanceViewModel> OnLinkButtonPressed { private get; set; }

        public Action<OccurrenceRowModelInstanceViewModel> OnDeleteButtonPressed { private get; set; }

        public Action<OccurrenceRowModelInstanceViewModel> OnAddToGaltenixButtonPressed { private get; set; }

        public bool IsLinkEnabled
        {
            get { return isLinkEnabled; }
            set
            {
                isLinkEnabled = value;
                // Notifies ContextMenuItems rather than IsLinkEnabled, since the menu content
                // depends on this flag.
                OnPropertyChanged(nameof(ContextMenuItems));
            }
        }

        public bool IsAddToGaltenixEnabled
        {
            get { return isAddToGaltenixEnabled; }
            set
            {
                isAddToGaltenixEnabled = value;
                OnPropertyChanged(nameof(ContextMenuItems));
            }
        }

        /// <summary>
        /// Lazy iterator that yields items in the fixed order Link, Show in Model, Delete from
        /// Model, Add to galteNix. For example, with both flags false and only the delete callback
        /// set, it yields just Delete from Model.
        /// </summary>
        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (IsLinkEnabled && OnLinkButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel("Link", new DelegateCommand(o => OnLinkButtonPressed(this)));
                }
                if (OnInstancesToBeSelected != null && !ShowInstancesInModelOnSelection)
                {
                    // Passes a one-element array holding this instance's UniqueId.
                    yield return new ContextMenuItemViewModel("Show in Model", new RevitDelegateCommand(o => OnInstancesToBeSelected(new []{DataModel.UniqueId})));
                }
                if (OnDeleteButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel("Delete from Model", new RevitDelegateCommand(o => OnDeleteButtonPressed(this)));
                }
                if (IsAddToGaltenixEnabled && OnAddToGaltenixButtonPressed != null)
                {
                    yield return new ContextMenuItemViewModel("Add to galteNix", new RevitDelegateCommand(o => OnAddToGaltenixButtonPressed(this)));
                }
            }
        }

        public override string GaltenixLabel => "Not linked";

        public override string ModelLabel => DataModel.Label;

        public string ExternalInstanceId => DataModel.UniqueId;

        protected RevitExternalInstanceWrapper DataModel { get; set; }

        /// <summary>
        /// The row stands for exactly this one instance.
        /// </summary>
        protected override IEnumerable<RevitExternalInstanceWrapper> InstancesInRow
        {
            get { yield return DataModel; }
        }

        #endregion
        
        #region Instance Methods

        public bool Delete(IRevitCommandData data)
        {
            return DeleteExternalItem(data, DataModel);
        }

        #endregion
    }
}
