namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    using System.Text;

    /// <summary>
    /// The discrepant values note.
    /// </summary>
    public class DiscrepantValuesNote
    {
        #region Constants

        /// <summary>
        /// The header.
        /// </summary>
        private const string Header = "Several parameters were not exported from the model, because they had different values. The occurrence has to be split in order to store the values in galteNix";

        #endregion

        /// <summary>
        /// The relevant attributes.
        /// </summary>
        private readonly IList<IExternalAttributeDefinition> relevantAttributes;

        /// <summary>
        /// The relevant external items.
        /// </summary>
        private readonly IList<IReadOnlyExternalItem> relevantExternalItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscrepantValuesNote"/> class.
        /// </summary>
        /// <param name="relevantAttributes">
        /// The relevant attributes.
        /// </param>
        /// <param name="relevantExternalItems">
        /// The relevant external items.
        /// </param>
        public DiscrepantValuesNote(IEnumerable<IExternalAttributeDefinition> relevantAttributes, IEnumerable<IReadOnlyExternalItem> relevantExternalItems)
        {
            // When an IList is passed in, it is kept as it is, not copied. AddDiscrepantAttribute
            // then changes the caller's list.
            this.relevantAttributes = relevantAttributes as IList<IExternalAttributeDefinition> ?? relevantAttributes.ToList();
            this.relevantExternalItems = relevantExternalItems as IList<IReadOnlyExternalItem> ?? relevantExternalItems.ToList();
        }

        /// <summary>
        /// Gets or sets a value indicating whether disable padding.
        /// </summary>
        public bool DisablePadding { get; set; }

        /// <summary>
        /// Gets the attribute columns.
        /// </summary>
        private IEnumerable<AttributeColumnDefinition> AttributeColumns => this.relevantAttributes.Select(
            a => new AttributeColumnDefinition
            {
                Attribute = a,
                ColumnWidth = this.InvolvedGroupsOfInstances.Select(g => new ExternalItemParameterWrapper(g, a)).Max(cell => cell.FullLength)
            });

        /// <summary>
        /// Gets the column width label.
        /// </summary>
        private int ColumnWidthLabel => this.InvolvedGroupsOfInstances.Max(g => g.Label.Length);

        /// <summary>
        /// Gets the column width quantity.
        /// </summary>
        private int ColumnWidthQuantity => this.InvolvedGroupsOfInstances.Max(g => g.Quantity.ToString(CultureInfo.InvariantCulture).Length);

        /// <summary>
        /// Gets the involved groups of instances.
        /// </summary>
        private IEnumerable<IGroupOfInstancesByParameters> InvolvedGroupsOfInstances => GroupOfItemsByParameters<IReadOnlyExternalItem>.ExtractGroups(this.relevantExternalItems, this.relevantAttributes, null, false);

        /// <summary>
        /// Adds discrepant attribute.
        /// </summary>
        /// <param name="attribute">
        /// The attribute.
        /// </param>
        /// <returns>Returns this instance for easy member function chaining.
        /// The <see cref="DiscrepantValuesNote"/>.</returns>
        public DiscrepantValuesNote AddDiscrepantAttribute(IExternalAttributeDefinition attribute)
        {
            this.relevantAttributes.Add(attribute);
            return this;
        }

        /// <summary>
        /// The as string.
        /// </summary>
        /// <param name="indentLevel">
        /// The indent level.
        /// </param>
        /// <param name="indentStep">
        /// The indent step.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string AsString(byte indentLevel, byte indentStep)
        {
            var result = new StringBuilder();

            // With no groups, the note is empty and no header is written.
            if (!this.InvolvedGroupsOfInstances.Any())
            {
                return string.Empty;
            }

            result.Append(new string(' ', indentLevel * indentStep)).Append(Header).AppendLine(":");
            result.AppendLine(
                this.InvolvedGroupsOfInstances.Select(this.GetSingleRow).Select(row => new string(' ', (indentLevel + 1) * indentStep) + row)
                    .Aggregate((accumulator, iterator) => accumulator + "\n" + iterator)).ToString();

            return result.ToString();
        }

        /// <summary>
        /// The get single row.
        /// </summary>
        /// <param name="groupOfInstancesRow">
        /// The group of instances row.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetSingleRow(IGroupOfInstancesByParameters groupOfInstancesRow)
        {
            // Rows with a zero quantity or no attributes give an empty string. They still appear
            // as indented empty lines in the note.
            if (groupOfInstancesRow.Quantity > 0 && this.AttributeColumns.Any())
            {
                var row = new StringBuilder();
                var pad = 0;
                var padding = string.Empty;
                foreach (AttributeColumnDefinition pair in this.AttributeColumns)
                {
                    IExternalAttributeDefinition attribute = pair.Attribute;
                    int columnWidth = pair.ColumnWidth;

                    string value = new ExternalItemParameterWrapper(groupOfInstancesRow, attribute).ToString();

                    // The padding for a column is added before the next value, so the last column
                    // is never padded on the right.
                    row.Append(padding).Append(new string(' ', pad)).Append(value);
                    // For example, a column width of 12 and a value of length 9 put 3 spaces
                    // before the next value.
                    pad = (!this.DisablePadding && columnWidth > value.Length) ? (columnWidth - value.Length) : 0;
                }

                // The quantity is right-aligned and the label left-aligned to the widest entry
                // over all groups, unless padding is disabled.
                return string.Format(
                    "{0} {1}: {2}",
                    groupOfInstancesRow.Quantity.ToString(CultureInfo.InvariantCulture).PadLeft(!this.DisablePadding ? this.ColumnWidthQuantity : 0),
                    groupOfInstancesRow.Label.PadRight(!this.DisablePadding ? this.ColumnWidthLabel : 0),
                    row);
            }

            return string.Empty;
        }

        /// <summary>
        /// The attribute column definition.
        /// </summary>
        private class AttributeColumnDefinition
        {
            /// <summary>
            /// Gets or sets the attribute.
            /// </summary>
            public IExternalAttributeDefinition Attribute { get; set; }

            /// <summary>
            /// Gets or sets the column width.
            /// </summary>
            public int ColumnWidth { get; set; }
        }

        /// <summary>
        /// The external item parameter wrapper.
        /// </summary>
        private class ExternalItemParameterWrapper : IEquatable<ExternalItemParameterWrapper>
        {
            /// <summary>
            /// The value.
            /// </summary>
            private readonly object value;

            /// <summary>
            /// The attribute definition.
            /// </summary>
            private readonly IExternalAttributeDefinition attributeDefinition;

            /// <summary>
            /// Initializes a new instance of the <see cref="ExternalItemParameterWrapper"/> class.
            /// </summary>
            /// <param name="externalItem">
            /// The external item.
            /// </param>
            /// <param name="attribute">
            /// The attribute.
            /// </param>
            public ExternalItemParameterWrapper(IGroupOfInstancesByParameters externalItem, IExternalAttributeDefinition attribute)
            {
                this.value = externalItem.GetElementValue(attribute);
                this.attributeDefinition = attribute;
            }

            /// <summary>
            /// Gets the full length.
            /// </summary>
            public int FullLength => this.ToString().Length;

            /// <summary>
            /// The as padded string.
            /// </summary>
            /// <param name="templateSize">
            /// The template size.
            /// </param>
            /// <param name="toRight">
            /// The to right.
            /// </param>
            /// <returns>
            /// The <see cref="string"/>.
            /// </returns>
            public string AsPaddedString(int templateSize, bool toRight = false)
            {
                string str = this.ToString();
                return toRight ? str.PadRight(templateSize) : str.PadLeft(templateSize);
            }

            /// <summary>
            /// The equals.
            /// </summary>
            /// <param name="other">
            /// The other.
            /// </param>
            /// <returns>
            /// The <see cref="bool"/>.
            /// </returns>
            public bool Equals(ExternalItemParameterWrapper other)
            {
                // Two wrappers are equal when both the attribute and the value match. The value is
                // compared with its own Equals.
                return this.attributeDefinition.Equals(other.attributeDefinition) && this.value.Equals(other.value);
            }

            /// <summary>
            /// The to string.
            /// </summary>
            /// <returns>
            /// The <see cref="string"/>.
            /// </returns>
            public override string ToString()
            {
                // This text also sets the column width through FullLength, so any change in format
                // changes the alignment.
                return string.Format("{0} = \"{1}\"", this.attributeDefinition.Label, this.value);
            }
        }
    }
}
