/*
 * Maps a dynamic field, identified by its flag, group, element and field numbers, onto a value
 * column of an aliased joined relation. The constructor picks the column and unit type from a
 * one-letter type code. It then builds an inner value definition, option-checked for code R, and
 * copies that definition's AttributeType back. It also records one join parameter per number,
 * keyed by the table alias. These attributes are left out of default loads, and their value items
 * are DynDataDbItem instances over the given data table.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public abstract class DbDynamicAttributeDefinition : DbExternalAttributeDefinition
    {
        public DbDynamicAttributeDefinition(string name, string fieldValueType, 
            string flagNo, string groupNo, string groupElementNo, string fieldNo,
            string tableAlias,
            object dataEnum, object guiNumber,
            string dynDataTable, bool isReadOnly
            )
        {
            // Keeps dynamic fields out of GetDefaultAttributeDefinitions, so they load only when
            // requested explicitly.
            IsDefaultIncludedInLoad = false;

            string fieldValueName;

            switch (fieldValueType)
            {
                case "l":
                    fieldValueName = "logical_data";
                    break;
                case "N":
                    fieldValueName = "numeric_data";
                    break;
                case "X": //multiline
                    fieldValueName = "text_data"; //"multi_data" is numeric as it referers to data.multi_text
                    // Multiline text is forced read-only whatever the caller passed; this flows
                    // into both IsReadOnly and the value definition below.
                    isReadOnly = true;
                    break;
                case "D": //date
                case "C": //text
                case "R": //options
                case "P": //password
                    fieldValueName = "text_data";
                    break;
                default:
                    // Codes are case-sensitive: "L" or "n" land here and throw.
                    throw new ApplicationException(string.Format("Not supported type for dynamic field: {0}", fieldValueType));
            }

            IsReadOnly = isReadOnly;

            // No default case is needed, because the first switch already threw on every other
            // code.
            switch (fieldValueType)
            {
                case "l":
                    AttributeType = new AttributeType(AttributeUnitType.Logic); break;
                case "N":
                    AttributeType = new AttributeType(AttributeUnitType.Numeric); break;
                case "D":
                case "C":
                case "R":
                case "P":
                case "X":
                    AttributeType = new AttributeType(AttributeUnitType.Text); break;
            }

            StringId = tableAlias;
            Label = name;

            // Example: alias dyn7 with code N selects dyn7.numeric_data as dyn7.
            SetSelectAttrib(string.Format("{0}.{1}", tableAlias, fieldValueName));
            SetSelectAs(tableAlias);

            DynDataTable = dynDataTable;

            if (fieldValueType == "R") // When from jira
                ValueAttributeDefinition = new DbDynOptionsValueAttributeDefinition(name, fieldValueName, isReadOnly, AttributeType, dataEnum, guiNumber);
            else
                ValueAttributeDefinition = new DbDynValueAttributeDefinition(name, fieldValueName, isReadOnly, AttributeType);

            //copy to dynamic field attrib
            AttributeType = ValueAttributeDefinition.AttributeType;


            // Example: alias dyn7 gives keys dyn7_flag_no, dyn7_group_no, dyn7_group_element_no
            // and dyn7_field_no, which a FromPart can bind as :dyn7_flag_no and so on.
            JoinParameters = new Dictionary<string, object>()
            {
                {string.Format("{0}_flag_no", tableAlias), flagNo},
                {string.Format("{0}_group_no", tableAlias), groupNo},
                {string.Format("{0}_group_element_no", tableAlias), groupElementNo},
                {string.Format("{0}_field_no", tableAlias), fieldNo}
            };

            FlagNo = flagNo;
            GroupNo = groupNo;
            GroupElementNo = groupElementNo;
            FieldNo = fieldNo;
        }

        public string FlagNo { get; private set; }
        public string GroupNo { get; private set; }
        public string GroupElementNo { get; private set; }
        public string FieldNo { get; private set; }

        // gui_fun_char has been defined to strings like "someting{0:20,2}" and we need to import some value from inside this string to be used later on in decimal formatting
        // we are looking for '2' in this case. This describes the dynamic field precision (2 decimals after comma) 
        public string GuiChar
        {
            set
            {
                // Only decimal-stored attributes react; for any other storage type the assigned
                // string is discarded.
                if (AttributeType.StorageType == AttributeStorageType.Decimal && !string.IsNullOrEmpty(value))
                {
                    value = value.Replace(" ", string.Empty);

                    // Example: "x{0:12, 4}" becomes "x{0:12,4}", the group captures 4 and the
                    // precision becomes 4; without a match the precision stays unchanged.
                    Match m = Regex.Match(value, ",(\\d+)}");
                    if (m.Success && !string.IsNullOrEmpty(m.Groups[1].Value))
                    {
                        // A very long digit run overflows Int32 here and throws.
                        AttributeType.DecimalPrecision = Convert.ToInt32(m.Groups[1].Value);
                    }
                }
            }
        }

        private string DynDataTable { get; set; }

        /// <summary>
        /// Values of a dynamic field are written through an item bound to the dynamic data table
        /// given at construction.
        /// </summary>
        protected override DbItem CreateValueItem()
        {
            return new DynDataDbItem(DynDataTable);
        }
    }
}
