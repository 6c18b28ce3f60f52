using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD
{
    // Signatures of the native add-on's functions handed over as pointers (RegisterCallbacks,
    // RegisterIdleCallbacks, IRoomProvider). Each bool-returning callback reports failure through
    // its result and fills the ErrorDescription at errDescPtr.

    /// <summary>Zone parameters common to all zones: writes an ExternalParameter array pointer and its count into the two slots.</summary>
    public delegate bool GetZoneParametersDelegate(IntPtr outParamsPtr, IntPtr outParamsCountPtr, IntPtr errDescPtr);

    /// <summary>Parameters of an object (or the defaults for an empty guid): writes an ExternalParameter array pointer and its count.</summary>
    public delegate bool GetObjectParametersCallbackDelegate(string objGuid, IntPtr parametersListPtr, IntPtr itemsNumPtr, IntPtr errDescPtr);

    /// <summary>Fills the values of the named parameters of an element in place.</summary>
    public delegate bool GetParamsCallbackDelegate(string elemGuid, [In, Out] ParameterValue[] parameters, int paramsCount, IntPtr errDescPtr);

    /// <summary>Sets one parameter and tells whether its type and its value changed.</summary>
    public delegate bool SetSingleParameterDelegate(string elemGuid, ParameterValue parameter, out bool isParamTypeChanged, out bool isParamValueChanged, IntPtr errDescPtr);

    /// <summary>Sets the parameters and writes back into each entry whether it is defined and editable.</summary>
    public delegate bool SetParamsCallbackDelegate(string elemGuid, [In, Out] ParameterValue[] parameters, int paramsCount, IntPtr errDescPtr);

    /// <summary>Zones of the given GetZoneOption: writes an AcElementInfo array pointer and its count.</summary>
    public delegate bool GetZonesCallbackDelegate(IntPtr elemsPtr, IntPtr itemsNumPtr, int option, string keyParamName, IntPtr errDescPtr);

    /// <summary>Objects placed in a zone: writes an AcElementInfo array pointer and its count.</summary>
    public delegate bool GetObjectsInRoomCallbackDelegate(string zoneGuid, string keyParamName, IntPtr objectListPtr, IntPtr itemsNumPtr, IntPtr errDescPtr);

    /// <summary>Link information (key parameter value, editability) of one element, written into the AcElementInfo at elemInfoPtr.</summary>
    public delegate bool GetElementLinkInfoDelegate(string elemGuid, string keyParamName, IntPtr elemInfoPtr, IntPtr errDescPtr);

    /// <summary>Objects of the given GetObjectsOption: writes an AcElementInfo array pointer and its count.</summary>
    public delegate bool GetObjectsCallbackDelegate(IntPtr elemsPtr, IntPtr itemsNumPtr, int option, string keyParamName, IntPtr errDescPtr);

    /// <summary>Selects the objects in the model (and shows the zone).</summary>
    public delegate bool SelectObjectsCallbackDelegate(string[] objGuids, int objCount, string zoneGuid, IntPtr errDescPtr);

    /// <summary>An idle command's callback; it gets the queued parameter.</summary>
    public delegate bool GenericCallbackDelegate(IntPtr param, IntPtr errDescPtr);

    /// <summary>Receives the number of the room the zone is to be linked to.</summary>
    public delegate void LinkZoneToRoomId(string roomNumber);
}
