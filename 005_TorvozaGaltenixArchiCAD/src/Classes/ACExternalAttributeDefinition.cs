using System;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// The ExternalAttributeDefinition represents a parameter in ArchiCAD
    /// </summary>
    public class ACExternalAttributeDefinition : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        /// <summary>
        /// Constructor which creates an ExternalAttributeDefinition out of an ExternalParameter
        /// </summary>
        /// <param name="param">ExternalParameter</param>
        public ACExternalAttributeDefinition(ExternalParameter param)
        {
            // A parameter with no group is shown under "Zone", and one with no description is
            // labelled by its ID.
            GroupLabel = string.IsNullOrEmpty(param.Group) ? "Zone" : param.Group;
            StringId = param.Id;
            Label = string.IsNullOrEmpty(param.Description) ? param.Id : param.Description;
            // Area, perimeter and height are always read-only, as are "A" and "B", even when
            // ArchiCAD reports them writable.
            IsReadOnly = param.ReadOnly ||  ReadOnlyAttribs.Contains(param.Id);
            IsDefined = true;
        }

        /// <summary>
        /// Constructor which creates a dummy ExternalAttributeDefinition
        /// </summary>
        /// <param name="keyStr"></param>
        /// <param name="label"></param>
        /// <param name="isReadOnly"></param>
        public ACExternalAttributeDefinition(string keyStr, string label, bool isReadOnly)
        {
            // Placeholder for a configured parameter that ArchiCAD did not report; it is grouped
            // apart and marked as not defined.
            GroupLabel = "Missing parameters";
            StringId = keyStr;
            Label = label;
            IsReadOnly = isReadOnly;
            IsDefined = false;
        }

        /// <summary>
        /// Group description of this parameter
        /// </summary>
        public string GroupLabel { get; private set; }

        /// <summary>
        /// True if this parameter is read only
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// True, if this parameter is defined.
        /// False if this is a "dummy" Parameter to be uses as a missing properly graceful
        /// </summary>
        public bool IsDefined { get; private set; }

        /// <summary>
        /// Label in ArchiCAD
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Additional description of this definition is none
        /// </summary>
        public string LabelDescription { get; private set; }

        /// <summary>
        /// A Label to be displayed as a tooltip
        /// </summary>
        public string LabelToolTipHint { get { return Label; } }

        /// <summary>
        /// Internal ID of the parameter
        /// </summary>
        public string StringId { get; private set; }

        /// <summary>
        /// IDs treated as read-only no matter what flag ArchiCAD gives them.
        /// </summary>
        private static readonly string[] ReadOnlyAttribs = new string[] { "ROOM_AREA", "ROOM_PERIM", "ROOM_HEIGHT", "A", "B" };

        /// <summary>
        /// Equality and hashing use StringId only, so a placeholder and a real definition with the
        /// same ID count as the same key in dictionaries and lists.
        /// </summary>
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
    }
}
