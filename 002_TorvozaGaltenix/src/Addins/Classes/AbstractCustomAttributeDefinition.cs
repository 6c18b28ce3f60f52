/*
 * Supplies the shared base for custom attribute definitions. The constructor fills in the
 * identifier, label, group label and read-only flag. Subclasses implement reading and writing
 * values on objects. The tooltip hint marks labels that carry a description.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.Classes
{
    /// <summary>
    /// Base class for custom attribute definitions
    /// </summary>
    public abstract class AbstractCustomAttributeDefinition : ExternalAttributeDefinitionCommon, IExternalCustomAttributeDefinition
    {
        public override string LabelToolTipHint
        {
            get 
            {
                var hint = string.Empty;

                // A non-empty LabelDescription appends " (?)" to the label, so the label "Width"
                // becomes "Width (?)". An empty or null description returns the label alone.
                if (!string.IsNullOrEmpty(LabelDescription))
                {
                    hint = " (?)";
                }

                return Label + hint;
            }
        }

        #region  IExternalAttributeDefinition members

        public abstract object GetValueFrom(object fromObject);

        public abstract bool SetValueTo(object toObject, object value);

        #endregion

        #region constructor

        protected AbstractCustomAttributeDefinition(
            string stringId, string label, string groupLabel, bool readOnly)
        {
            StringId = stringId;
            Label = label;
            GroupLabel = groupLabel;
            IsReadOnly = readOnly;
        }

        #endregion
    }
}
