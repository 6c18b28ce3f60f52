/*
 * Describes a fixed attribute in the "Object" group labelled "Library part name". It is read-only,
 * always reports itself as defined, and is identified by the string id __LIBPART_NAME__. Hashing
 * and equality both rest on that id alone.
 */
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class AcExternalLibraryPartNameAttributeDefinition : IExternalAttributeDefinition
    {
        public string GroupLabel
        {
            get { return "Object"; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool IsDefined
        {
            get { return true; }
        }

        public string Label
        {
            get { return "Library part name"; }
        }

        public string LabelDescription
        {
            get { return string.Empty; }
        }

        public string LabelToolTipHint
        {
            get { return Label; }
        }

        public string StringId
        {
            get { return "__LIBPART_NAME__"; }
        }

        public override int GetHashCode()
        {
            return StringId.GetHashCode();
        }

        /// <summary>
        /// Equality compares only StringId, using ordinal string comparison. Any other definition
        /// type that reports the same id therefore counts as equal, which is consistent with
        /// GetHashCode above.
        /// </summary>
        public bool Equals(IExternalAttributeDefinition other)
        {
            return StringId.Equals(other.StringId);
        }

        public override bool Equals(object obj)
        {
            var other = obj as IExternalAttributeDefinition;
            return other != null && Equals(other);
        }
    }
}
