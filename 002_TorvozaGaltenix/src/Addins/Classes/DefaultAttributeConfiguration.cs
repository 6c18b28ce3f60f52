/*
 * Builds a read-only, in-memory attribute configuration named "Default" with id 0 for a given
 * config type; further elements are added through AddElement. Its IsDefault and IsAvailableToUsers
 * flags are computed lazily. The first read of either flag runs one database count of stored
 * configurations of the same type that are marked as default. The result then stays cached through
 * statusLoaded, and only an explicit call to UpdateDefaultAndAvailableStatus queries the database
 * again.
 */
using System.Data.Common;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;

namespace Torvoza.Galtenix.Addins.Classes
{
    public abstract class DefaultAttributeConfiguration : AttributeConfiguration
    {
        private readonly string configType;
        private bool isAvailableToUsers;
        private bool isDefault;
        private bool statusLoaded;

        public DefaultAttributeConfiguration(AttributeConfigurationBuilder builder,
            IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager,
            string configType)
        {
            this.configType = configType;
            // These attributes are created on this object from the builder's definitions, giving
            // it the fixed name "Default", the passed config type and id 0.
            builder.GetAttributeDefinition("name").CreateAttribute(this).Value = "Default";
            builder.GetAttributeDefinition("config_type").CreateAttribute(this).LoadValue(this.configType);
            builder.GetAttributeDefinition("id").CreateAttribute(this).LoadValue(0);

            this.GaltenixAttributeManager = galtenixAttributeManager;
            this.IsReadOnly = true;
            this.BuildAndValidateElements(externalAttributeManager);
        }

        public override bool IsAvailableToUsers
        {
            get
            {
                this.LoadStatuses();
                return this.isAvailableToUsers;
            }
            set
            {
                this.isAvailableToUsers = value;
                this.OnPropertyChanged("IsAvailableToUsers");
            }
        }

        public override bool IsDefault
        {
            get
            {
                this.LoadStatuses();
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
                this.OnPropertyChanged("IsDefault");
            }
        }

        public AttributeConfigurationElement AddElement(string galtenixId, string externalId,
            AttributeConfigurationElementDirection direction)
        {
            // Both stored labels are set to the ids because no definitions are attached here, so
            // the element's label getters show these ids inside their fallback text until
            // definitions are assigned.
            AttributeConfigurationElement newElement = this.CreateNewElement();
            newElement.IsReadOnly = true;
            newElement.LoadValue("galtenix_attribute_id", galtenixId);
            newElement.LoadValue("galtenix_attribute_label", galtenixId);
            newElement.LoadValue("external_attribute_id", externalId);
            newElement.LoadValue("external_attribute_label", externalId);
            newElement.LoadValue("direction", direction);
            return newElement;
        }

        public void UpdateDefaultAndAvailableStatus()
        {
            var command =
                new NpgsqlCommand(
                    "SELECT count(*) FROM external_app_configuration WHERE is_default = true and config_type = @configType",
                    CSProject.CurrentInstance.RawConnection);
            command.Parameters.AddWithValue("@configType", this.configType);
            // For count(*), PostgreSQL returns a bigint, which the provider hands back as a 64-bit
            // integer; hence the cast to long below.
            object count = command.ExecuteScalar();
            if (count != null)
            {
                var c = (long)count;
                // Example: if one stored configuration of this type is marked default, c is 1, so
                // this built-in configuration reports both flags as false; if c is 0, both flags
                // are true.
                bool isSetDefaultByUser = c > 0L;
                this.IsDefault = !isSetDefaultByUser;
                this.IsAvailableToUsers = !isSetDefaultByUser;
            }
            else
            {
                this.IsDefault = true;  // default should be the use case when nothing is defined
                this.IsAvailableToUsers = true;
            }
        }

        private void LoadStatuses()
        {
            if (this.statusLoaded)
            {
                return;
            }

            // The flag is set before the query runs, so a getter read during the update, for
            // example from a property-changed handler, returns the field instead of querying
            // again.
            this.statusLoaded = true;
            this.UpdateDefaultAndAvailableStatus();
        }
    }
}
