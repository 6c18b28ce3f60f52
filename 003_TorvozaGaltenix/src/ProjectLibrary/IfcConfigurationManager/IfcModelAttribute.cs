/*
 * Describes one selectable attribute of an IFC entity: display name, group, EXPRESS path, a sample
 * value and whether it is assigned to a key. GetModelAttributes asks the project's EDM connection
 * for the properties of the first instance of an entity type. GetSubtypes asks the connection for
 * the type objects of an element type. Both fall back to the built-in tables here when the
 * connection is an Octaga server. GetModelAttributes also falls back when the entity has no
 * instances, and GetSubtypes when no type is returned.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Edm;
using Torvoza.MVVM;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager
{
    public class IfcModelAttribute : ViewModelBase
    {
        /// <summary>
        /// Fallback subtype per element type, used by GetSubtypes; any other type gets an empty
        /// list.
        /// </summary>
        public static readonly Dictionary<ConfigurationElementType, string> DefaultSubtypes = new Dictionary<ConfigurationElementType, string>()
            {
                { ConfigurationElementType.IfcElement, "IFCFURNISHINGELEMENT" },
                { ConfigurationElementType.IfcElementType, "IFCFURNITURETYPE" }
            };

        /// <summary>
        /// Keys are upper-case because lookups upper-case the entity type. Direct attributes use
        /// the entity name as group and the attribute name as path, while property set entries use
        /// the set name as group and a full path. The Pset_SpaceCommon paths fit the IfcSpace
        /// template in ExpressQueryViewModel. The BaseQuantities paths use Quantities and
        /// LengthValue or AreaValue instead, so parsed there they come out as custom queries.
        /// </summary>
        public static readonly Dictionary<string, List<IfcModelAttribute>> DefaultAttributes = new Dictionary<string, List<IfcModelAttribute>>()
            {
                {
                    "IFCSPACE", 
                    new List<IfcModelAttribute>()
                        {
                            new IfcModelAttribute("Name", "IFCSPACE", "Name"),
                            new IfcModelAttribute("Description", "IFCSPACE", "Description"),
                            new IfcModelAttribute("LongName", "IFCSPACE", "LongName"),
                            new IfcModelAttribute("Category", "Pset_SpaceCommon", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''Category''')].NominalValue"),
                            new IfcModelAttribute("GrossPlannedArea", "Pset_SpaceCommon", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''GrossPlannedArea''')].NominalValue"),
                            new IfcModelAttribute("NetPlannedArea", "Pset_SpaceCommon", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_SpaceCommon''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''NetPlannedArea''')].NominalValue"),
                            new IfcModelAttribute("Height", "BaseQuantities", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''Height''')].LengthValue"),
                            new IfcModelAttribute("GrossFloorArea", "BaseQuantities", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''GrossFloorArea''')].AreaValue"),
                            new IfcModelAttribute("GrossPerimeter", "BaseQuantities", @"IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''BaseQuantities''')].RelatingPropertyDefinition.Quantities[xpfIndex('Name=''GrossPerimeter''')].LengthValue")
                        }
                },
                {
                    "IFCFURNISHINGELEMENT",
                    new List<IfcModelAttribute>()
                        {
                            new IfcModelAttribute("Name", "IFCFURNISHINGELEMENT", "Name"),
                            new IfcModelAttribute("Description", "IFCFURNISHINGELEMENT", "Description"),
                            new IfcModelAttribute("Tag", "IFCFURNISHINGELEMENT", "Tag")
                        }
                },
                {
                    "IFCFURNITURETYPE",
                    new List<IfcModelAttribute>()
                        {
                            new IfcModelAttribute("Name", "IFCFURNITURETYPE", "Name"),
                            new IfcModelAttribute("Description", "IFCFURNITURETYPE", "Description"),
                            new IfcModelAttribute("Tag", "IFCFURNITURETYPE", "Tag")
                        }
                },
            };

        private bool isAssignedToKey;

        /// <summary>
        /// Built-in attributes keep the empty default sample value; queried ones carry the value
        /// read from the model.
        /// </summary>
        public IfcModelAttribute(string name, string groupName, string path, string sampleValue = "")
        {
            this.Name = name;
            this.GroupName = groupName;
            this.Path = path;
            this.SampleValue = sampleValue;
            this.isAssignedToKey = false;
        }

        public string Name { get; private set; }

        public string GroupName { get; private set; }

        public string SampleValue { get; private set; }

        public string Path { get; private set; }

        public bool IsAssignedToKey
        {
            get
            {
                return this.isAssignedToKey;
            }

            set
            {
                // The change notification is raised on every set, even when the value does not
                // change.
                this.isAssignedToKey = value;
                this.OnPropertyChanged("IsAssignedToKey");
            }
        }

        public static List<IfcModelAttribute> GetModelAttributes(string entityType, Project project)
        {
            List<IfcModelAttribute> attributeList = new List<IfcModelAttribute>();
            EDMConnectionManager connectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(project);

            // For an Octaga server no query is run, and only the built-in list, or an empty one,
            // is returned.
            if (connectionManager.ConnectionType == EDMConnectionType.OctagaServer)
            {
                if (!DefaultAttributes.ContainsKey(entityType.ToUpper()))
                {
                    return attributeList;
                }

                // Returns the list stored in DefaultAttributes itself, so items a caller changes,
                // such as IsAssignedToKey, stay changed for later calls.
                return DefaultAttributes[entityType.ToUpper()];
            }

            var instances = EdmCommand.CreateCommand(connectionManager.Connection.Query).SelectInstances(entityType, string.Empty, false);
            if (instances.Rows.Count > 0)
            {
                // Only the first instance is inspected, so its properties stand for the whole type
                // and its values become the sample values; that row must have a string GlobalId.
                string firstInstanceGuid = (string)instances.Rows[0]["GlobalId"];
                // Each returned row must have string columns Name, GroupName, path and Value_,
                // which feed the constructor in that order.
                var schemaPropertyList = EdmCommand.CreateCommand(connectionManager.Connection.Query).ExecuteQuery("torvoza_edm", "getAllProperties", firstInstanceGuid);
                foreach (System.Data.DataRow dr in schemaPropertyList.Rows)
                {
                    attributeList.Add(new IfcModelAttribute((string)dr["Name"], (string)dr["GroupName"], (string)dr["path"], (string)dr["Value_"]));
                }

                // Once an instance exists, the query result is returned even when it is empty; the
                // built-in list applies only when the type has no instances.
                return attributeList;
            }

            if (!DefaultAttributes.ContainsKey(entityType.ToUpper()))
            {
                return attributeList;
            }

            return DefaultAttributes[entityType.ToUpper()];
        }

        public static List<string> GetSubtypes(ConfigurationElementType entityType, Project project)
        {
            List<string> subtypes = new List<string>();
            EDMConnectionManager connectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(project);
            
            if (connectionManager.ConnectionType != EDMConnectionType.OctagaServer)
            {
                // The element type is passed to the query by its enum name, e.g. "IfcElement".
                var tableTypes = Torvoza.Edm.EdmCommand.CreateCommand(connectionManager.Connection.Query)
                    .ExecuteQuery("galtenix", "GetTypeObjects", entityType.ToString());
                
                // An empty result falls through to the built-in table, as an Octaga server
                // connection does.
                if (tableTypes.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow row in tableTypes.Rows)
                    {
                        subtypes.Add((string)row["typeName"]);
                    }

                    return subtypes;
                }
            }

            // E.g. IfcElement gives a one-item list holding "IFCFURNISHINGELEMENT"; types without
            // an entry give an empty list.
            if (DefaultSubtypes.ContainsKey(entityType))
            {
                subtypes.Add(DefaultSubtypes[entityType]);
                return subtypes;
            }

            return subtypes;
        }
    }
}
