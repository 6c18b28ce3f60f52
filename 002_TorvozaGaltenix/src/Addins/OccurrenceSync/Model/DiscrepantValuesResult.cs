using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// The discrepant values result.
    /// </summary>
    public class DiscrepantValuesResult
    {
        /// <summary>
        /// The external attribute.
        /// </summary>
        private readonly IExternalAttributeDefinition externalAttribute;

        /// <summary>
        /// The db attribute.
        /// </summary>
        private readonly DbAttributeDefinition dbAttribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiscrepantValuesResult"/> class.
        /// </summary>
        /// <param name="dbAttribute">
        /// The db attribute.
        /// </param>
        /// <param name="externalAttribute">
        /// The external attribute.
        /// </param>
        public DiscrepantValuesResult(DbAttributeDefinition dbAttribute, IExternalAttributeDefinition externalAttribute)
        {
            this.dbAttribute = dbAttribute;
            this.externalAttribute = externalAttribute;
        }

        /// <summary>
        /// Gets the direction of sync operation.
        /// </summary>
        public virtual AttributeConfigurationElementDirection DirectionOfSyncOperation => 
            AttributeConfigurationElementDirection.ToGaltenix;

        /// <summary>
        /// Gets the external configuration attribute.
        /// </summary>
        public virtual IExternalAttributeDefinition ExternalConfigurationAttribute => 
            this.externalAttribute;

        /// <summary>
        /// Gets the db configuration attribute.
        /// </summary>
        public virtual DbAttributeDefinition DbConfigurationAttribute => this.dbAttribute;
    }
}
