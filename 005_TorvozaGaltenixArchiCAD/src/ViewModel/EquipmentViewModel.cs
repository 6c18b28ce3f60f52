/*
 * Extends the shared equipment view model with a model zone and the element instances found in it.
 * The code here keeps ModelCountTotal and ModelCountCurrentModel equal to the number of instances
 * held. Instances arrive through the instance constructor or AddAcInfo. PumpInstancesOfType
 * removes them and hands them out to callers. The context-menu entries and the create rule are
 * derived from these counts and from base-class flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    public class EquipmentViewModel : Galtenix.ViewModel.EquipmentViewModel
    {
        /// <summary>
        /// Starts with an empty instance list and no key value, and copies the zone's name and
        /// number into the base model fields.
        /// </summary>
        public EquipmentViewModel(Galtenix.ViewModel.EquipmentListViewModel vm, AbstractRoom room, AcZoneItem acRoom)
            : base (vm, room)
        {
            ZoneItem = acRoom;
            base.ModelRoomName = acRoom.Name;
            base.ModelRoomNumber = acRoom.Number;
            Instances = new List<ACObjectItem>();
        }

        private object keyValue;

        /// <summary>
        /// Fails with ApplicationException on null or empty instances, so a view model built this
        /// way always holds at least one instance. Its key value is taken from
        /// objectInfo.KeyParamValue.
        /// </summary>
        public EquipmentViewModel(Galtenix.ViewModel.EquipmentListViewModel vm, AbstractRoom room, AcZoneItem acRoom, IEnumerable<ACObjectItem> instances, AcElementInfo objectInfo)
            : this(vm, room, acRoom)
        {
            if (instances == null)
                throw new ApplicationException("Can not create new equipment view model for symbol when instances == null!");

            // An array is reused as it is. Any other sequence is materialised once, so a lazy
            // source is not enumerated twice by the checks and counts below.
            var instanceArr = instances as ACObjectItem[] ?? instances.ToArray();
            if (!instanceArr.Any())
                throw new ApplicationException("instances is empty");
            keyValue = objectInfo.KeyParamValue;

            base.HasModelObject = true;
            Instances.AddRange(instanceArr);
            base.ModelCountCurrentModel = base.ModelCountTotal = instanceArr.Count();
        }

        /// <summary>
        /// Joins the distinct instance labels in sorted order. For example, labels B, A, B give "A,
        /// B".
        /// </summary>
        public string ObjectName => Instances.Any() ? string.Join(", ", Instances.Select(i => i.Label).Distinct().OrderBy(name => name)) : string.Empty;

        public override bool CanCreateNewInGaltenix
        {
            get
            {
                // Creating a new database entry is offered only when there is at least one model
                // instance and Occurrences is null.
                return IsAddableToGaltenix && HasModelObject && ModelCountTotal > 0 && Occurrences == null;
            }
        }

        public override IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (HasModelObject)
                    yield return new ContextMenuItemViewModel("Show in Model", EquipmentListVM.SelectEquipmentCommand, this);

                if (CanAddToGaltenix)
                    yield return new ContextMenuItemViewModel("Add to galteNix", EquipmentListVM.AddToGaltenixCommand, this);

                // Create and Add use the same AddToGaltenixCommand. Create is listed only when Add
                // is not, so at most one of the two appears.
                if (!CanAddToGaltenix && CanCreateNewInGaltenix)
                    yield return new ContextMenuItemViewModel("Create in galteNix", EquipmentListVM.AddToGaltenixCommand, this);

                if (CanUpdateGaltenix)
                    yield return new ContextMenuItemViewModel("Update galteNix", EquipmentListVM.UpdateGaltenixCommand, this);

                if (CanDeleteFromGaltenix)
                    yield return new ContextMenuItemViewModel("Delete from galteNix", EquipmentListVM.DeleteFromGaltenixCommand, this);
            }
        }

        public List<ACObjectItem> Instances { get; private set; }
        public AcZoneItem ZoneItem { get; set; }
        public object KeyValue => keyValue;

        public new EquipmentViewModel Clone()
        {
            // The object initializer can set the private keyValue because it is in the same class.
            // The clone goes through the basic constructor, so it gets an empty instance list, and
            // only the key value is carried over.
            return new EquipmentViewModel(EquipmentListVM, GaltenixRoom,ZoneItem){keyValue = keyValue};
        }

        public void AddAcInfo(IEnumerable<ACObjectItem> instances)
        {
            Instances = Instances ?? new List<ACObjectItem>();
            Instances.AddRange(instances);
            // After appending, both counts are reset from the whole list rather than incremented,
            // so they stay equal to Instances.Count.
            ModelCountCurrentModel = ModelCountTotal = Instances.Count();
            HasModelObject = true;
        }

        /// <summary>
        /// Removes and returns up to requiredQuantity instances in three passes. The first takes
        /// instances whose key equals requiredKeyValue. The second takes instances whose key
        /// differs from this view model's own key. The third takes any instance left. Each pass
        /// scans from the end, so RemoveAt does not shift indexes that are still to be visited.
        /// DiffGrossModeledCount is re-read on every iteration after the counts drop. For example,
        /// with keys [X, Y, X], required key X, quantity 2 and this view model's key Y, the first
        /// pass takes indexes 2 and 0, and [Y] remains.
        /// </summary>
        public IEnumerable<ACObjectItem> PumpInstancesOfType(IExternalAttributeDefinition keyAttribute, object requiredKeyValue, int requiredQuantity, bool takeReserved = false)
        {
            var retVals = new List<ACObjectItem>();

            //Search for the required key param in the zone. This will include instances already linked to this viewmodel with the same key attrib value.
            for (int i = Instances.Count - 1; i >= 0 && (takeReserved || DiffGrossModeledCount > 0) && retVals.Count < requiredQuantity; i--)
            {
                // The static Equals accepts nulls and compares boxed values by value, so two boxed
                // ints of 5 match.
                if (Equals(Instances[i].GetElementValue(keyAttribute), requiredKeyValue))
                {
                    var instance = Instances[i];
                    retVals.Add(instance);
                    Instances.RemoveAt(i);
                    ModelCountTotal--;
                    ModelCountCurrentModel--;
                }
            }

            //Search for instances leftover from another EquipmentVM. We do this by searching for instances whose key attrib value differs from the key value of this viewmodel.
            for (int i = Instances.Count - 1; i >= 0 && DiffGrossModeledCount > 0 && retVals.Count < requiredQuantity; i--)
            {
                if (!Equals(Instances[i].GetElementValue(keyAttribute), keyValue))
                {
                    var instance = Instances[i];
                    retVals.Add(instance);
                    Instances.RemoveAt(i);
                    ModelCountTotal--;
                    ModelCountCurrentModel--;
                }
            }

            //Take any remaining instances.
            for (int i = Instances.Count - 1; i >= 0 && DiffGrossModeledCount > 0 && retVals.Count < requiredQuantity; i--)
            {
                var instance = Instances[i];
                retVals.Add(instance);
                Instances.RemoveAt(i);
                ModelCountTotal--;
                ModelCountCurrentModel--;
            }

            return retVals;
        }
    }
}
