using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// A room mapping and the space mapping of the same database attribute; the value goes from the
    /// source (room) parameter to the target (space) parameter.
    /// </summary>
    public class AttributeConfigurationElementMatch
    {
        public AttributeConfigurationElementMatch(AttributeConfigurationElement sourceElement, AttributeConfigurationElement targetElement)
        {
            SourceElement = sourceElement;
            TargetElement = targetElement;
        }

        public AttributeConfigurationElement SourceElement { get; private set; }
        public AttributeConfigurationElement TargetElement { get; private set; }

        /// <summary>The label of the source's model parameter (its id when the parameter is missing).</summary>
        public string SourceDefinitionLabel { get { return Label(SourceElement); } }
        public string TargetDefinitionLabel { get { return Label(TargetElement); } }

        private static string Label(AttributeConfigurationElement element)
        {
            return element.ExternalAttributeDefinition != null ? element.ExternalAttributeDefinition.Label : element.ExternalAttributeId;
        }
    }

    /// <summary>
    /// One line of the room-to-space list shown to the user: the room parameter and the space
    /// parameter it is copied to. Equal when both labels are equal.
    /// </summary>
    public class AttributeConfigurationMatchDescription
    {
        public AttributeConfigurationMatchDescription(string sourceLabel, string targetLabel)
        {
            SourceLabel = sourceLabel;
            TargetLabel = targetLabel;
        }

        public string SourceLabel { get; private set; }
        public string TargetLabel { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as AttributeConfigurationMatchDescription;
            return other != null && other.SourceLabel == SourceLabel && other.TargetLabel == TargetLabel;
        }

        public override int GetHashCode()
        {
            return ((SourceLabel ?? string.Empty) + "\n" + (TargetLabel ?? string.Empty)).GetHashCode();
        }
    }
}
