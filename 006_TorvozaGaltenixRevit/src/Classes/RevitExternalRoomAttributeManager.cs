/*
 * Supplies the attribute definitions for the Rooms category of the document in the command data.
 * On the first request it builds a list and caches it for later calls. The list holds built-in
 * room parameters with their parameter groups, three identity attributes, every instance parameter
 * the document binds to Rooms, three computed room measurements and two design-option attributes.
 * Instances are made only through Create, since the constructor is private. The category is
 * resolved once at construction and scopes the custom parameter lookup.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class RevitExternalRoomAttributeManager : IExternalAttributeManager
    {
        readonly IRevitCommandData commandData;
        private List<IExternalAttributeDefinition> attributeDefinitions;
        readonly Category category;

        /// <summary>
        /// Private, so the static Create is the only way to build an instance from outside the
        /// class.
        /// </summary>
        private RevitExternalRoomAttributeManager(IRevitCommandData data)
        {
            commandData = data;
            category = data.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
        }

        internal static RevitExternalRoomAttributeManager Create(IRevitCommandData data)
        {
            return new RevitExternalRoomAttributeManager(data);
        }

        #region IExternalAttributeManager Members

        public Category Category => category;

        public bool SupportsAttributeCreation => true;


        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // A null field means the list has not been built yet. Otherwise the cached list is
            // returned as is, so parameters bound later are not seen by this instance.
            if (this.attributeDefinitions != null)
            {
                return attributeDefinitions;
            }

            attributeDefinitions = new List<IExternalAttributeDefinition>();

            // The third constructor argument varies per entry. It is true for lower offset, area,
            // perimeter, level id, volume and height, false for the other built-ins, and left off
            // for ROOM_PHASE.
            var revitExternalAttributeDefinition = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PHASE,
                BuiltInParameterGroup.PG_PHASING);
            attributeDefinitions.Add(revitExternalAttributeDefinition);

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_DEPARTMENT,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_UPPER_LEVEL,
                BuiltInParameterGroup.PG_CONSTRAINTS, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LOWER_OFFSET,
                BuiltInParameterGroup.PG_CONSTRAINTS, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_AREA,
                BuiltInParameterGroup.PG_GEOMETRY, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_BASE,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(
                BuiltInParameter.ROOM_FINISH_FLOOR, BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_PERIMETER,
                BuiltInParameterGroup.PG_GEOMETRY, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_UPPER_OFFSET,
                BuiltInParameterGroup.PG_CONSTRAINTS, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_LEVEL_ID,
                BuiltInParameterGroup.PG_CONSTRAINTS, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_WALL,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(
                BuiltInParameter.ROOM_VOLUME, BuiltInParameterGroup.PG_GEOMETRY, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_FINISH_CEILING,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(
                BuiltInParameter.ROOM_NUMBER, BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_HEIGHT,
                BuiltInParameterGroup.PG_GEOMETRY, true));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME,
                BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            attributeDefinitions.Add(new RevitExternalAttributeDefinition(
                BuiltInParameter.ROOM_OCCUPANCY, BuiltInParameterGroup.PG_IDENTITY_DATA, false));

            // Attributes computed from the element rather than read from one named parameter:
            // ModelNameAttribute, then the UniqueId and IFC GlobalId readers.
            attributeDefinitions.Add(new ModelNameAttribute());
            attributeDefinitions.Add(new ElementGlobalIdAttribute());
            attributeDefinitions.Add(new ElementIfcGuidAttribute());

            IList<Definition> customParameterDefinitions;
            // Custom instance parameters bound to Rooms follow the built-ins and identity
            // attributes, in the order the lookup returns them.
            customParameterDefinitions = RevitUtils.GetInstanceParameterDefinitions(new[] {this.category},
                this.commandData.Document);

            foreach (var definition in customParameterDefinitions)
            {
                var attribute = new RevitExternalAttributeDefinition(definition);
                attributeDefinitions.Add(attribute);
            }

            #region Subtraction Area Overrides

            // These definitions take the document because they compute values from it.
            // RoomHeightAttributeDefinition, for one, reads the document's area and volume
            // settings on each call.
            attributeDefinitions.Add(new RoomHeightAttributeDefinition(commandData.Document));
            attributeDefinitions.Add(new RoomGrossWallAreaDefinition(commandData.Document));
            attributeDefinitions.Add(new RoomNetWallAreaDefinition(commandData.Document));

            #endregion

            #region DesignOption

            // The design option attributes are added last, so they always end the returned list.
            attributeDefinitions.Add(new DesignOptionNameAttribute());
            attributeDefinitions.Add(new DesignOptionIsPrimaryAttribute());

            #endregion

            return attributeDefinitions;
        }

        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }

        #endregion
    }
}
