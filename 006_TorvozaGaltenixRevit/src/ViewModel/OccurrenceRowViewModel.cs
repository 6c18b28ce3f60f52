/*
 * Base view model for an equipment-list row that tracks whether it is enabled and, when its
 * selection command runs, passes the unique ids of its Revit instances to a host-supplied
 * callback. The command is built lazily and first calls the overridable OnItemSelected hook. It
 * forwards ids only when a callback is set, the row is enabled and has instances, and the registry
 * setting allows showing them in the model. Subclasses supply labels, menu items and instances,
 * and can call DeleteExternalItem to remove an instance's element from the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Base for items in the equipment list
    /// </summary>
    public abstract class OccurrenceRowViewModel : ViewModelBase, IEquipmentListItem
    {
        bool isEnabled = true;
        RevitDelegateCommand onItemSelectedCommand;

        /// <summary>
        /// Receives the unique ids of InstancesInRow on selection; when null, selecting a row does
        /// not reach the model.
        /// </summary>
        public Action<IEnumerable<string>> OnInstancesToBeSelected
        {
            protected get; set;
        }

        /// <summary>
        /// If the item is not enabled it cannot be selected
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Context menu
        /// </summary>
        public abstract IEnumerable<ContextMenuItemViewModel> ContextMenuItems { get; }

        /// <summary>
        /// Galtenix Label
        /// </summary>
        public abstract string GaltenixLabel { get; }
        
        /// <summary>
        /// Model label
        /// </summary>
        public abstract string ModelLabel { get; }
        
        /// <summary>
        /// Item selected
        /// </summary>
        public DelegateCommand OnItemSelectedCommand
        {
            get
            {
                // Built on first access and reused afterwards, so every binding shares one command
                // instance.
                return this.onItemSelectedCommand ??
                    (this.onItemSelectedCommand = new RevitDelegateCommand(o =>
                    {
                        // The hook runs before any of the checks below, so it fires even for
                        // disabled rows.
                        OnItemSelected();

                        if (OnInstancesToBeSelected != null && IsEnabled
                            && InstancesInRow.Any()
                            && ShowInstancesInModelOnSelection)
                        {
                            OnInstancesToBeSelected
                                .Invoke(InstancesInRow
                                .Select(x => x.UniqueId));
                        }
                    }));
            }
        }

        protected bool ShowInstancesInModelOnSelection
        {
            get
            {
                // Read on every access, so a changed setting applies at the next selection.
                return Registry.ReadBooleanDefaultTrue(Registry.Key.ShowInModelOnSelection);
            }
        }

        protected abstract IEnumerable<RevitExternalInstanceWrapper> InstancesInRow { get; }

        protected bool DeleteExternalItem(IRevitCommandData data, RevitExternalInstanceWrapper externalItem)
        {
            // If GetElement finds nothing, the cast yields null; an element of another type makes
            // the cast throw.
            var eitem = (FamilyInstance)data.Document.GetElement(externalItem.UniqueId);

            if (eitem != null)
            {
                var deleteId = eitem.Id;
                ICollection<ElementId> Deleted;
                try
                {
                    // Any exception from Delete is caught and reported as false.
                    Deleted = data.Document.Delete(deleteId);
                }
                catch (Exception)
                {
                    return false;
                }
                // Delete returns the ids of every removed element, which can include dependents,
                // so success means the requested id is among them.
                if (Deleted != null && Deleted.Contains(deleteId))
                {
                    return true;
                }
            }
            else
            {
                // A missing element counts as already deleted.
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Occurs when the item is selected
        /// </summary>
        protected virtual void OnItemSelected()
        { }
    }
}
