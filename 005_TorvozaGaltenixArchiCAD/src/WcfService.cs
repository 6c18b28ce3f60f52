/*
 * Answers requests from the database application to select things in the model. SelectRoomById
 * validates the current room configuration and loads the room by id. It then copies a
 * ParameterValue with the key attribute and the room's value into unmanaged memory and queues an
 * idle command with it. The queued callback frees that memory. The lookup and queueing run inside
 * DotNetDispatcher.ExecuteSafely, whose bool result and errMsg are returned to the caller.
 */
using System;
using System.ServiceModel;
using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using static Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.WCF;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// WCF uses one service object for all calls. GetInstance likewise keeps a single static
    /// instance.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfService : IDbToModelWcfProxy
    {
        private static WcfService serviceInstance;
        private readonly IGaltenixHandler cmdHandler;

        private WcfService(IGaltenixHandler handler)
        {
            cmdHandler = handler;
        }

        public static WcfService GetInstance(IGaltenixHandler dep)
        {
            // Only the first caller's handler is stored. A handler passed on later calls is
            // ignored.
            return serviceInstance ?? (serviceInstance = new WcfService(dep));
        }


        public bool SelectRoomById(int roomId, out string errMsg)
        {
            return DotNetDispatcher.ExecuteSafely(() =>
            {
                var roomConfiguration = cmdHandler.GetCurrentRoomConfiguration();
                if (!roomConfiguration.IsValid)
                {
                    throw new GaltenixException($"The Room<->Zone configuration (\"{roomConfiguration.Name}\") is not valid. Please set another one to be able to find a linked zone in the model.");
                }

                // Loads the configuration's attributes with the room, so the key attribute read
                // below is available. If several rows match, only the first is used.
                var room = CSProject.CurrentInstance.RoomBuilder.GetItemsByCondition("id", "=", roomId, roomConfiguration.AllGaltenixAttributes).FirstOrDefault();
                if (room == null)
                {
                    throw new GaltenixException("The specified room was not found in the database.\n\n" +
                                              "Please make sure that you are connected to the same project in ArchiCAD and in galteNix. " +
                                              "It could also happen that the room has just been deleted by somebody else.");
                }

                var queryParam = new ParameterValue(roomConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition.StringId,
                                           room.GetAttribute(roomConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition).StrValue);

                // This memory is not freed here. The lambda given to EnqueueIdleCommand frees it,
                // so it must stay valid until the queued SelectZone command has used it.
                // StructureToPtr is passed false because freshly allocated memory holds no earlier
                // structure to release.
                var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ParameterValue)));
                Marshal.StructureToPtr(queryParam, ptr, false);
                cmdHandler.EnqueueIdleCommand(IdleCommand.SelectZone, ptr, (IntPtr p) => Marshal.FreeHGlobal(p));
            }, out errMsg);
        }

        public bool SelectOccurrenceByRoomAndArticle(int roomId, int articleId, out string errMsg)
        {
            throw new NotSupportedException();
        }

        public bool SelectOccurrenceByQuantityId(int roomId, int articleId, int quantityId, out string errMsg)
        {
            throw new NotSupportedException();
        }
    }
}
