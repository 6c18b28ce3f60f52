/*
 * Copies attribute values between a database item and one or many external application items as an
 * AttributeConfiguration directs: each element pairs a database attribute with an external one and
 * a direction, and one element is the key that ties the two items together. Link writes the key
 * through WriteKeyData. SyncItemData then walks the elements, hands each copy to SyncElementData,
 * commits the external items, and saves the database item only if a value flowed into it. Unlink
 * and the ClearValues overloads null out writable values. Key problems show a MessageBox: Cancel
 * throws a GaltenixException, and OK makes the call return false.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using System;
using System.Collections.Generic;
using System.Linq;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using System.Windows;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Subclasses have to supply only ExternalLinkedApplicationName, and ClearValues(IDbItem) is
    /// the one virtual member. ILinkManager is implemented through the two-argument WriteKeyData.
    /// </summary>
    public abstract class SyncDataManagerBase: ILinkManager
    {
        /// <summary>
        /// Set once in the constructor; operations read the key element and the element list from
        /// it.
        /// </summary>
        private readonly AttributeConfiguration config;
        /// <summary>
        /// Used only to name the external application in MessageBox texts and exception messages.
        /// </summary>
        public abstract string ExternalLinkedApplicationName {get;}

        protected SyncDataManagerBase(AttributeConfiguration config)
        {
            this.config = config;
        }
        public AttributeConfiguration Configuration { get { return config; } }

        /// <summary>
        /// One-to-one shortcut that passes no item list, no result collector and no element subset,
        /// so every configured element is synced.
        /// </summary>
        public void SyncItemData(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem)
        {
            SyncItemData(galtenixItem, externalItem, null, updateGaltenix, newGaltenixItem, newExternalItem);
        }
        /// <summary>
        /// Exactly one of externalItem (one-to-one) or externalItems (one-to-many) should be given,
        /// and newGaltenixItem and newExternalItem may not both be true. A new external item gets
        /// its key first, then every non-key element whose external attribute is writable is pushed
        /// to it. A new database item has every writable attribute pulled from the external side.
        /// Otherwise each element keeps its configured direction, and ToGaltenix elements are
        /// skipped unless updateGaltenix is true. SyncElementData's bool result is discarded here,
        /// so value conflicts reach the caller only through resultBuilder.
        /// </summary>
        public void SyncItemData(IDbItem galtenixItem, IExternalItem externalItem, IEnumerable<IExternalItem> externalItems, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem = false, ISyncDataResultCollector resultBuilder = null, IEnumerable<AttributeConfigurationElement> elementsToSync = null)
        {
            // A null elementsToSync means every configured element; passing a subset limits the
            // sync to those elements.
            IEnumerable<AttributeConfigurationElement> elements = elementsToSync ?? config.Elements;

            // Checked before anything is written, so a rejected call leaves both sides untouched.
            if (externalItem != null && externalItems != null)
                throw new InvalidOperationException("You can't synchronize both one to one and one to many. Use eiehter externalItems or externalItem parameter");

            //cannot have both values of GaltenixItem and ReferencedElemennt true at the same time. 
            //Either galtenixItem or referencedElement should be an existing item in the database
            if (newGaltenixItem & newExternalItem)
                throw new InvalidOperationException("Unable to sync item data with both " +
                    "newGaltenixItem and newExternalItem set true");

            // Becomes true only when some element flows into the database item, so the final Save
            // runs only then; a sync that only pushes values never saves the database item.
            bool doUpdateGaltenix = false;
            // Own list of the one-to-many items, used for key writing and committing; it is empty
            // in the one-to-one case.
            var modelItems = externalItems != null ? externalItems.ToList() : new List<IExternalItem>();

            if (newExternalItem)
            {
                if (externalItem != null)
                {
                    // A failed key write ends the sync before any other element is copied.
                    if (!WriteKeyData(galtenixItem, externalItem)) return;
                }
                else
                {
                    // Any stops at the first item whose key write fails; items keyed before it
                    // keep their committed keys, and later items are not keyed at all.
                    if (modelItems.Any(item => !WriteKeyData(galtenixItem, item))) return;
                };
            }

            foreach (AttributeConfigurationElement element in elements)
            {
                var direction = element.Direction;
                // Key elements are written only by WriteKeyData and never by this loop.
                if (direction == AttributeConfigurationElementDirection.Key) continue;

                // A new database item pulls every element from the external side whatever its
                // configured direction, except attributes the database marks read-only.
                if (newGaltenixItem)
                {
                    if (element.GaltenixAttributeDefinition.IsReadOnly) continue;
                    direction = AttributeConfigurationElementDirection.ToGaltenix;
                }

                // A new external item receives every non-key element whatever its configured
                // direction, except attributes the external side marks read-only; for example, an
                // element configured ToGaltenix is written into the external item instead.
                if (newExternalItem)
                {
                    if (element.ExternalAttributeDefinition!=null &&
                        element.ExternalAttributeDefinition.IsReadOnly) continue;
                    direction = AttributeConfigurationElementDirection.ToExternalApplication;
                }

                // Values flowing into an existing database item are skipped unless the caller
                // allows updating it.
                if (direction == AttributeConfigurationElementDirection.ToGaltenix && !updateGaltenix && !newGaltenixItem)
                    continue;

                // Reached only when updateGaltenix or newGaltenixItem allows it, so skipped
                // elements never trigger the final Save.
                if (direction == AttributeConfigurationElementDirection.ToGaltenix)
                    doUpdateGaltenix = true;

                // Both externalItem and externalItems are passed on; SyncElementData uses the list
                // whenever it is non-null.
                SyncElementData(galtenixItem, externalItem, externalItems, direction, element, resultBuilder);
            }

            // Commits happen once, after all elements have been copied, rather than once per
            // element.
            if (externalItem != null)
            {
                externalItem.CommitChanges();
            }
            else
            {
                modelItems.ForEach(i => i.CommitChanges());
            }
            
            // The save comes after the commits, so a failing database save does not undo values
            // already committed to the external items.
            if (doUpdateGaltenix)
            {
                galtenixItem.Save();
            }
        }

        /// <summary>
        /// ILinkManager entry point; without a match result, the duplicate-key checks below are
        /// skipped.
        /// </summary>
        public bool WriteKeyData(IDbItem galtenixItem, IExternalItem externalItem)
        {
            return WriteKeyData(galtenixItem, externalItem, null);
        }

        /// <summary>
        /// The database key wins. If the external key attribute is writable and the database key
        /// has a value, that value is copied to the external item. Otherwise, if the database key
        /// attribute is writable and the external key has a value, that value is copied into the
        /// database item. Example: a database key 'K1' and a writable external key 'K2' leave both
        /// at 'K1'; if the external key were read-only, 'K2' would overwrite 'K1' in the database.
        /// If neither case applies, the user is asked; Cancel throws and OK returns false.
        /// </summary>
        public bool WriteKeyData(IDbItem galtenixItem, IExternalItem externalItem, IDuplicateItemsContainer matchResult)
        {
            AttributeConfigurationElement keyAttributeElement = config.KeyAttributeDefinition;
            DbAttribute galtenixKeyAttribute = galtenixItem.GetAttribute(keyAttributeElement
                .GaltenixAttributeDefinition);
            object externalItemKeyValue =
                externalItem.GetElementValue(keyAttributeElement.ExternalAttributeDefinition);

            // A missing database key attribute is a configuration error and throws, unlike the
            // external-side checks below, which let the user continue.
            if (galtenixKeyAttribute == null)
            {
                throw new GaltenixException("An error occurred while writing key data. Unable to get the galtenix key attribute. Please adjust the configuration");
            }
            // OK returns false, so SyncItemData and Link skip this item; Cancel aborts with an
            // exception.
            if (!externalItem.ElementHasParam(keyAttributeElement.ExternalAttributeDefinition))
            {
                if (MessageBox.Show("The {0} item '{1}' did not have an attribute called '{2}'. Please use a configuration that uses a key that is valid for your category or adjust you configuration.".FormatWith(ExternalLinkedApplicationName,
                    externalItem.Label, keyAttributeElement.ExternalAttributeDefinition.Label), 
                    "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                {
                    throw new GaltenixException("An error occurred while writing key data. Unable to get the {0} key attribute. Please adjust the configuration and make sure the key attribute are present on the object you are linking".FormatWith(ExternalLinkedApplicationName));
                }
                return false;
            }
            string galtenixExternalKeyValue = galtenixKeyAttribute.StrValue;
            // A null external value becomes an empty string, so it counts as no key in the checks
            // below.
            string externalItemKeyString = externalItemKeyValue != null
                ? externalItemKeyValue.ToString()
                : string.Empty;

            // Database to external: runs only when the external key can be written and the
            // database has a key to give.
            if (!keyAttributeElement.ExternalAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(galtenixExternalKeyValue))
            {
                // Duplicate detection needs a match result; without one, a non-unique database key
                // is copied as well.
                if (matchResult != null && matchResult.DuplicateGaltenixItems.Contains(galtenixItem))
                {
                    if (MessageBox.Show("The galteNix item does not have a unique key value. Adjust the attribute configuration to use a key that is unique.",
                        "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                    {
                        throw new GaltenixException("An error occurred while writing key data. galteNix item has no unique key data");
                    }
                    return false;
                }
                // Writes only the key element, one-to-one, and commits just the external item,
                // because the database item is unchanged in this branch.
                if(!SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToExternalApplication,
                    config.KeyAttributeDefinition))
                    return false;

                return externalItem.CommitChanges();
            }
            // External to database: reached when the external key is read-only or the database key
            // is empty, and it also needs a writable database key attribute and an external value.
            if (!keyAttributeElement.GaltenixAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(externalItemKeyString))
            {
                // Storing the key requires write access to the database item, so this case throws
                // without asking the user.
                if (!galtenixItem.IsEditable)
                {
                    throw new GaltenixException("Unable to write key data to galteNix. The configuration you are using needs write access to galteNix to link {0} an galteNix elements. Please use a different configuration or change the user priviliges.".FormatWith(ExternalLinkedApplicationName));
                }

                if (matchResult != null && matchResult.DuplicateExternalApplicationItems.Contains(externalItem))
                {
                    if (MessageBox.Show("The {0} item '{1}' does not have a unique key value. Adjust the attribute configuration to use a key that is unique.".FormatWith(ExternalLinkedApplicationName, externalItem.Label),
                        "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                    {
                        throw new GaltenixException("An error occurred while writing key data. {0} item has no unique key data".FormatWith(ExternalLinkedApplicationName));
                    }
                    return false;
                }
                if (!SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToGaltenix,
                    config.KeyAttributeDefinition)) 
                    return false;

                // Both sides are committed because the key came from the external item; the &&
                // skips Save when CommitChanges returns false.
                return externalItem.CommitChanges() && galtenixItem.Save();

            }
            // Reached when neither side can supply a key to a writable attribute, for example when
            // both key attributes are read-only or both values are empty.
            if (MessageBox.Show("All attributes are either read-only or the value is empty. Please ensure that you are using an attribute that is non-empty or unique from galteNix or {0} as key".FormatWith(ExternalLinkedApplicationName),
                "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
            {
                throw new GaltenixException(
                        "Unable to write key attribute. All attributes are either read-only or does not contain a value.\n{0} Attribute ReadOnly? {1} Value: {2}\ngalteNix Attribute ReadOnly? {3} Value: {4}".
                            FormatWith(ExternalLinkedApplicationName,
                         keyAttributeElement.ExternalAttributeDefinition.IsReadOnly, externalItemKeyString,
                         keyAttributeElement.GaltenixAttributeDefinition.IsReadOnly, galtenixExternalKeyValue));
            }
            return false;
        }
        
        /// <summary>
        /// The direction is defined by newExternalItem and newGaltenixItem (either of the two must be true)
        /// updateGaltenix is only used if galtenix item is old and newExternalItem is false (to prevent unintentional changes in existing galteNix items.
        /// 
        /// The functions behaviour regarding key elmement writing depends on direction.
        /// If linking (externalItem -> galtenixItem): Writes configured value to the galtenix item (updateGaltenix==true) and external element (updateReferencedElement==true) if key element value is null or if the GaltenixItem may be changed. 
        /// If updating/syncing (GaltenixItem->ExternalItem) and and there is existing data in key for both: updates configured linked data
        /// If updating/syncing and key is empty for only one item: updates key from direction (keydata).
        /// </summary>
        /// <param name="galtenixItem"></param>
        /// <param name="externalItem"></param>
        /// <param name="updateGaltenix"></param>
        /// <param name="newExternalItem"></param>
        /// <param name="newGaltenixItem"></param>
        public void Link(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newExternalItem, bool newGaltenixItem)
        {
            // The first pass writes the key to the new external item and pushes values to it. The
            // second pass runs only with updateGaltenix and pulls ToGaltenix elements into the
            // database item; if newGaltenixItem is also true, it pulls every writable database
            // attribute.
            if (newExternalItem)
            {
                SyncItemData(galtenixItem, externalItem, false, false, true);
                if (updateGaltenix)
                    SyncItemData(galtenixItem, externalItem, true, newGaltenixItem, false);
            }
            else
            {
                // An existing external item is synced only after its key is written; no match
                // result is passed here, so duplicate keys are not checked.
                if (WriteKeyData(galtenixItem, externalItem))
                    SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, false);
            }
        }

        /// <summary>
        /// Unlik
        /// </summary>
        /// <param name="galtenixItem"></param>
        /// <param name="externalItem"></param>
        /// <param name="updateGaltenix"></param>
        public void Unlink(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix)
        {
            //Clear elements in external application
            ClearValues(externalItem);

            //Clear values in galteNix
            if (updateGaltenix)
            {
                // Nulls ToGaltenix values and, where the external side cannot hold the key, the
                // database key too, then saves; it throws without write access.
                ClearValues(galtenixItem);
            }
            else //Clear only the key
            {
                // ClearKeyValue leaves a read-only external key untouched, so in that case the
                // database copy of the key is cleared instead. With a writable external key, only
                // the external side is cleared and the database key stays.
                if (config.KeyAttributeDefinition!=null &&
                    config.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly)
                {
                    if (!galtenixItem.IsEditable)
                    {
                        throw new GaltenixException("You must have write access to galteNix to perform this operation");
                    }
                    else
                    {
                        // Setting the key to null and saving removes the database half of the
                        // link.
                        galtenixItem.GetAttribute(config.KeyAttributeDefinition.GaltenixAttributeDefinition).Value = null;  //clear key in galtenix
                        galtenixItem.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Requires write access even when no element would change, and saves once after the loop.
        /// ToExternalApplication elements are left alone because their value comes from the
        /// database. Example: a Key element with a writable external attribute keeps its database
        /// value, since ClearKeyValue clears the external copy; with a read-only or absent external
        /// attribute and a writable database attribute, it is nulled.
        /// </summary>
        public void ClearValues(IDbItem galtenixItem, IEnumerable<AttributeConfigurationElement> elements)
        {
            if (!galtenixItem.IsEditable)
            {
                throw new GaltenixException("You must have write access to galteNix to perform this operation");
            }
            else
            {
                foreach (AttributeConfigurationElement element in elements)
                {
                    var galtenixAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
                    //clear the key only when it cannot be kept in the external item, and only writable galteNix values
                    if ((element.Direction == AttributeConfigurationElementDirection.Key &&
                         (element.ExternalAttributeDefinition == null ||
                          element.ExternalAttributeDefinition.IsReadOnly) &&
                         !galtenixAttribute.Definition.IsReadOnly) ||
                        (element.Direction == AttributeConfigurationElementDirection.ToGaltenix &&
                         !galtenixAttribute.Definition.IsReadOnly))
                    {
                        galtenixAttribute.Value = null;
                    }
                }
                galtenixItem.Save();
            }
        }

        /// <summary>
        /// Clears the external key first, which commits on its own, then nulls every pushed value
        /// that the external side allows writing and commits again. ToGaltenix elements are kept
        /// because their value comes from the external item.
        /// </summary>
        public void ClearValues(IExternalItem externalElement)
        {
            ClearKeyValue(externalElement);
            foreach (AttributeConfigurationElement element in config.Elements)
            {
                //set value unless the model item is readonly (possibly that value is essential in in external application)
                if (element.Direction == AttributeConfigurationElementDirection.ToExternalApplication && element.ExternalAttributeDefinition!=null && !element.ExternalAttributeDefinition.IsReadOnly)
                {
                    externalElement.SetElementValue(null, element.ExternalAttributeDefinition);
                }
            }
            externalElement.CommitChanges();
        }

        /// <summary>
        /// Commits only when it changes something; a read-only or absent external key attribute
        /// leaves the item untouched.
        /// </summary>
        public void ClearKeyValue(IExternalItem externalElement)
        {
            AttributeConfigurationElement keyElement = config.KeyAttributeDefinition;
            //set value unless the model item is readonly (possibly that value is essential in in external application)
            if (keyElement.ExternalAttributeDefinition != null && !keyElement.ExternalAttributeDefinition.IsReadOnly)
            {
                externalElement.SetElementValue(null, keyElement.ExternalAttributeDefinition);
                externalElement.CommitChanges();
            }
        }

        /// <summary>
        /// A subclass may override this; the default passes every configured element to the
        /// overload above.
        /// </summary>
        public virtual void ClearValues(IDbItem galtenixItem)
        {
            ClearValues(galtenixItem, Configuration.Elements);
        }

        /// <summary>
        /// Copies one element's value in the given direction and returns false when nothing was
        /// assigned or a write reported failure. It never commits or saves; its callers do that. A
        /// Key direction matches neither branch and returns true without copying anything.
        /// </summary>
        private bool SyncElementData(IDbItem galtenixItem, IExternalItem externalItem, IEnumerable<IExternalItem> externalItems, AttributeConfigurationElementDirection direction, AttributeConfigurationElement element, ISyncDataResultCollector resultBuilder = null)
        {
            IExternalItem[] elements = null;
            string eksternLabel = string.Empty; //only used for error messages

            if (externalItem != null)
            {
                eksternLabel = externalItem.Label;
            }
            // When a list is given, its first item is used only for the label in messages, and the
            // list drives the copy, so the single-item argument is ignored.
            if (externalItems != null)
            {
                // Reuses the caller's array when it already is one, avoiding a second copy and
                // repeated enumeration.
                elements = externalItems as IExternalItem[] ?? externalItems.ToArray();
                externalItem = elements.FirstOrDefault();
                if (externalItem != null)
                    eksternLabel = externalItem.Label;
            }
            
            var galtenixAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
            // A missing database attribute is a configuration error and throws whatever the
            // direction.
            if (galtenixAttribute == null)
                throw new ApplicationException(
                    $"Could not find galteNix attribute: '{element.GaltenixAttributeLabel}' (id: '{element.GaltenixAttributeDefinition?.StringId ?? "null"}'). Please correct the errors in the attribute configuration or use another.");

            bool success = true;

            if (direction == AttributeConfigurationElementDirection.ToGaltenix)
            {
                //set galtenix attribute from external element or from groups of external elements (if galtenix attribute is of the same type as the external elements)
                try
                {
                    var modelAttributeDefinition = element.ExternalAttributeDefinition;

                    //if group of external items -> set galtenix value only if there is only one value among the group of external elements
                    object externalValue;
                    if (externalItems != null)
                    {
                        // Area values are summed instead of compared; for example, 12.5 and 7.5
                        // give 20.0. Each value must be a boxed decimal, otherwise the cast throws
                        // and the catch below rewraps the exception. An empty list sums to 0.
                        if (element.GaltenixAttributeDefinition.AttributeType.UnitType == AttributeUnitType.Area)
                        {
                            externalValue = elements.Sum(e => (decimal)e.GetElementValue(element.ExternalAttributeDefinition));
                        }
                        else
                        {
                            // Null is counted as an empty string, so absent values collapse into
                            // one distinct value.
                            var modelValue = elements.Select(e => e.GetElementValue(modelAttributeDefinition) ?? string.Empty)
                                                    .Distinct().ToList();
                            // Differing values, or no items at all, leave the database attribute
                            // unchanged: the discrepancy goes to resultBuilder and success becomes
                            // false. Example: values A, A and B give two distinct values, so
                            // nothing is assigned.
                            if (modelValue.Count != 1)
                            {
                                //join the values to a string
                                var separator = string.Empty;
                                externalValue = modelValue.Aggregate(string.Empty, (s, v) =>
                                {
                                    s.ConcatWith(separator, (v ?? string.Empty).ToString());
                                    separator = ", ";
                                    return s;
                                });
                                resultBuilder?.ReportElementaryResult(new DiscrepantValuesResult(
                                    element.GaltenixAttributeDefinition, element.ExternalAttributeDefinition));
                                success = false;
                            }
                            else
                            {
                                externalValue = modelValue.Single();
                            }
                        }
                    }
                    else
                    {//One 2 One
                        // The one-to-one case reads the single external value directly.
                        externalValue = externalItem.GetElementValue(element.ExternalAttributeDefinition);
                    }

                    //test if the external value can be assigned to the galtenix attribute
                    if (success && galtenixAttribute.CanAssignValue(externalValue))
                    {
                        galtenixAttribute.Value = externalValue;
                    }
                    else
                    {
                        success = false;
                    }
                }
                catch (Exception e)
                {
                    // Rewrapping keeps the exception type, so callers catching GaltenixException
                    // or ApplicationException still catch it, now with the item label and the
                    // original exception as the inner exception.
                    if (e is GaltenixException)
                        throw new GaltenixException($"Unable to sync item '{eksternLabel}' to galteNix. Detail: {e.Message}", e);
                    if (e is ApplicationException)
                        throw new ApplicationException($"Unable to sync item '{eksternLabel}' to galteNix. Detail: {e.Message}", e);
                    // Any other exception, such as a failed decimal cast, becomes an
                    // ApplicationException naming the attribute element.
                    throw new ApplicationException($"{e.Message}. Unable to set value to galteNix from {ExternalLinkedApplicationName} item {eksternLabel}. Attribute: {element}", e);
                }
            }
            else if (direction == AttributeConfigurationElementDirection.ToExternalApplication)
            {
                //set external attribute value from galtenix attribute
                try
                {
                    if (externalItems != null)
                    {
                        // All stops at the first item that rejects the value, so later items in
                        // the list are not written.
                        success = elements.All(item => item.SetElementValue(galtenixAttribute.Value, element.ExternalAttributeDefinition));
                    }else
                    { 
                        success = externalItem.SetElementValue(galtenixAttribute.Value, element.ExternalAttributeDefinition);
                    }
                }
                catch (FormatException exception)
                {
                    // Only FormatException is translated, into a GaltenixException that points at
                    // the configuration; other exceptions propagate unchanged.
                    throw new GaltenixException("Error during transfer of attribute: {0}\r\nThis occured while setting value to {2} item '{3}' from galteNix.\r\nMessage: '{1}'.\r\nThis is most likely due to an error in the configuration e.g. that you are trying to transfer a text from galtenix to an number parameter in galtenix. \r\nPlease correct the configuration and try again".FormatWith(element, exception.Message, ExternalLinkedApplicationName, eksternLabel), exception);
                }
            }

            return success;
        }
    }
}
