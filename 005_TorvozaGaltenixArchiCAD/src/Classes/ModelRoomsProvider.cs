/*
 * Supplies the model's zones by forwarding to the callback handler, using the zone selection and
 * key attribute fixed at construction.
 */
using Torvoza.Galtenix.Addins.Classes;
using System.Collections.Generic;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ModelRoomsProvider : IModelItemsProvider<AcZoneItem>
    {
        private readonly ACCallbackHandler callbackHandler;
        private readonly GetZoneOption zoneSelection;
        private readonly IExternalAttributeDefinition zoneKeyAttribute;

        public ModelRoomsProvider(ACCallbackHandler callbackHandler, GetZoneOption zoneSelection, IExternalAttributeDefinition zoneKeyAttribute)
        {
            this.callbackHandler = callbackHandler;
            this.zoneSelection = zoneSelection;
            this.zoneKeyAttribute = zoneKeyAttribute;
        }

        /// <summary>
        /// Nothing is kept between calls: each call asks the handler again with the same selection
        /// and key attribute.
        /// </summary>
        public IEnumerable<AcZoneItem> GetModelItems()
        {
            return callbackHandler.GetZones(zoneSelection, zoneKeyAttribute);
        }
    }
}
