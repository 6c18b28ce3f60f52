/*
 * Supplies the attribute definitions that ArchiCAD zones offer. A native function pointer given at
 * construction becomes a delegate. On the first request that delegate is called through
 * AddOnDispatcher to fill an array of ExternalParameter structures, and each one is copied into an
 * ACExternalAttributeDefinition. A user data definition is then appended, and the list is kept in
 * a field for later calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
    public class AcExternalRoomAttributeManager : IExternalAttributeManager
    {
        /// <summary>
        /// Stays null until the first GetAllExternalAttributeDefinitions call assigns it.
        /// </summary>
        private List<IExternalAttributeDefinition> attributeDefinitions;

        public AcExternalRoomAttributeManager(
            IntPtr getZoneParamsCallbackPtr)
        {
            // The pointer must refer to a native function matching GetZoneParametersDelegate's
            // signature. It is wrapped once here and reused for every query.
            GetCommonZoneParamsDelegate = (GetZoneParametersDelegate)Marshal.GetDelegateForFunctionPointer(getZoneParamsCallbackPtr, typeof(GetZoneParametersDelegate));
        }

        public bool SupportsAttributeCreation
        {
            get { return false; }
        }

        protected GetZoneParametersDelegate GetCommonZoneParamsDelegate { get; private set; }


        public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions()
        {
            // Once the list exists, later calls return it without calling native code again.
            if (attributeDefinitions != null)
                return attributeDefinitions;

            return AddOnDispatcher<List<IExternalAttributeDefinition>>.InvokeCallbackSafely((errDescPtr) =>
            {
                // Two out slots are allocated for the native side: one receives the array pointer
                // and the other the element count. Both are freed below whether or not the call
                // succeeded.
                var outParams = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
                var outParamsCount = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Int32)));
                bool isNoError = GetCommonZoneParamsDelegate(outParams, outParamsCount, errDescPtr);
                attributeDefinitions = new List<IExternalAttributeDefinition>();
                if (isNoError)
                {
                    int paramsCount = Marshal.ReadInt32(outParamsCount);
                    IntPtr outParamArray = Marshal.ReadIntPtr(outParams);
                    for (int inParamIndex = 0; inParamIndex < paramsCount; inParamIndex++)
                    {
                        // Each element is marshalled into a managed ExternalParameter, its
                        // unmanaged fields are released with DestroyStructure, and the pointer
                        // then advances by the structure size. For example, with three parameters
                        // of size s, the reads start at offsets 0, s and 2s.
                        attributeDefinitions.Add(new ACExternalAttributeDefinition((ExternalParameter)Marshal.PtrToStructure(outParamArray, typeof(ExternalParameter))));
                        Marshal.DestroyStructure(outParamArray, typeof(ExternalParameter));
                        outParamArray += Marshal.SizeOf(typeof(ExternalParameter));
                    }
                }
                Marshal.FreeHGlobal(outParamsCount);
                Marshal.FreeHGlobal(outParams);

                // The zone user data definition is appended after any native parameters, including
                // when the native call reported an error.
                attributeDefinitions.Add(new AcExternalUserDataAttributeDefinition());
                return new AddOnDispatcher<List<IExternalAttributeDefinition>>.ResultContainer(isNoError, attributeDefinitions);
            });
        }

        public void HandleNotFoundExternalAttribute(AttributeConfigurationElement element)
        {
        }
    }
}
