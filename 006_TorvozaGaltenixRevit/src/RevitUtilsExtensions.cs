using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;

namespace Torvoza.Galtenix.Revit
{
    internal static class RevitUtilsExtensions
    {
        /// <summary>
        /// Create the instance shared parameters of the element.
        /// </summary>
        /// <param name="config">
        /// The attribute configuration of the element.  The external object definitions of the configuration elements, if any, should be instances of <see cref="RevitExternalAttributeDefinition"/>.
        /// </param>
        /// <param name="category">
        /// The category of the element.
        /// </param>
        /// <param name="doc">
        /// The Revit document.
        /// </param>
        public static void CreateInstanceSharedParameters(this AttributeConfiguration config, Category category, Document doc)
        {
            CreateInstanceSharedParameters(config.Elements, category, doc);
        }

        /// <summary>
        /// Create the instance shared parameters.
        /// </summary>
        /// <param name="elements">
        /// The shared parameters for instances.  Already created shared parameters will be ignored.  After the execution of this method, the <see cref="AttributeConfigurationElement.ExternalAttributeDefinition"/> of the newly configured elements will be properly set.
        /// </param>
        /// <param name="category">
        /// The category of the instances.
        /// </param>
        /// <param name="doc">
        /// The Revit document.
        /// </param>
        /// <exception cref="ObjectDisposedException">
        /// Cancel() has been called to cancel the transaction.
        /// </exception>
        /// <exception cref="GaltenixException">
        /// Some error occured while trying to create the parameters.
        /// </exception>
        public static void CreateInstanceSharedParameters(this IEnumerable<AttributeConfigurationElement> elements, Category category, Document doc)
        {
            // The sequence is materialised once because it is walked twice, first to collect
            // parameter infos and then to assign definitions.
            AttributeConfigurationElement[] eles = elements.ToArray();
            // With no elements there is nothing to create and no call reaches the Revit document.
            if (!eles.Any())
                return;
            List<RevitUtils.SharedParameterInfo> parameterInfos = new List<RevitUtils.SharedParameterInfo>();
            foreach (var ele in eles)
            {
                // The type is resolved before the skip check, so an unsupported unit type throws
                // even for an element that would be skipped.
                var type = ele.GetRevitParameterType();
                RevitUtils.SharedParameterInfo paraInfo = new RevitUtils.SharedParameterInfo { name = ele.Name, type = type };
                //  Shared parameters for instances must not be built-in parameter.
                if (ele.ExternalAttributeDefinition != null && 
                    (ele.ExternalAttributeDefinition is RevitExternalAttributeDefinition && ((RevitExternalAttributeDefinition)ele.ExternalAttributeDefinition).BuiltInParameter != BuiltInParameter.INVALID ||
                     ele.ExternalAttributeDefinition is AbstractCustomAttributeDefinition))
                    continue;
                parameterInfos.Add(paraInfo);
            }
            // Only elements without a built-in parameter or custom definition are sent for
            // creation. An empty list is still passed, and the result is only matched against
            // elements whose definition is still null.
            RevitExternalAttributeDefinition[] defs = RevitUtils.CreateInstanceSharedParameters(parameterInfos, category, doc).ToArray();
            // Elements that already have any external definition are left untouched, including
            // built-in and custom ones skipped above.
            foreach (var element in eles.Where(e => e.ExternalAttributeDefinition == null))
            {
                // Created definitions are matched to configuration elements by name, so two
                // elements sharing a name receive the same definition.
                var def = defs.FirstOrDefault(d => d.StringId == element.Name);
                // A missing definition stops the loop with an exception, so elements handled
                // before it keep their new definition and later ones stay unset.
                if (def == null)
                    throw new GaltenixException(String.Format("The instance shared parameter \"{0}\" has not been created. The operation has been aborted.\n\nPlease contact support@supportdesk.example if the issue persists.", element.Name));
                element.ExternalAttributeDefinition = def;
            }
        }

        /// <summary>
        /// Create additional attribute configuration for the current element using the parameter bindings information in the configuration.
        /// </summary>
        /// <param name="config">
        /// The configuration.
        /// </param>
        /// <param name="revitElement">
        /// The element.
        /// </param>
        /// <param name="doc">
        /// The revit document.
        /// </param>
        public static void CreateInstanceSharedParameters(this AttributeConfiguration config, Element revitElement, Document doc)
        {
            // Anything that is neither a space nor an area, including a plain element, falls back
            // to the room category.
            Category cat = null;
            //  Instance shared parameter must be created on the element's category.
            if (revitElement is Autodesk.Revit.DB.Mechanical.Space)
                cat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces);
            else if (revitElement is Area)
                cat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Areas);
            else
                //  Room category is a special category that doesn't serve any purpose.  It's there so that users can choose "Room" as category, but when the element is placed, it will have a concrete category, e.g. Architecture Rooms.
                cat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
            CreateInstanceSharedParameters(config, cat, doc);
        }

        /// <summary>
        /// Get the Revit parameter type of the attribute.
        /// </summary>
        /// <param name="element">
        /// The element.
        /// </param>
        /// <returns>
        /// The Revit <see cref="Autodesk.Revit.DB.ParameterType"/>.
        /// </returns>
        /// <exception cref="ApplicationException">
        /// The unit type of the attribute is not supported.
        /// </exception>
        public static ParameterType GetRevitParameterType(this AttributeConfigurationElement element)
        {
            switch (element.GaltenixAttributeDefinition.AttributeType.UnitType)
            {
                // Text and dates are stored as text.
                case AttributeUnitType.Text:
                case AttributeUnitType.Date:
                case AttributeUnitType.DateTime:
                    return ParameterType.Text;
                case AttributeUnitType.Integer:
                    // Integers become integer parameters only when stored as integers; any other
                    // storage is kept as text.
                    return element.GaltenixAttributeDefinition.AttributeType.StorageType == AttributeStorageType.Int ? ParameterType.Integer : ParameterType.Text;
                // Ids are stored as their integer value rather than as text.
                case AttributeUnitType.ID:
                case AttributeUnitType.ForeignKeyID:
                    return ParameterType.Integer;
                case AttributeUnitType.Numeric:
                    return ParameterType.Number;
                case AttributeUnitType.Logic:
                    return ParameterType.YesNo;
                case AttributeUnitType.Area:
                    return ParameterType.Area;
                case AttributeUnitType.Length:
                    return ParameterType.Length;
                default:
                    // Any unit type not listed here, including ones added later to the enum, ends
                    // in this exception rather than a default type.
                    throw new ApplicationException("Unable to get revit type from galtenix attribute: " + element.Name);
            }
        }

        /// <summary>
        /// Looks up the database item linked to a spatial element. Spaces and Revit rooms try a
        /// room first and then a standard room, while areas resolve to a room level. Null means no
        /// link was found or the needed configuration is missing.
        /// </summary>
        public static SpatialDbItem GetLinkedRofusItem(this SpatialElement revitObject, IRevitCommandData data)
        {
            RevitSpatialElement ele = new RevitSpatialElement(revitObject);
            // Space is checked before Room because each maps to its own attribute configurations.
            if (revitObject is Autodesk.Revit.DB.Mechanical.Space)
            {
                AttributeConfiguration spaceConfig = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
                // Without a space configuration the standard room lookup is skipped too, so the
                // method returns null at once.
                if (spaceConfig == null)
                    return null;
                RevitSpatialElementSyncManager<Room> spaceManager = new RevitSpatialElementSyncManager<Room>(spaceConfig, false);
                Room roomlinkedToSpace = spaceManager.GetLinkedItem(ele, CSProject.CurrentInstance.RoomBuilder);
                if (roomlinkedToSpace != null)
                    return roomlinkedToSpace;
                // The standard room lookup for spaces uses its own configuration, which is only
                // read when no room link is found.
                spaceConfig = GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
                if (spaceConfig == null)
                    return null;
                RevitSpatialElementSyncManager<StandardRoom> standardRoomManager = new RevitSpatialElementSyncManager<StandardRoom>(spaceConfig, false);
                StandardRoom srlinkedToSpace = standardRoomManager.GetLinkedItem(ele, CSProject.CurrentInstance.StandardRoomBuilder);
                if (srlinkedToSpace != null)
                    return srlinkedToSpace;
            }
            else if (revitObject is Autodesk.Revit.DB.Architecture.Room)
            {
                // Rooms use the room configurations rather than the space ones, even though both
                // resolve to the same database room types.
                AttributeConfiguration roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
                if (roomConfig == null)
                    return null;
                RevitSpatialElementSyncManager<Room> roomManager = new RevitSpatialElementSyncManager<Room>(roomConfig, false);
                Room roomlinkedToRoom = roomManager.GetLinkedItem(ele, CSProject.CurrentInstance.RoomBuilder);
                if (roomlinkedToRoom != null)
                    return roomlinkedToRoom;
                roomConfig = GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
                // A missing standard room configuration returns null even though the room lookup
                // already ran.
                if (roomConfig == null)
                    return null;
                RevitSpatialElementSyncManager<StandardRoom> standardRoomManager = new RevitSpatialElementSyncManager<StandardRoom>(roomConfig, false);
                StandardRoom srlinkedToRoom = standardRoomManager.GetLinkedItem(ele, CSProject.CurrentInstance.StandardRoomBuilder);
                if (srlinkedToRoom != null)
                    return srlinkedToRoom;
            }
            else if (revitObject is Autodesk.Revit.DB.Area)
            {
                AttributeConfiguration areaConfig = GaltenixRevitPlugin.Plugin.GetCurrentAreaAttributeConfiguration(data);
                if (areaConfig == null)
                    return null;
                RevitSpatialElementSyncManager<RoomLevel> areaManager = new RevitSpatialElementSyncManager<RoomLevel>(areaConfig, false);
                RoomLevel arealinkedToarea = areaManager.GetLinkedItem(ele, CSProject.CurrentInstance.RoomLevelBuilder);
                // Areas have no fallback, so a null from this lookup is returned as is.
                return arealinkedToarea;
            }
            // Reached when the element is of another spatial type or when neither lookup found a
            // linked item.
            return null;
        }
    }
}
