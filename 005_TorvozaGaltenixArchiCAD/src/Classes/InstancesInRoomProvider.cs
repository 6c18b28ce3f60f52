/*
 * Lists the objects inside a given zone by asking the ArchiCAD callback handler for them, passing
 * the StringId of the configured key object attribute. Each returned element info is wrapped in an
 * ACObjectItem bound to the same handler.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class InstancesInRoomProvider : IDependentModelItemsProvider<ACObjectItem, AcZoneItem>
    {
        private readonly ACCallbackHandler callbackHandler;
        private readonly IExternalAttributeDefinition keyObjectAttribute;

        public InstancesInRoomProvider(ACCallbackHandler callbackHandler, IExternalAttributeDefinition keyObjectAttribute)
        {
            this.callbackHandler = callbackHandler;
            this.keyObjectAttribute = keyObjectAttribute;
        }

        public IEnumerable<ACObjectItem> GetModelItems(AcZoneItem container)
        {
            // Select wraps lazily, so each enumeration of the result creates new ACObjectItem
            // objects.
            return callbackHandler.GetObjectsInRoom(container, keyObjectAttribute.StringId).Select(elemInfo => new ACObjectItem(callbackHandler, elemInfo));
        }
    }
}
