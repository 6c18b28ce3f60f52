/*
 * Defines the columns of the import configuration relation "tdb_ifc_import_configuration": a
 * serial id plus "name" and "domain" string attributes shown as "Navn" and "Domene", with "name"
 * also given to the base builder.
 */
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Tida.IfcImport.ViewModel;
using System;
using System.Collections.Generic;

namespace Torvoza.Galtenix.Tida.IfcImport.Model
{
    public class TdbImportConfigurationBuilder : DbItemBuilderSimple<TdbImportConfiguration>
    {
        public TdbImportConfigurationBuilder(IProject project)
            : base(project,"tdb_ifc_import_configuration","name") { }

        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            return new List<DbAttributeDefinition>
            {
                new DbSerialAttributeDefinition("id"),
                new DbValueAttributeDefinition("Navn","name", false, false, new AttributeType(AttributeUnitType.String)),
                new DbValueAttributeDefinition("Domene","domain", false, false, new AttributeType(AttributeUnitType.String))
            };
        }
    }
}
