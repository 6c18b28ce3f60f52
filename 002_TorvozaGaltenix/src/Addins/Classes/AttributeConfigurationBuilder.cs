/*
 * Serves as the base for builders that load the attribute configurations of one config_type from
 * external_app_configuration, combine them with a prebuilt configuration from the subclass and
 * choose among them. AllConfigurations assigns the attribute manager to every stored
 * configuration, sets its read-only flag and builds it. TryGetAllValidConfigurations then keeps
 * the valid, accessible ones. The name of the last chosen configuration is kept under a registry
 * key, so GetLastedUsedOrDefaultConfiguration can select it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Npgsql;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class AttributeConfigurationBuilder : DbItemBuilder<AttributeConfiguration>
    {
        private readonly string type;
        /// <summary>
        /// Registry key holding the name of the last configuration passed to
        /// SetLasedUsedConfiguration.
        /// </summary>
        private readonly IKey lasedUsedUserAvailableConfigRegKey;

        protected AttributeConfigurationBuilder(string type, IProject project, IDbAttributeManager galtenixAttributeManager,
                                                IKey lasedUsedUserAvailableConfigRegKey)
            : base(project)
        {
            this.type = type;
            GaltenixAttributeManager = galtenixAttributeManager;
            this.lasedUsedUserAvailableConfigRegKey = lasedUsedUserAvailableConfigRegKey;
        }
        protected IDbAttributeManager GaltenixAttributeManager { get; set; }

        protected abstract AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager);

        public AttributeConfiguration GetLastedUsedOrDefaultConfiguration(IList<AttributeConfiguration> configurations)
        {
            // A missing or non-string value becomes null, which skips the name search.
            string lasedUsedName = Registry.ReadString(lasedUsedUserAvailableConfigRegKey) as string;
            return GetNamedOrDefaultConfiguration(configurations, lasedUsedName);
        }

        /// <summary>
        /// Selection order: the first exact, case-sensitive name match, then the first
        /// configuration with IsDefault set, then the first in the list. An empty list makes First
        /// throw InvalidOperationException.
        /// </summary>
        public AttributeConfiguration GetNamedOrDefaultConfiguration(IList<AttributeConfiguration> configurations, string configurationName)
        {
            AttributeConfiguration configuration = null;

            if (configurationName != null)
            {
                foreach (AttributeConfiguration config in configurations)
                {
                    if (configurationName == config.Name)
                    {
                        configuration = config;
                        break;
                    }
                }
            }

            if (configuration == null)
            {
                foreach (var config in configurations)
                {
                    if (config.IsDefault)
                    {
                        configuration = config;
                        break;
                    }
                }
            }

            return configuration ?? configurations.First();
        }

        /// <summary>
        /// With null, nothing is written and false is returned.
        /// </summary>
        public bool SetLasedUsedConfiguration(AttributeConfiguration configuration)
        {
            if (configuration != null)
            {
                Registry.WriteString(lasedUsedUserAvailableConfigRegKey, configuration.Name);
                return true;
            }

            return false;
        }

        public List<AttributeConfiguration> AllConfigurations(IExternalAttributeManager externalAttributeManager)
        {
            // The prebuilt configuration is always first and gets none of the setup below; its
            // subclass method must supply that itself.
            var configurations = new List<AttributeConfiguration>
            {
                GetPreBuiltConfigurationInstance(externalAttributeManager)
            };

            bool configIsReadOnly = CSProject.CurrentInstance.CurrentUser.AdmRights != 1;
            var allConfigs = GetAllItems();

            allConfigs.ForEach(c =>
            {
                // The manager is assigned before the build because building reads the available
                // Galtenix definitions through it.
                c.GaltenixAttributeManager = GaltenixAttributeManager;
                c.IsReadOnly = configIsReadOnly;
                c.BuildAndValidateElements(externalAttributeManager);
            });

            configurations.AddRange(allConfigs);

            return configurations;
        }

        public List<AttributeConfiguration> AllValidConfigurations(IExternalAttributeManager externalAttributeManager)
        {
            List<AttributeConfiguration> validConfigurations;

            if (TryGetAllValidConfigurations(externalAttributeManager, out validConfigurations))
                return validConfigurations;

            throw new GaltenixException("No valid attribute configuration found! Please make sure that at least one valid configuration exists.");
        }

        public bool TryGetAllValidConfigurations(IExternalAttributeManager externalAttributeManager, out List<AttributeConfiguration> result)
        {
            result = new List<AttributeConfiguration>();

            var builtInConfigs = AllConfigurations(externalAttributeManager);
            // Deferred query over the built list; DefaultAttributeConfiguration instances skip the
            // validity and access checks below.
            var defaultConfig = builtInConfigs.Where(config => config is DefaultAttributeConfiguration);

            foreach (var config in builtInConfigs.Except(defaultConfig))
            {
                // A configuration is offered when marked available to users or when the current
                // user has AdmRights 1.
                bool allowsUsage = config.IsAvailableToUsers || CSProject.CurrentInstance.CurrentUser.AdmRights == 1;
                if (config.IsValid && allowsUsage)
                    result.Add(config);
            }

            // The prebuilt default is added only when no kept configuration is marked default. For
            // example, valid stored A and B with B default give [A,B], and with neither default
            // they give [A,B,prebuilt].
            if (!result.Any(config => config.IsDefault))
                result.Add(defaultConfig.First());

            if (result.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// New configurations get this builder's type, are available to users and are not default.
        /// </summary>
        protected override void AfterNewCreated(AttributeConfiguration onItem)
        {
            base.AfterNewCreated(onItem);
            onItem.LoadValue("config_type", type);
            onItem.LoadValue("available_to_users", true);
            onItem.LoadValue("is_default", false);
        }

        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            var attributes = new List<DbAttributeDefinition>
            {
                new DbSerialAttributeDefinition("ID", "conf", "id"),
                new DbValueAttributeDefinition("Type", "conf", "config_type", isUnmodifiable: true, attrType: new AttributeType(AttributeStorageType.Text, AttributeUnitType.ID)),
                new DbValueAttributeDefinition("Name", "conf", "name", attrType: new AttributeType(AttributeUnitType.Text)),
                new DbValueAttributeDefinition("IsAvailableToUsers", "conf", "available_to_users", attrType: new AttributeType(AttributeUnitType.Logic)),
                new DbValueAttributeDefinition("IsDefault", "conf", "is_default", attrType: new AttributeType(AttributeUnitType.Logic)),
            };

            return attributes;
        }

        protected override void DoGetItems(IList<AttributeConfiguration> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
        {
            // Only rows of this builder's config_type are loaded.
            GetItemsHelper(listToPopulate, attributesToLoad, " FROM external_app_configuration conf ",
                       " WHERE config_type = :config_type", filter, GetAttributeDefinition("name"),
                       new NpgsqlParameter("config_type", type));
        }
    }
}
