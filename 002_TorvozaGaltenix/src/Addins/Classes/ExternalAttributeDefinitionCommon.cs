/*
 * Holds the shared state of external attribute definitions and bases their identity on StringId
 * alone. Two definitions with the same StringId are equal and hash alike whatever their labels, so
 * they collapse into one entry in sets and dictionary keys. IsDefined always returns true. Derived
 * types fill the protected setters and supply LabelToolTipHint.
 */
using System;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class ExternalAttributeDefinitionCommon : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        public string StringId { get; protected set; }

        public bool IsDefined
        {
            get { return true; }
        }
        public string Label { get; protected set; }

        public abstract string LabelToolTipHint { get; }

        public string GroupLabel { get; protected set; }

        public string LabelDescription { get; protected set; }

        public bool IsReadOnly { get; set; }

        public override int GetHashCode()
        {
            return StringId.GetHashCode();
        }

        public bool Equals(IExternalAttributeDefinition other)
        {
            return StringId.Equals(other.StringId);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IExternalAttributeDefinition;
            return other != null && Equals(other);
        }

        public override string ToString()
        {
            return String.Format("{0}. StrId: '{1}', GroupLabel '{2}' Label: '{3}'",
                GetType().Name, StringId, GroupLabel, Label);
        }
    }
}
