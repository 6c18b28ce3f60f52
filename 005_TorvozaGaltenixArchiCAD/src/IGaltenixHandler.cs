/*
 * Declares the COM entry points that the native add-on calls. It takes native callback pointers,
 * opens dialogs for login, configuration, linking and synchronization, and queries link state for
 * zones and objects. It also starts and stops the WCF service and queues commands to run at idle
 * time. Most methods return false on failure and put the text in errMsg.
 */
using Torvoza.Galtenix.Addins.Classes;
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    [ComVisible(true)]
    [Guid("18C9E05E-5000-40F1-8E36-57B7111540E1")]
    public interface IGaltenixHandler : IConfigProvider
    {
        /// <summary>
        /// Each argument is a native function pointer passed as an untyped IntPtr. The native
        /// caller must therefore supply them in exactly this order, since nothing on the managed
        /// side checks their signatures.
        /// </summary>
        void RegisterCallbacks(
                IntPtr commonZoneParamsCallbackPtr,
                IntPtr getObjectParametersCallbackPtr,
                IntPtr getParamsCallbackPtr,
                IntPtr setSingleParameterCallbackPtr,
                IntPtr setParamsCallbackPtr,
                IntPtr getZonesCallbackPtr,
                IntPtr getObjectsInRoomCallbackPtr,
                IntPtr getSelectedZoneLinkInfoPtr,
                IntPtr getObjectsCallbackPtr,
                IntPtr selectObjectsCallbackPtr);

        bool OpenAttributeConfiguration(out string errMsg);

        bool OpenLoginDialog(out bool isConnected, out string errMsg);
        bool EnsureLoggedIn(out bool isConnected, out string errMsg);
        
        bool OpenSyncZonesDialog(out string syncResult, out string errMsg);
        /// <summary>
        /// Guid strings marshal as null-terminated ANSI char pointers.
        /// </summary>
        bool OpenSyncObjectsDialog([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string syncResult, out string errMsg);
        bool OpenSyncInstancesDialog([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string syncResult, out string errMsg);
        
        bool ShowLinkedZonesDialog(out string errMsg);
        bool ShowLinkedObjectsDialog([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string errMsg);
        bool OpenModelEquipmentDialog([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string errMsg);
        bool OpenLinkObjectsDialog([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string errMsg);
        bool OpenLinkRoomDialog([MarshalAs(UnmanagedType.LPStr)] string guid, bool newRoom, out string errMsg);
        bool OpenObjectConfiguration([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string errMsg);
        bool OpenOccurrenceConfiguration([MarshalAs(UnmanagedType.LPStr)] string objGuid, out string errMsg);
        bool TryGetLinkedRoomInfo([MarshalAs(UnmanagedType.LPStr)] string zoneGuid, out bool isLinked, out LinkedRoomInfo roomInfo, out string errMsg);
        /// <summary>
        /// SizeParamIndex = 1 makes objCount the length of objGuids, so the marshaller reads
        /// exactly objCount strings from the native array.
        /// </summary>
        bool TryGetLinkedArticleInfo([In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 1)] string[] objGuids, int objCount, 
            [MarshalAs(UnmanagedType.LPStr)] string defaultObjGuid, out bool isLinked, out LinkedObjectInfo articleInfo, out string errMsg);

        bool TryGetObjectConfigName(out string configName);
        bool TryGetRoomConfigName(out string configName);

        bool TryOpenRDSForSelectedZone(int roomId, out string errMsg);

        void StartWcfService();

        void StopWcfService();

        void RegisterIdleCallbacks(IntPtr selectZoneCallbackPtr);
        /// <summary>
        /// Hidden from COM, so only managed code can enqueue. Its Action&lt;IntPtr&gt; parameter is
        /// a managed delegate type.
        /// </summary>
        [ComVisible(false)]
        void EnqueueIdleCommand(IdleCommand commandId, IntPtr param, Action<IntPtr> cleaningAction);
        /// <summary>
        /// toBeExecuted is an out flag separate from the bool result, which reports success and
        /// leaves errMsg set on failure.
        /// </summary>
        bool ExecuteIdleCommand(out bool toBeExecuted, out string errMsg);
    }
}
