/*
 * Value definition that accepts only values from a fixed option list, after the base conversion
 * check. Unlike the dynamic options definition, it keeps the list as given, with no trimming and
 * no empty entry added. A missing or empty list rejects every value. Null is accepted only when
 * the list itself contains null.
 */
using System.Linq;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes.Item
{
    public class DbOptionsValueAttributeDefinition : DbValueAttributeDefinition
    {
        /// <summary>
        /// Enumerated again on every check, so a deferred query passed in would be re-run each
        /// time.
        /// </summary>
        private readonly IEnumerable<string> validOptions;

        public DbOptionsValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType, IEnumerable<string> validOptions)
            : base(label, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType)
        {
            this.validOptions = validOptions;
        }

        public DbOptionsValueAttributeDefinition(string label, string relationAlias, string databaseAttributeName, bool isReadOnly, bool replaceEmptyWithNull, AttributeType attributeType, AttributeDefinitionGroup group, IEnumerable<string> validOptions)
            : base(label, relationAlias, databaseAttributeName, isReadOnly, replaceEmptyWithNull, attributeType, group)
        {
            this.validOptions = validOptions;
        }

        public override bool CanAssignData(object valueToAssign, out string errorMessage)
        {
            if (!base.CanAssignData(valueToAssign, out errorMessage))
            {
                return false;
            }

            // Checked before null, so with no options even null fails.
            if (validOptions == null || !validOptions.Any())
            {
                errorMessage = string.Format("No valid options are defined for attribute '{0}'", Label);
                return false;
            }

            if (valueToAssign == null)
            {
                if (!validOptions.Contains(null))
                {
                    errorMessage = string.Format("null is not a valid option. Choose one of: '{0}'",
                                                 string.Join("', '", validOptions.ToArray()));
                    return false;
                }

                errorMessage = string.Empty;
                return true;
            }
            // Non-string values compare by their Convert.ToString form; for example, integer 3
            // matches option "3".
            string valueStr = System.Convert.ToString(valueToAssign);

            // Exact, case-sensitive comparison.
            if (!validOptions.Contains(valueStr))
            {
                errorMessage = string.Format("'{0}' is not a valid option. Choose one of: '{1}'",
                                            valueStr, string.Join("', '", validOptions.ToArray()));
                return false;
            }

            errorMessage = string.Empty;
            return true;

        }
    }
}
