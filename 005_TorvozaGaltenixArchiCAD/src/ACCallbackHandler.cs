/*
 * Turns native function pointers into managed delegates and exposes them as element, zone and
 * parameter queries and updates. Each public method hands AddOnDispatcher<T>.InvokeCallbackSafely
 * either a lambda or a private *Safer method. That callee receives an error-description pointer,
 * calls one native delegate, and wraps the returned success flag and value in a ResultContainer.
 * Calls that return lists allocate unmanaged slots for an array address and an item count, copy
 * each native element into managed memory, and then release the slots. Zone and object items built
 * from the results keep a reference to this handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Serves as the model-methods provider for both zones and objects, through explicit
    /// GetModelItems implementations that sit beside the public methods.
    /// </summary>
    public class ACCallbackHandler : IModelMethodsProvider<AcZoneItem>,
        IModelMethodsProvider<ACObjectItem>

    {
        /// <summary>
        /// Each pointer is matched to a delegate type only by its position, so callers must pass
        /// them in this parameter order, which differs from the assignment order below.
        /// </summary>
        internal ACCallbackHandler(IntPtr getObjectParametersCallbackPtr,
            IntPtr getParamsCallbackPtr, IntPtr setSingleParameterCallbackPtr, IntPtr setParamsCallbackPtr,
            IntPtr getZonesCallbackPtr, IntPtr getSelectedZoneLinkInfoPtr, IntPtr getObjectsInRoomCallbackPtr,
            IntPtr getObjectsCallbackPtr, IntPtr selectObjectsCallbackPtr)
        {
            GetParamsCallback = (GetParamsCallbackDelegate) Marshal.GetDelegateForFunctionPointer(getParamsCallbackPtr,
                typeof(GetParamsCallbackDelegate));
            GetZonesCallback =
                (GetZonesCallbackDelegate) Marshal.GetDelegateForFunctionPointer(getZonesCallbackPtr,
                    typeof(GetZonesCallbackDelegate));
            GetElementLinkInfoCallback = (GetElementLinkInfoDelegate) Marshal.GetDelegateForFunctionPointer(
                getSelectedZoneLinkInfoPtr, typeof(GetElementLinkInfoDelegate));
            SetSingleParameterCallback =
                (SetSingleParameterDelegate) Marshal.GetDelegateForFunctionPointer(setSingleParameterCallbackPtr,
                    typeof(SetSingleParameterDelegate));
            SetParametersCallback = (SetParamsCallbackDelegate) Marshal.GetDelegateForFunctionPointer(
                setParamsCallbackPtr, typeof(SetParamsCallbackDelegate));
            GetObjectParametersCallback =
                (GetObjectParametersCallbackDelegate) Marshal.GetDelegateForFunctionPointer(
                    getObjectParametersCallbackPtr, typeof(GetObjectParametersCallbackDelegate));

            GetObjectsInRoomCallback =
                (GetObjectsInRoomCallbackDelegate) Marshal.GetDelegateForFunctionPointer(getObjectsInRoomCallbackPtr,
                    typeof(GetObjectsInRoomCallbackDelegate));

            GetObjectsCallback = (GetObjectsCallbackDelegate) Marshal.GetDelegateForFunctionPointer(getObjectsCallbackPtr,
                typeof(GetObjectsCallbackDelegate));

            SelectObjectsCallback =
                (SelectObjectsCallbackDelegate) Marshal.GetDelegateForFunctionPointer(selectObjectsCallbackPtr,
                    typeof(SelectObjectsCallbackDelegate));
        }




        /// <summary>
        /// These properties are assigned only in the constructor and hold the native entry points
        /// that every method below calls.
        /// </summary>
        private GetParamsCallbackDelegate GetParamsCallback { get; set; }
        private GetZonesCallbackDelegate GetZonesCallback { get; set; }
        private GetElementLinkInfoDelegate GetElementLinkInfoCallback { get; set; }
        private SetSingleParameterDelegate SetSingleParameterCallback { get; set; }
        private SetParamsCallbackDelegate SetParametersCallback { get; set; }
        private GetObjectParametersCallbackDelegate GetObjectParametersCallback { get; set; }
        private GetObjectsInRoomCallbackDelegate GetObjectsInRoomCallback { get; set; }
        private GetObjectsCallbackDelegate GetObjectsCallback { get; set; }
        private SelectObjectsCallbackDelegate SelectObjectsCallback { get; set; }

        /// <summary>
        /// Sends one parameter value to the native side and turns its two out flags into a status.
        /// </summary>
        public SingleExternalParamStatus SetSingleParameter(string guid, ParameterValue parameter)
        {
            return
                AddOnDispatcher<SingleExternalParamStatus>.InvokeCallbackSafely(
                    (paramGuid, param, errDescPtr) =>
                    {
                        var res = SetSingleParameterCallback(paramGuid, param, out bool isParamTypeChanged,
                            out bool isParamValueChanged, errDescPtr);
                        // A type change takes precedence over a value change. Both flags false
                        // gives NothingChanged, only the value flag gives ValueChanged, and both
                        // flags true gives TypeChanged.
                        var status = !isParamTypeChanged && !isParamValueChanged
                            ? SingleExternalParamStatus.NothingChanged
                            : isParamTypeChanged
                                ? SingleExternalParamStatus.TypeChanged
                                : SingleExternalParamStatus.ValueChanged;
                        return new AddOnDispatcher<SingleExternalParamStatus>.ResultContainer(res, status);
                    }, guid, parameter);
        }

        /// <summary>
        /// The native call receives the array and its length, and the same array instance is
        /// returned as the value. A null array fails at paramsToSet.Length.
        /// </summary>
        public ParameterValue[] SetParameters(string elemGuid, ParameterValue[] elemParamsToSet)
        {
            return AddOnDispatcher<ParameterValue[]>.InvokeCallbackSafely((guid, paramsToSet, errDesc) =>
                    new AddOnDispatcher<ParameterValue[]>.ResultContainer(
                        SetParametersCallback(guid, paramsToSet, paramsToSet.Length, errDesc), paramsToSet),
                elemGuid, elemParamsToSet);
        }


        /// <summary>
        /// keyParameter is dereferenced for StringId before dispatch, so a null argument throws
        /// here and never reaches the native side.
        /// </summary>
        public AcZoneItem[] GetZones(GetZoneOption option, IExternalAttributeDefinition keyParameter)
        {
            return AddOnDispatcher<AcZoneItem[]>.InvokeCallbackSafely(GetZonesSafer, option, keyParameter.StringId);
        }


        /// <summary>
        /// Builds one ParameterValue per requested name with an empty value, passes these to the
        /// native side as the buffer to fill, and returns those same objects.
        /// </summary>
        public ParameterValue[] GetParameters(string elemGuid, string[] paramNames)
        {
            return AddOnDispatcher<ParameterValue[]>.InvokeCallbackSafely((guid, names, errDescPtr) =>
            {
                var parameters = names.Select(n => new ParameterValue(n, string.Empty)).ToArray();
                var res = GetParamsCallback(guid, parameters, names.Length, errDescPtr);
                return new AddOnDispatcher<ParameterValue[]>.ResultContainer(res, parameters);
            }, elemGuid, paramNames);
        }


        /// <summary>
        /// Allocates one pointer-sized slot, into which the native call writes the array address,
        /// and one int slot for the item count. The elements are read at a stride of
        /// SizeOf(AcElementInfo). For example, with 3 items the reads happen at base, base+size and
        /// base+2*size.
        /// </summary>
        private AddOnDispatcher<AcZoneItem[]>.ResultContainer GetZonesSafer(GetZoneOption opt, string key,
            IntPtr errDescPtr)
        {
            var elemsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            var itemsNumPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
            var res = GetZonesCallback(elemsPtr, itemsNumPtr, (int) opt, key, errDescPtr);
            // Starts as an empty array, so a failed call yields an empty result rather than null.
            AcZoneItem[] items = { };
            if (res)
            {
                var itemsNum = Marshal.ReadInt32(itemsNumPtr);
                var elemPtr = Marshal.ReadIntPtr(elemsPtr);
                items = new AcZoneItem[itemsNum];
                for (var i = 0; i < itemsNum; i++)
                {
                    var struc = (AcElementInfo) Marshal.PtrToStructure(elemPtr, typeof(AcElementInfo));
                    items[i] = new AcZoneItem(this, struc);
                    // The managed copy is already made, so DestroyStructure can release the memory
                    // that the unmanaged element's fields point to.
                    Marshal.DestroyStructure(elemPtr, typeof(AcElementInfo));
                    elemPtr += Marshal.SizeOf(typeof(AcElementInfo));
                }
            }

            // The two slots are freed whether or not the call succeeded.
            Marshal.FreeHGlobal(itemsNumPtr);
            Marshal.FreeHGlobal(elemsPtr);
            return new AddOnDispatcher<AcZoneItem[]>.ResultContainer(res, items);
        }

        /// <summary>
        /// Marshals a default AcElementInfo into a fresh unmanaged buffer for the native side to
        /// fill. The buffer is copied back only on success, so a failure returns the default
        /// struct.
        /// </summary>
        public AcElementInfo GetElementLinkInfo(string elemGuid, string keyParamName)
        {
            return AddOnDispatcher<AcElementInfo>.InvokeCallbackSafely((guid, key, errDescPtr) =>
            {
                var struc = new AcElementInfo();
                var strucPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(AcElementInfo)));
                // Passes false because the buffer is newly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(struc, strucPtr, false);
                var res = GetElementLinkInfoCallback(guid, key, strucPtr, errDescPtr);
                if (res)
                    struc = (AcElementInfo) Marshal.PtrToStructure(strucPtr, typeof(AcElementInfo));
                Marshal.FreeHGlobal(strucPtr);
                return new AddOnDispatcher<AcElementInfo>.ResultContainer(res, struc);
            }, elemGuid, keyParamName);
        }

        /// <summary>
        /// Uses the dispatcher overload that takes only the error pointer, and the lambda captures
        /// objGuid directly.
        /// </summary>
        public IEnumerable<ExternalParameter> GetObjectParameters(string objGuid)
        {
            return AddOnDispatcher<IEnumerable<ExternalParameter>>.InvokeCallbackSafely(errDescPtr =>
            {
                var itemsNumPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
                var parametersListPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                var parameters = new List<ExternalParameter>();
                var res = GetObjectParametersCallback(objGuid, parametersListPtr, itemsNumPtr, errDescPtr);
                if (res)
                {
                    // The count is read only after success, because the slots hold nothing
                    // meaningful when the call fails.
                    var itemsNum = Marshal.ReadInt32(itemsNumPtr);
                    var structPtr = Marshal.ReadIntPtr(parametersListPtr);
                    for (var i = 0; i < itemsNum; i++)
                    {
                        var par = (ExternalParameter) Marshal.PtrToStructure(structPtr, typeof(ExternalParameter));
                        parameters.Add(par);
                        Marshal.DestroyStructure(structPtr, typeof(ExternalParameter));
                        structPtr += Marshal.SizeOf(typeof(ExternalParameter));
                    }
                }

                Marshal.FreeHGlobal(itemsNumPtr);
                Marshal.FreeHGlobal(parametersListPtr);
                return new AddOnDispatcher<IEnumerable<ExternalParameter>>.ResultContainer(res,
                    parameters);
            });
        }

        /// <summary>
        /// Only the room's Guid crosses to the native side, and the filtering is done in
        /// GetObjectsInRoomSafer.
        /// </summary>
        public IEnumerable<AcElementInfo> GetObjectsInRoom(ACExternalItem room, string keyAttributeName)
        {
            return AddOnDispatcher<IEnumerable<AcElementInfo>>.InvokeCallbackSafely(GetObjectsInRoomSafer, room.Guid,
                keyAttributeName);
        }

        IEnumerable<AcZoneItem> IModelMethodsProvider<AcZoneItem>.GetModelItems(IConvertible option,
            IExternalAttributeDefinition keyAttribute)
        {
            // The cast requires option to actually hold a GetZoneOption value. It is not a
            // conversion through IConvertible.
            return GetZones((GetZoneOption) option, keyAttribute);
        }

        IEnumerable<ACObjectItem> IModelMethodsProvider<ACObjectItem>.GetModelItems(IConvertible option,
            IExternalAttributeDefinition keyAttribute)
        {
            // The option is cast to int and passed to the native call as a number.
            return AddOnDispatcher<IEnumerable<ACObjectItem>>.InvokeCallbackSafely(GetACObjectsSafer, (int) option,
                keyAttribute.StringId);
        }

        /// <summary>
        /// Follows the same slot-and-stride pattern as GetZonesSafer but keeps only elements whose
        /// IsKeyParamDefined is set. For example, 5 native elements of which 2 have the key defined
        /// yield a list of 2.
        /// </summary>
        private AddOnDispatcher<IEnumerable<AcElementInfo>>.ResultContainer GetObjectsInRoomSafer(string guid,
            string keyParamName, IntPtr errDescPtr)
        {
            var itemsNumPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
            var objectListPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            var objects = new List<AcElementInfo>();
            var res = GetObjectsInRoomCallback(guid, keyParamName, objectListPtr, itemsNumPtr, errDescPtr);
            if (res)
            {
                var itemsNum = Marshal.ReadInt32(itemsNumPtr);
                var structPtr = Marshal.ReadIntPtr(objectListPtr);
                for (var i = 0; i < itemsNum; i++)
                {
                    var estruc = (AcElementInfo) Marshal.PtrToStructure(structPtr, typeof(AcElementInfo));
                    if (estruc.IsKeyParamDefined)
                        objects.Add(estruc);
                    // Skipped elements are destroyed as well, so every element read is released
                    // whether or not it is kept.
                    Marshal.DestroyStructure(structPtr, typeof(AcElementInfo));
                    structPtr += Marshal.SizeOf(typeof(AcElementInfo));
                }
            }

            Marshal.FreeHGlobal(itemsNumPtr);
            Marshal.FreeHGlobal(objectListPtr);
            return new AddOnDispatcher<IEnumerable<AcElementInfo>>.ResultContainer(res, objects);
        }

        /// <summary>
        /// Mirrors GetZonesSafer but wraps each element in an ACObjectItem and collects the results
        /// in a list.
        /// </summary>
        private AddOnDispatcher<IEnumerable<ACObjectItem>>.ResultContainer GetACObjectsSafer(int optNum, string keyName,
            IntPtr errDescPtr)
        {
            var elemsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
            var itemsNumPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
            var res = GetObjectsCallback(elemsPtr, itemsNumPtr, optNum, keyName, errDescPtr);
            var objects = new List<ACObjectItem>();
            if (res)
            {
                var itemsNum = Marshal.ReadInt32(itemsNumPtr);
                var elemPtr = Marshal.ReadIntPtr(elemsPtr);
                for (var i = 0; i < itemsNum; i++)
                {
                    var struc = (AcElementInfo) Marshal.PtrToStructure(elemPtr, typeof(AcElementInfo));
                    objects.Add(new ACObjectItem(this, struc));
                    Marshal.DestroyStructure(elemPtr, typeof(AcElementInfo));
                    elemPtr += Marshal.SizeOf(typeof(AcElementInfo));
                }
            }

            Marshal.FreeHGlobal(itemsNumPtr);
            Marshal.FreeHGlobal(elemsPtr);
            return new AddOnDispatcher<IEnumerable<ACObjectItem>>.ResultContainer(res, objects);
        }

        public bool SelectObjectsInModel(IEnumerable<string> objectGuids, string zoneGuidStr)
        {
            return AddOnDispatcher<bool>.InvokeCallbackSafely(
                (IEnumerable<string> objGuids, string zoneGuid, IntPtr errDescPtr) =>
                {
                    // Builds the array from the captured objectGuids, the same sequence the
                    // dispatcher receives as objGuids, and passes its length alongside it.
                    var guidsArray = objectGuids.ToArray();
                    var res = SelectObjectsCallback(guidsArray, guidsArray.Length, zoneGuid, errDescPtr);
                    // The native success flag serves as both the status and the returned value.
                    return new AddOnDispatcher<bool>.ResultContainer(res, res);
                }, objectGuids, zoneGuidStr);
        }

        /// <summary>
        /// Makes no native call and always reports success. The same holds for EndTransaction.
        /// </summary>
        public bool BeginTransaction(string header)
        {
            return true;
        }

        public bool EndTransaction()
        {
            return true;
        }
    }
}
