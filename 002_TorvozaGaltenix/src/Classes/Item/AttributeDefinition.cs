/*
 * Base for attribute metadata: label, identifier, read-only flag, value type and an optional
 * group. CanAssignData tests a candidate value by attempting the conversion its storage type
 * needs, and turns any exception into a message instead of throwing. Equality and hashing go by
 * StringId only, so definitions with the same id count as equal in lists and sets even if other
 * properties differ.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item
{
    public abstract class AttributeDefinition : IEquatable<AttributeDefinition>
    {
        public string Label { get; set; }
        public string StringId { get; protected set; }
        public bool IsReadOnly { get; protected set; }
        public AttributeType AttributeType { get; protected set; }

        public string LabelDescription { get; set; }
        /// <summary>
        /// Example: Label "Area" with a non-empty description gives "Area (?)"; without a
        /// description it gives "Area".
        /// </summary>
        public string LabelToolTipHint
        {
            get
            {
                string toolTip = string.Empty;
                if (!string.IsNullOrEmpty(LabelDescription))
                {
                    toolTip = " (?)";
                }

                return Label + toolTip;
            }
        }
        public string GroupLabel
        {
            get
            {
                // An empty string, not null, when no group is set.
                if (AttributeGroup != null)
                {
                    return AttributeGroup.Label;
                }
                return string.Empty;
            }
        }

        public AttributeDefinitionGroup AttributeGroup { get; set; }

        /// <summary>
        /// defines if data can be assigned to this attribute definition and adds an explanation if not why not
        /// </summary>
        public virtual bool CanAssignData(object valueToAssign, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Null passes here for every storage type; null handling is left to subclasses and to
            // the attribute setter.
            if (valueToAssign != null)
            {
                try
                {
                    switch (AttributeType.StorageType)
                    {
                        case AttributeStorageType.Boolean:
                            //skip the return value, just want it to not throw exception
                            System.Convert.ToBoolean(valueToAssign);
                            break;
                        case AttributeStorageType.Decimal:
                            //allow nan values from Oracle
                            if (!(valueToAssign is double && double.IsNaN((double) valueToAssign)))
                            {
                                System.Convert.ToDecimal(valueToAssign);
                            }
                            break;
                        case AttributeStorageType.Int:
                            //skip the return value, just want it to not throw exception
                            System.Convert.ToInt32(valueToAssign);
                            break;
                        case AttributeStorageType.Text:
                            //skip the return value, just want it to not throw exception
                            System.Convert.ToString(valueToAssign);
                            break;
                        case AttributeStorageType.Array:
                            // Arrays are checked by runtime type only; elements are not inspected.
                            if (!(valueToAssign is Array))
                            {
                                errorMessage = "Suppose to get an array but did get {0}!".FormatWith(valueToAssign);
                                return false;
                            }
                            break;
                        default:
                            //should never happen
                            errorMessage = string.Format("Unknown Storagetype {0}", AttributeType.StorageType);
                            return false;
                    }
                }
                catch (Exception e)
                {
                    // Example: "abc" against Int gives "Value 'abc' (String) can not be assigned
                    // to Int. Message: ..." with the conversion exception's text.
                    errorMessage = string.Format("Value '{0}' ({1}) can not be assigned to {2}. Message: {3}",
                                                 valueToAssign, valueToAssign.GetType().Name, AttributeType.StorageType,
                                                 e.Message);
                    return false;
                }
            }
            return true;
        }

        public bool Equals(AttributeDefinition other)
        {
            // Two definitions whose StringId is null also count as equal.
            return ReferenceEquals(this, other) || (other != null && string.Equals(StringId, other.StringId));
        }

        public override bool Equals(object obj)
        {
            return obj is AttributeDefinition && Equals((AttributeDefinition) obj);
        }

        public override int GetHashCode()
        {
            if (StringId == null)
            {
                // A null id hashes to -1, consistent with Equals treating null ids as equal.
                return -1;
            }
            return StringId.GetHashCode();
        }

    }
}
