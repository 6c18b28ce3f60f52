/*
 * Holds one attribute value in a typed slot chosen by the definition's storage type, and tracks
 * whether an assignment changed it. The Value setter first checks read-only and CanAssignData,
 * then converts the input into the matching slot. It then compares the old and new values to set
 * HasChanged. While InLoad is true, the read-only and validity checks are skipped, nulls are
 * accepted and HasChanged is left alone. IsEmpty, StrValue and FormattedValue read the slots back.
 */
using System;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Base Attribute class
    /// </summary>
    /// <typeparam name="TAttributeDefinition">Type of the AttributeDefinition is BACKED by</typeparam>
    public abstract class Attribute<TAttributeDefinition> where TAttributeDefinition : AttributeDefinition
    {
        /// <summary>
        /// Only the slot matching StorageType is read; the others keep whatever they last held.
        /// Array and other storage types go to objectVal.
        /// </summary>
        private string stringVal;
        private decimal? decimalVal;
        private int? intVal;
        private bool? boolVal;
        private object objectVal;

        protected Attribute(TAttributeDefinition definition)
        {
            Definition = definition;
        }

        public TAttributeDefinition Definition { get; protected set; }

        /// <summary>
        /// Only ever set to true in this class; clearing it is left to subclasses.
        /// </summary>
        public virtual bool HasChanged { get; protected set; }
        public virtual object Value
        {
            get
            {
                switch (Definition.AttributeType.StorageType)
                {
                    case AttributeStorageType.Text:
                        return stringVal;
                    case AttributeStorageType.Int:
                        return intVal;
                    case AttributeStorageType.Decimal:
                        return decimalVal;
                    case AttributeStorageType.Boolean:
                        return boolVal;
                    default:
                        return objectVal;
                }
            }
            set
            {
                // Loading bypasses the read-only rule so that stored values can be filled in.
                if (Definition.IsReadOnly && !InLoad)
                {
                    throw new ApplicationException("Unable to assign value to attribute. Attribute is read only.");
                }

                string error;
                // During load, invalid values are not rejected here, but the conversions below can
                // still throw.
                if (!Definition.CanAssignData(value, out error) && !InLoad)
                {
                    throw new GaltenixException(string.Format("Can not update attribute '{0}'. Details: {1}", Definition.Label, error));
                }

                //strings
                object thisValue = Value;

                switch (Definition.AttributeType.StorageType)
                {
                    case AttributeStorageType.Text:
                        // Null is kept only if AcceptsNullValues; otherwise Convert.ToString turns
                        // it into an empty string.
                        if (value == null && AcceptsNullValues)
                        {
                            stringVal = null;
                        }
                        else if (value is DateTime && Definition.AttributeType.UnitType == AttributeUnitType.Date)
                        {
                            // Date units store a DateTime as the current culture's short date
                            // text, which FormattedValue later parses back.
                            stringVal = ((DateTime)value).ToShortDateString();
                        }
                        else
                        {
                            stringVal = Convert.ToString(value);
                        }
                        break;
                    case AttributeStorageType.Int:
                        if (value == null && AcceptsNullValues)
                        {
                            intVal = null;
                        }
                        else
                        {
                            // When null is not accepted, Convert.ToInt32(null) stores 0.
                            intVal = Convert.ToInt32(value);
                        }
                        break;
                    case AttributeStorageType.Decimal:

                        if (value == null && AcceptsNullValues)
                        {
                            decimalVal = null;
                        }
                        else if (value is double doubleVal && double.IsNaN(doubleVal))
                        {
                            // NaN becomes null even when nulls are not otherwise accepted.
                            decimalVal = null;
                        }
                        else
                        {
                            // Rounds half to even: 2.345 at precision 2 becomes 2.34, and a null
                            // value that is not accepted becomes 0.
                            decimalVal = Decimal.Round(Convert.ToDecimal(value), Definition.AttributeType.DecimalPrecision);
                        }
                        break;
                    case AttributeStorageType.Boolean:
                        if (value == null && AcceptsNullValues)
                        {
                            boolVal = null;
                        }
                        else
                        {
                            // When null is not accepted, Convert.ToBoolean(null) stores false.
                            boolVal = Convert.ToBoolean(value);
                        }
                        break;
                    default:
                        if (value == null && AcceptsNullValues)
                        {
                            objectVal = null;
                        }
                        else
                        {
                            // Stored as given, with no conversion.
                            objectVal = value;
                        }
                        break;
                }

                //strings
                object otherValue = Value;
                //the real has changed-comparison is done here based on the change
                if (!InLoad)
                {
                    // Two nulls mean no change; boxed values compare by value, so 5 then 5 is no
                    // change, while null then 0 is a change. Setting a value back to its original
                    // still leaves HasChanged true.
                    if (thisValue != null || otherValue != null)
                    {
                        if (thisValue != null && otherValue != null && thisValue.Equals(otherValue))
                        {
                            //values are equal, no change
                        }
                        else
                        {
                            //mark the attribute as changed
                            HasChanged = true;
                        }
                    }
                }
            }
        }

        public virtual bool IsEmpty
        {
            get
            {
                switch (Definition.AttributeType.StorageType)
                {
                    case AttributeStorageType.Text:
                        return string.IsNullOrEmpty(stringVal);
                    case AttributeStorageType.Int:
                        // Zero and false count as empty just like null; other storage types are
                        // always reported empty, even if objectVal holds something.
                        return intVal == 0 || intVal == null;
                    case AttributeStorageType.Decimal:
                        return decimalVal == 0m || decimalVal == null;
                    case AttributeStorageType.Boolean:
                        return boolVal == false || boolVal == null;
                    default:
                        return true;
                }
            }
        }

        public virtual string StrValue
        {
            get
            {
                if (Value != null)
                {
                    // Null gives an empty string rather than null.
                    return Convert.ToString(Value);
                }
                return string.Empty;
            }
        }

        public virtual bool? BooleanValue
        {
            get { return boolVal; }
        }

        public virtual string FormattedValue
        {
            get
            {
                // Chosen by unit type rather than storage type, so a Date unit goes through
                // stringVal parsing.
                switch (Definition.AttributeType.UnitType)
                {
                    case AttributeUnitType.Date:
                        // Throws if stringVal is not a parseable date; an unset date formats as empty.
                        return string.IsNullOrEmpty(stringVal) ? string.Empty : string.Format("{0:d}", DateTime.Parse(stringVal));
                    case AttributeUnitType.Text:
                    case AttributeUnitType.DateTime:
                        return stringVal ?? string.Empty;
                    case AttributeUnitType.ID:
                        // Example: an ID of 42 formats as "ID: 42".
                        return string.Format("ID: {0}", Value);
                    case AttributeUnitType.ForeignKeyID:
                        return string.Format("FKID: {0}", Value);
                    case AttributeUnitType.Integer:
                        return string.Format("{0}", intVal);
                    case AttributeUnitType.Numeric:
                        return string.Format("{0}", decimalVal);
                    case AttributeUnitType.Logic:
                        return string.Format("{0}", boolVal);
                    case AttributeUnitType.Area:
                    case AttributeUnitType.Length:
                        return string.Format("{0}", decimalVal);
                    case AttributeUnitType.Hidden:
                        return StrValue;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Set by subclasses around loading; it relaxes the checks in the Value setter and makes
        /// AcceptsNullValues return true.
        /// </summary>
        protected bool InLoad { get; set; }

        private bool AcceptsNullValues
        {
            get
            {
                //if the definition is a DbValueAttributeDefinition and it does not replace empty values with null then we don't accept it
                //when this attribute is not loading
                DbValueAttributeDefinition dbValueAttributeDef = Definition as DbValueAttributeDefinition;
                // Definitions that are not DbValueAttributeDefinition always accept null.
                if (dbValueAttributeDef != null && dbValueAttributeDef.ReplaceEmptyWithNull == false && !InLoad)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Runs the same read-only and CanAssignData checks as the setter, but returns false
        /// instead of throwing and assigns nothing.
        /// </summary>
        public bool CanAssignValue(object value)
        {
            if (Definition.IsReadOnly && !InLoad)
            {
                return false;
            }
            string EmptyInfo;
            return Definition.CanAssignData(value, out EmptyInfo);
        }
    }

    /// <summary>
    /// Non-generic form over DbAttributeDefinition.
    /// </summary>
    public class Attribute : Attribute<DbAttributeDefinition>
    {
        public Attribute(DbAttributeDefinition definition)
            : base(definition)
        {
        }
    }
}
