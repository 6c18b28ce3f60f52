/*
 * Collects the Revit attributes that a family instance can sync through. The list starts with
 * comments, mark, global id and IFC GUID, then adds the instance parameters of the configured
 * categories. It then takes the article and room managers' attributes and wraps them so values are
 * read from the instance's type, its to-room or its from-room. The wrappers only read, following
 * the instance to the related element through RevitUtils.GetElementValue; writing throws.
 */
using System.Collections.Generic;

using static EnumerableExtensions;
using Torvoza.Galtenix.Addins.Classes;

using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalInstanceAttributeManager : IExternalAttributeManager
    {
        private readonly IRevitCommandData data;

        public bool SupportsAttributeCreation { get { return true; } }

        /// <summary>
        /// Categories is read on every GetDefinitions call, so a change affects later lookups
        /// without rebuilding the manager.
        /// </summary>
        public IList<Category> Categories { get; set; }

        /// <summary>
        /// Without explicit categories, the defaults come from the article manager, so instance and
        /// article attributes cover the same categories.
        /// </summary>
        public RevitExternalInstanceAttributeManager(IRevitCommandData data)
            : this(
                data,
                RevitExternalArticleAttributeManager.GetDefaultCategories(data))
        {
        }

        public RevitExternalInstanceAttributeManager(IRevitCommandData data, IList<Category> categories)
        {
            this.data = data;
            this.Categories = categories;
        }

        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            List<IExternalAttributeDefinition> res = new List<IExternalAttributeDefinition>
                                                         {
                                                             new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, BuiltInParameterGroup.PG_IDENTITY_DATA),
                                                             new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_MARK, BuiltInParameterGroup.PG_IDENTITY_DATA),
                                                             new ElementGlobalIdAttribute(),
                                                             new ElementIfcGuidAttribute()
                                                         };
            var definitions = this.GetDefinitions();
            foreach (Definition def in definitions)
            {
                RevitExternalAttributeDefinition extToAdd = new RevitExternalAttributeDefinition(def);
                res.Add(extToAdd);
            }

            IExternalAttributeManager articleManager = new RevitExternalArticleAttributeManager(this.data);
            // Article attributes keep their ids but read from the instance's family symbol.
            articleManager.GetAllExternalAttributeDefinitions().ForEach(a => res.Add(new InstanceToSymbolAttributeWrapper(a)));

            IExternalAttributeManager roomManager = RevitExternalRoomAttributeManager.Create(this.data);
            // Room attributes are listed twice, once per direction; the to_room_ and from_room_ id
            // prefixes keep the two copies apart.
            roomManager.GetAllExternalAttributeDefinitions().ForEach(a => res.Add(new InstanceToRoomAttributeWrapper(a)));
            roomManager.GetAllExternalAttributeDefinitions().ForEach(a => res.Add(new InstanceFromRoomAttributeWrapper(a)));

            return res;
        }

        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
            
        }

        private IEnumerable<Definition> GetDefinitions()
        {
            return RevitUtils.GetInstanceParameterDefinitions(Categories, data.Document);
        }

        /// <summary>
        /// Returns the first instance parameter of the current categories whose name equals the
        /// StringId. It returns null for null input or when nothing matches, and definitions are
        /// re-queried on each call.
        /// </summary>
        public Definition GetDefinitionFromExternalAttributeDefinition(IExternalAttributeDefinition externalAttributeDefinition)
        {
            if (externalAttributeDefinition == null)
                return null;

            IEnumerable<Definition> definitions = GetDefinitions();
            foreach (Definition d in definitions)
            {
                if (d.Name == externalAttributeDefinition.StringId)
                    return d;
            }
            return null;
        }

    }

    public class InstanceToSymbolAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// The id, label and read-only flag pass through; only the group label gets a prefix, so
        /// "Identity Data" becomes "Type: Identity Data".
        /// </summary>
        public InstanceToSymbolAttributeWrapper(IExternalAttributeDefinition attribute) : base(attribute.StringId, attribute.Label, "Type: " + attribute.GroupLabel, attribute.IsReadOnly)
        {
            this.attribute = attribute;
        }

        public override object GetValueFrom(object fromObject)
        {
            // Anything other than a FamilyInstance yields null instead of throwing.
            FamilyInstance instance = fromObject as FamilyInstance;
            if (instance == null)
                return null;
            return RevitUtils.GetElementValue(instance.Document, instance.Symbol, attribute);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            // Type values cannot be written through an instance, so any attempt throws
            // NotSupportedException.
            throw new System.NotSupportedException();
        }
    }

    public class InstanceToRoomAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// For example, StringId "Name" in group "Identity Data" becomes id "to_room_Name" with
        /// label "Identity Data: Name"; the read-only flag is always set.
        /// </summary>
        public InstanceToRoomAttributeWrapper(IExternalAttributeDefinition attribute) : base("to_room_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, "To Room", true)
        {
            this.attribute = attribute;
        }

        public override object GetValueFrom(object fromObject)
        {
            FamilyInstance instance = fromObject as FamilyInstance;
            // Instances with no ToRoom give null rather than a value.
            if (instance == null || instance.ToRoom == null)
                return null;
            return RevitUtils.GetElementValue(instance.Document, instance.ToRoom, attribute);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotSupportedException();
        }
    }

    public class InstanceFromRoomAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// Mirrors the to-room wrapper, reading from FromRoom under a from_room_ prefix and the
        /// "From Room" group.
        /// </summary>
        public InstanceFromRoomAttributeWrapper(IExternalAttributeDefinition attribute) : base("from_room_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, "From Room", true)
        {
            this.attribute = attribute;
        }

        public override object GetValueFrom(object fromObject)
        {
            FamilyInstance instance = fromObject as FamilyInstance;
            if (instance == null || instance.FromRoom == null)
                return null;
            return RevitUtils.GetElementValue(instance.Document, instance.FromRoom, attribute);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotSupportedException();
        }
    }
}
