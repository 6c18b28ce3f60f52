using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Attribute = Torvoza.Galtenix.Classes.Item.Attribute<Torvoza.Galtenix.Classes.Item.DbAttributeDefinition>;


namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    /// <summary>
    /// AttributeManager for AcExternalObject
    /// </summary>
    public abstract class AcExternalObjectAttributeManager : IExternalAttributeManager
    {
        private readonly IList<IExternalAttributeDefinition> objectAttributes;

        protected AcExternalObjectAttributeManager(IEnumerable<IExternalAttributeDefinition> parameters)
        {
            // The given list is reused without copying when it already is one; otherwise the
            // sequence is enumerated once here.
            objectAttributes = parameters as IList<IExternalAttributeDefinition> ?? parameters.ToList();
        }

        public bool SupportsAttributeCreation
        {
            get { return false; }
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Union drops duplicates by StringId equality, so a model parameter with the same ID
            // as a built-in extra definition appears only once.
            return objectAttributes.Union(AdditionalAttributes);
        }

        protected abstract IEnumerable<IExternalAttributeDefinition> AdditionalAttributes { get; }

        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
            // The stored element is cast to DbItem to read the saved ID and label; this throws if
            // the element is some other type.
            var keyStr = ((Attribute)((DbItem)element).GetAttribute("external_attribute_id")).StrValue;
            var label = ((Attribute)((DbItem)element).GetAttribute("external_attribute_label")).StrValue;

            // Missing attributes are replaced by writable placeholders so the saved configuration
            // keeps loading and stays visible to the user.
            element.ExternalAttributeDefinition = new ACExternalAttributeDefinition(keyStr, label, false);
        }
    }

    /// <summary>
    /// ACExternalAttributeDefintion for Articles. Also includes LibraryPartName/ObjectInfo fields
    /// </summary>
    public class AcExternalArticleAttributeManager : AcExternalObjectAttributeManager
    {
        private IList<IExternalAttributeDefinition> additionalAttributes;

        public AcExternalArticleAttributeManager(IEnumerable<IExternalAttributeDefinition> parameters) : base(parameters)
        {
        }

        protected override IEnumerable<IExternalAttributeDefinition> AdditionalAttributes
        {
            // The extra definitions are created once per manager and then reused.
            get { return additionalAttributes ?? (additionalAttributes = new IExternalAttributeDefinition[] { new AcExternalLibraryPartNameAttributeDefinition(), new AcExternalObjectInfoAttributeDefinition() }); }
        }
    }

    /// <summary>
    /// ACExternalAttributeDefintion for Instances. Also includes ObjectInfo/InternalData fields
    /// </summary>
    public class AcExternalInstanceAttributeManager : AcExternalObjectAttributeManager
    {
        private IList<IExternalAttributeDefinition> additionalAttributes;

        public AcExternalInstanceAttributeManager(IEnumerable<IExternalAttributeDefinition> parameters) : base(parameters)
        {
        }

        protected override IEnumerable<IExternalAttributeDefinition> AdditionalAttributes
        {
            // Instances get ObjectInfo and UserData, while articles get LibraryPartName and
            // ObjectInfo.
            get { return additionalAttributes ?? (additionalAttributes = new IExternalAttributeDefinition[] { new AcExternalObjectInfoAttributeDefinition(), new AcExternalUserDataAttributeDefinition() }); }
        }
    }

    /// <summary>
    /// Since we don't know the type of an object we add all possible attributes
    /// </summary>
    public class AcExternalObjectInfoAttributeDefinition : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        /// <summary>
        /// Returns the group this Attribute is in
        /// </summary>
        public string GroupLabel { get { return "Object"; } }

        /// <summary>
        /// Returns if this parameter is readonly
        /// </summary>
        public bool IsReadOnly { get { return false; } }

        public bool IsDefined { get { return true; } }

        /// <summary>
        /// Returns the label of this parameter
        /// </summary>
        public string Label { get { return "Object ID"; } }

        /// <summary>
        /// Additionial information
        /// </summary>
        public string LabelDescription { get { return string.Empty; } }

        /// <summary>
        /// A Label to be displayed as a tooltip
        /// </summary>
        public string LabelToolTipHint { get { return Label; } }

        /// <summary>
        /// Returns the internal unique parameter id
        /// </summary>
        public string StringId { get { return "__OBJECT_INFO__"; } }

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

    /// <summary>
    /// Since we don't know the type of an object we add all possible attributes
    /// </summary>
    public class AcExternalUserDataAttributeDefinition : IExternalAttributeDefinition, IEquatable<IExternalAttributeDefinition>
    {
        /// <summary>
        /// Returns the group this Attribute is in
        /// </summary>
        public string GroupLabel { get { return "InternalData"; } }

        /// <summary>
        /// Defines whether the parameter is read only
        /// </summary>
        public bool IsReadOnly { get { return false; } }

        public bool IsDefined { get { return true; } }

        /// <summary>
        /// The parameter label
        /// </summary>
        public string Label { get { return "UserData"; } }

        /// <summary>
        /// Additional description
        /// </summary>
        public string LabelDescription { get { return string.Empty; } }

        /// <summary>
        /// A Label to be displayed as a tooltip
        /// </summary>
        public string LabelToolTipHint { get { return Label; } }

        /// <summary>
        /// Internal parameter id
        /// </summary>
        public string StringId { get { return "__ZONE_USERDATA__"; } }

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
