// Stand-in for the native ArchiCAD add-on (host program): it creates galteNix's COM class
// GaltenixHandler through IGaltenixHandler, hands it the ten native callbacks (RegisterCallbacks)
// and the idle callback (RegisterIdleCallbacks), answers them from zones and objects held as plain
// records, and runs the queued idle commands the way the add-on polls ExecuteIdleCommand.
// Arrays handed out (zones, objects, parameters) stay owned by the add-on: the handler destroys
// the elements' strings, the add-on frees the blocks on the next call or on Dispose.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.ArchiCAD;

namespace ArchiCAD
{
    /// <summary>A zone of the model: its guid, floor and parameters (ROOM_NUMBER, ROOM_NAME, ...).</summary>
    public class ZoneRecord
    {
        public string Guid = System.Guid.NewGuid().ToString();
        public int Floor;
        public bool IsEditable = true;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
    }

    /// <summary>A placed object (library part) of the model, with the zone it stands in.</summary>
    public class ObjectRecord
    {
        public string Guid = System.Guid.NewGuid().ToString();
        public string LibraryPartName;
        public string ZoneGuid;
        public int Floor;
        public bool IsEditable = true;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
    }

    public class ArchiCADAddOn : IDisposable
    {
        /// <summary>Pseudo-parameters the handler asks for besides the real ones.</summary>
        const string LibPartName = "__LIBPART_NAME__";

        /// <summary>Parameters every zone has; area, perimeter and height are computed (read-only).</summary>
        public static readonly ExternalParameter[] ZoneParameters =
        {
            new ExternalParameter { Id = "ROOM_NUMBER", Description = "Zone number", Group = "Zone" },
            new ExternalParameter { Id = "ROOM_NAME", Description = "Zone name", Group = "Zone" },
            new ExternalParameter { Id = "ROOM_AREA", Description = "Area", Group = "Zone", ReadOnly = true },
            new ExternalParameter { Id = "ROOM_PERIM", Description = "Perimeter", Group = "Zone", ReadOnly = true },
            new ExternalParameter { Id = "ROOM_HEIGHT", Description = "Height", Group = "Zone", ReadOnly = true },
            new ExternalParameter { Id = "__ZONE_USERDATA__", Description = "UserData", Group = "InternalData" },
        };

        public readonly List<ZoneRecord> Zones = new List<ZoneRecord>();
        public readonly List<ObjectRecord> Objects = new List<ObjectRecord>();
        public readonly List<string> Selection = new List<string>();
        public int CurrentFloor;

        // The delegates are kept here so that their function pointers stay callable.
        readonly List<Delegate> callbacks = new List<Delegate>();
        readonly List<IntPtr> handedOut = new List<IntPtr>();
        IntPtr[] pointers;

        /// <summary>A model with three zones on two floors and two objects in the first zone.</summary>
        public static ArchiCADAddOn SampleModel()
        {
            var addOn = new ArchiCADAddOn();
            addOn.Zones.Add(Zone("1.001", "Office", 0, 18.5));
            addOn.Zones.Add(Zone("1.002", "Meeting room", 0, 24));
            addOn.Zones.Add(Zone("2.001", "Storage", 1, 9.25));
            foreach (var part in new[] { "Desk 160", "Chair" })
                addOn.Objects.Add(new ObjectRecord { LibraryPartName = part, ZoneGuid = addOn.Zones[0].Guid, Params = { { "__OBJECT_INFO__", string.Empty }, { "__ZONE_USERDATA__", string.Empty } } });
            return addOn;
        }

        static ZoneRecord Zone(string number, string name, int floor, double area)
        {
            // Every zone made here gets a perimeter of 18 and a height of 2.7, and its area is
            // whatever number the caller passes, whereas ArchiCAD measures a zone's area,
            // perimeter and height from the zone's own geometry.
            return new ZoneRecord
            {
                Floor = floor,
                Params =
                {
                    { "ROOM_NUMBER", number }, { "ROOM_NAME", name }, { "ROOM_AREA", area.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { "ROOM_PERIM", "18" }, { "ROOM_HEIGHT", "2.7" }, { "__ZONE_USERDATA__", string.Empty }
                }
            };
        }

        /// <summary>Registers the ten callbacks in the order of IGaltenixHandler.RegisterCallbacks, and the SelectZone idle callback.</summary>
        public void Register(IGaltenixHandler handler)
        {
            handler.RegisterCallbacks(Pointers[0], Pointers[1], Pointers[2], Pointers[3], Pointers[4],
                                      Pointers[5], Pointers[6], Pointers[7], Pointers[8], Pointers[9]);
            handler.RegisterIdleCallbacks(Pointers[10]);
        }

        /// <summary>Function pointers of the callbacks, made once and kept callable.</summary>
        IntPtr[] Pointers
        {
            get
            {
                return pointers ?? (pointers = new[]
                {
                    Ptr(new GetZoneParametersDelegate(GetZoneParameters)),
                    Ptr(new GetObjectParametersCallbackDelegate(GetObjectParameters)),
                    Ptr(new GetParamsCallbackDelegate(GetParams)),
                    Ptr(new SetSingleParameterDelegate(SetSingleParameter)),
                    Ptr(new SetParamsCallbackDelegate(SetParams)),
                    Ptr(new GetZonesCallbackDelegate(GetZones)),
                    Ptr(new GetObjectsInRoomCallbackDelegate(GetObjectsInRoom)),
                    Ptr(new GetElementLinkInfoDelegate(GetElementLinkInfo)),
                    Ptr(new GetObjectsCallbackDelegate(GetObjects)),
                    Ptr(new SelectObjectsCallbackDelegate(SelectObjects)),
                    Ptr(new GenericCallbackDelegate(SelectZone))
                });
            }
        }

        /// <summary>The zone parameters callback, as handed to RegisterCallbacks.</summary>
        public IntPtr ZoneParametersCallback { get { return Pointers[0]; } }

        /// <summary>
        /// A callback handler over the same callbacks as the registered GaltenixHandler's, for
        /// running the handler's dialogs' logic without their WPF windows.
        /// </summary>
        public ACCallbackHandler CallbackHandler
        {
            get { return new ACCallbackHandler(Pointers[1], Pointers[2], Pointers[3], Pointers[4], Pointers[5], Pointers[7], Pointers[6], Pointers[8], Pointers[9]); }
        }

        /// <summary>What the add-on does on idle: runs queued commands until none is left or one fails.</summary>
        public int RunIdleCommands(IGaltenixHandler handler, out string errMsg)
        {
            int count = 0;
            errMsg = string.Empty;
            while (true)
            {
                bool ok = handler.ExecuteIdleCommand(out bool toBeExecuted, out errMsg);
                if (!toBeExecuted) return count;
                if (!ok) return -1;
                count++;
            }
        }

        IntPtr Ptr(Delegate callback)
        {
            callbacks.Add(callback);
            return Marshal.GetFunctionPointerForDelegate(callback);
        }

        // ---- callbacks ----

        bool GetZoneParameters(IntPtr outParamsPtr, IntPtr outParamsCountPtr, IntPtr errDescPtr)
        {
            HandOut(ZoneParameters, outParamsPtr, outParamsCountPtr);
            return true;
        }

        bool GetObjectParameters(string objGuid, IntPtr parametersListPtr, IntPtr itemsNumPtr, IntPtr errDescPtr)
        {
            // An empty guid asks for the parameters of all objects.
            IEnumerable<ObjectRecord> objects = Objects;
            if (!string.IsNullOrEmpty(objGuid))
            {
                objects = Objects.Where(o => o.Guid == objGuid).ToList();
                if (!objects.Any()) return Fail(errDescPtr, "Object " + objGuid + " not found.");
            }
            var parameters = objects.SelectMany(o => o.Params.Keys).Distinct()
                                    .Select(id => new ExternalParameter { Id = id, Description = id, Group = "Object" }).ToArray();
            HandOut(parameters, parametersListPtr, itemsNumPtr);
            return true;
        }

        bool GetParams(string elemGuid, ParameterValue[] parameters, int paramsCount, IntPtr errDescPtr)
        {
            if (!TryFind(elemGuid, out var values, out var libPart, out bool editable))
                return Fail(errDescPtr, "Element " + elemGuid + " not found.");
            for (int i = 0; i < paramsCount; i++)
            {
                string name = parameters[i].ParamName;
                bool defined = name == LibPartName ? libPart != null : values.ContainsKey(name);
                parameters[i].Value = name == LibPartName ? libPart ?? string.Empty : defined ? values[name] : string.Empty;
                parameters[i].IsDefined = defined;
                parameters[i].IsEditable = defined && editable && name != LibPartName && !IsReadOnly(name);
            }
            return true;
        }

        bool SetSingleParameter(string elemGuid, ParameterValue parameter, out bool isParamTypeChanged, out bool isParamValueChanged, IntPtr errDescPtr)
        {
            isParamTypeChanged = false;
            isParamValueChanged = false;
            if (!TryFind(elemGuid, out var values, out _, out bool editable))
                return Fail(errDescPtr, "Element " + elemGuid + " not found.");
            if (!values.ContainsKey(parameter.ParamName) || !editable || IsReadOnly(parameter.ParamName))
                return Fail(errDescPtr, "Parameter " + parameter.ParamName + " can not be set.");
            isParamValueChanged = values[parameter.ParamName] != parameter.Value;
            values[parameter.ParamName] = parameter.Value ?? string.Empty;
            return true;
        }

        bool SetParams(string elemGuid, ParameterValue[] parameters, int paramsCount, IntPtr errDescPtr)
        {
            if (!TryFind(elemGuid, out var values, out _, out bool editable))
                return Fail(errDescPtr, "Element " + elemGuid + " not found.");
            for (int i = 0; i < paramsCount; i++)
            {
                string name = parameters[i].ParamName;
                parameters[i].IsDefined = values.ContainsKey(name);
                parameters[i].IsEditable = parameters[i].IsDefined && editable && !IsReadOnly(name);
                if (parameters[i].IsEditable)
                    values[name] = parameters[i].Value ?? string.Empty;
            }
            return true;
        }

        bool GetZones(IntPtr elemsPtr, IntPtr itemsNumPtr, int option, string keyParamName, IntPtr errDescPtr)
        {
            IEnumerable<ZoneRecord> zones;
            switch ((GetZoneOption) option)
            {
                case GetZoneOption.AllInProject: zones = Zones; break;
                case GetZoneOption.CurrentFloor: zones = Zones.Where(z => z.Floor == CurrentFloor); break;
                case GetZoneOption.Selected: zones = Zones.Where(z => Selection.Contains(z.Guid)); break;
                default: return Fail(errDescPtr, "Unknown zone option " + option + ".");
            }
            HandOut(zones.Select(z => Info(z.Guid, z.Params, z.Params.TryGetValue("ROOM_NAME", out var n) ? n : string.Empty, keyParamName, z.IsEditable)).ToArray(),
                    elemsPtr, itemsNumPtr);
            return true;
        }

        bool GetObjectsInRoom(string zoneGuid, string keyParamName, IntPtr objectListPtr, IntPtr itemsNumPtr, IntPtr errDescPtr)
        {
            if (Zones.All(z => z.Guid != zoneGuid))
                return Fail(errDescPtr, "Zone " + zoneGuid + " not found.");
            HandOut(Objects.Where(o => o.ZoneGuid == zoneGuid).Select(o => Info(o, keyParamName)).ToArray(), objectListPtr, itemsNumPtr);
            return true;
        }

        bool GetElementLinkInfo(string elemGuid, string keyParamName, IntPtr elemInfoPtr, IntPtr errDescPtr)
        {
            var zone = Zones.FirstOrDefault(z => z.Guid == elemGuid);
            var obj = Objects.FirstOrDefault(o => o.Guid == elemGuid);
            if (zone == null && obj == null)
                return Fail(errDescPtr, "Element " + elemGuid + " not found.");
            AcElementInfo info = zone != null
                ? Info(zone.Guid, zone.Params, zone.Params.TryGetValue("ROOM_NAME", out var n) ? n : string.Empty, keyParamName, zone.IsEditable)
                : Info(obj, keyParamName);
            Marshal.StructureToPtr(info, elemInfoPtr, true);
            return true;
        }

        bool GetObjects(IntPtr elemsPtr, IntPtr itemsNumPtr, int option, string keyParamName, IntPtr errDescPtr)
        {
            IEnumerable<ObjectRecord> objects;
            switch ((GetObjectsOption) option)
            {
                case GetObjectsOption.AllInProject: objects = Objects; break;
                case GetObjectsOption.CurrentFloor: objects = Objects.Where(o => o.Floor == CurrentFloor); break;
                case GetObjectsOption.Selected: objects = Objects.Where(o => Selection.Contains(o.Guid)); break;
                case GetObjectsOption.SameLibraryPart:
                    var parts = Objects.Where(o => Selection.Contains(o.Guid)).Select(o => o.LibraryPartName).ToList();
                    objects = Objects.Where(o => parts.Contains(o.LibraryPartName));
                    break;
                default: return Fail(errDescPtr, "Unknown object option " + option + ".");
            }
            HandOut(objects.Select(o => Info(o, keyParamName)).ToArray(), elemsPtr, itemsNumPtr);
            return true;
        }

        bool SelectObjects(string[] objGuids, int objCount, string zoneGuid, IntPtr errDescPtr)
        {
            Selection.Clear();
            Selection.AddRange(objGuids.Take(objCount).Where(g => Objects.Any(o => o.Guid == g)));
            return true;
        }

        /// <summary>Idle command SelectZone: the parameter is a ParameterValue (key parameter and the room's key value).</summary>
        bool SelectZone(IntPtr param, IntPtr errDescPtr)
        {
            var query = (ParameterValue) Marshal.PtrToStructure(param, typeof(ParameterValue));
            var found = Zones.Where(z => z.Params.TryGetValue(query.ParamName, out var v) && v == query.Value).Select(z => z.Guid).ToList();
            if (found.Count == 0)
                return Fail(errDescPtr, "There is no zone linked to the room in the model.");
            Selection.Clear();
            Selection.AddRange(found);
            return true;
        }

        // ---- helpers ----

        static bool IsReadOnly(string paramName)
        {
            return ZoneParameters.Any(p => p.Id == paramName && p.ReadOnly);
        }

        bool TryFind(string guid, out Dictionary<string, string> values, out string libPart, out bool editable)
        {
            var zone = Zones.FirstOrDefault(z => z.Guid == guid);
            var obj = Objects.FirstOrDefault(o => o.Guid == guid);
            values = zone?.Params ?? obj?.Params;
            libPart = obj?.LibraryPartName;
            editable = zone?.IsEditable ?? obj?.IsEditable ?? false;
            return values != null;
        }

        static AcElementInfo Info(ObjectRecord o, string keyParamName)
        {
            return Info(o.Guid, o.Params, o.LibraryPartName, keyParamName, o.IsEditable, o.LibraryPartName);
        }

        static AcElementInfo Info(string guid, Dictionary<string, string> values, string name, string keyParamName, bool editable, string libPart = null)
        {
            bool defined = keyParamName == LibPartName ? libPart != null : keyParamName != null && values.ContainsKey(keyParamName);
            return new AcElementInfo
            {
                Guid = guid,
                Name = name ?? string.Empty,
                KeyParamValue = defined ? (keyParamName == LibPartName ? libPart : values[keyParamName]) : null,
                KeyParamName = keyParamName ?? string.Empty,
                IsKeyParamDefined = defined,
                IsEditable = editable
            };
        }

        /// <summary>Writes the elements into one unmanaged block, and its address and count into the two slots.</summary>
        void HandOut<T>(T[] items, IntPtr arrayPtrSlot, IntPtr countSlot) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(Math.Max(1, size * items.Length));
            for (int i = 0; i < items.Length; i++)
                Marshal.StructureToPtr(items[i], block + i * size, false);
            FreeHandedOut();
            handedOut.Add(block);
            Marshal.WriteIntPtr(arrayPtrSlot, block);
            Marshal.WriteInt32(countSlot, items.Length);
        }

        static bool Fail(IntPtr errDescPtr, string message)
        {
            var err = new ErrorDescription { ErrCode = ErrorCode.AddOnException, Message = message, CallStack = string.Empty };
            Marshal.StructureToPtr(err, errDescPtr, true);
            return false;
        }

        void FreeHandedOut()
        {
            handedOut.ForEach(Marshal.FreeHGlobal);
            handedOut.Clear();
        }

        public void Dispose()
        {
            FreeHandedOut();
        }
    }
}
