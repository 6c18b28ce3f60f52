/*
 * Restricts a dynamic field's value to a list of options that the constructor builds once, then
 * checks each assignment against that list after the base type check passes. The options come from
 * dataEnum, either as a flat string array or as the second column of a two-dimensional string
 * array. Each option is trimmed, and an empty string is appended. When guiNum is outside 1..5 the
 * list stays null, and any value that passes the base check is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Classes
{
    public class DbDynOptionsValueAttributeDefinition : DbDynValueAttributeDefinition
    {
        /// <summary>
        /// Null disables the option check; otherwise holds the trimmed options plus a trailing
        /// empty string.
        /// </summary>
        private readonly List<string> validOptions;

        public DbDynOptionsValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, AttributeType attributeType, object dataEnum, object guiNum)
            : base(label, databaseAttributeName, isReadOnly, attributeType)
        {
            // check for options, dataEnum is all possible options/enums for dynamic field
            validOptions = null;

            // A null guiNum converts to 0, which leaves the option list null.
            int gno = Convert.ToInt32(guiNum);
            if (gno <= 5 && gno > 0)
            {
                validOptions = new List<string>();

                // When from jira
                if (dataEnum != DBNull.Value)
                {
                    if (dataEnum is string[] options)
                    {
                        validOptions.AddRange(options);
                    }
                    else if (dataEnum is string[,] jiraOptions)
                    {
                        // Second dimension is index 1
                        var count = jiraOptions.GetLength(0);
                        for (int i = 0; i < count; i++)
                        {
                            // Example: {{"1","Red"},{"2","Blue"}} adds Red and Blue; column 0 is
                            // ignored.
                            validOptions.Add(jiraOptions[i, 1]);
                        }
                    }
                    else
                    {
                        // Any other dataEnum shape stops construction instead of silently allowing
                        // every value.
                        throw new ApplicationException(string.Format("Unable to extract options value for dynamic field: {0}, data enum {1}", label, dataEnum));
                    }
                }

                // Only the stored options are trimmed; assigned values are compared untrimmed, so
                // " Red" does not match "Red".
                validOptions = validOptions.Select(s => s.Trim()).ToList();
                validOptions.Add(string.Empty); //empty value is always an option ("not in list")
            }
        }

        public override bool CanAssignData(object valueToAssign, out string errorMessage)
        {
            if (!base.CanAssignData(valueToAssign, out errorMessage))
            {
                return false;
            }

            if (validOptions != null)
            {
                var valueStr = Convert.ToString(valueToAssign);

                // Exact, case-sensitive match on the Convert.ToString form; a null value converts
                // to an empty string and therefore always passes.
                if (!validOptions.Contains(valueStr))
                {
                    errorMessage = string.Format("'{0}' is not an valid option. Choose one of: '{1}'",
                                                 valueStr, string.Join("', '", validOptions.ToArray()));
                    return false;
                }
            }

            errorMessage = string.Empty;
            return true;

        }
        
    }
}
