/*
 * Runs a native add-on callback with an unmanaged error buffer and turns a reported failure into a
 * .NET exception. Each overload allocates an ErrorDescription block and passes its pointer as the
 * callback's last argument. It reads the block back only when the returned ResultContainer says
 * the call failed, then frees it. Finally it either returns the container's Result or throws an
 * exception chosen by the error code. The overloads differ only in how many inputs they forward,
 * and the two-input one also appends the native call stack to generic errors.
 */
using System;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public static class AddOnDispatcher<TOutType>
    {
        public static TOutType InvokeCallbackSafely<TInType>(Func<TInType, IntPtr, ResultContainer> invokeCallbackFunc, TInType inParam)
        {
            var errDesc = new ErrorDescription();
            var size = Marshal.SizeOf(errDesc);
            // The buffer is sized from a default ErrorDescription and seeded with it, so the
            // native side receives an initialised structure. fDeleteOld is false because the
            // freshly allocated memory holds no earlier structure to release.
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(errDesc, ptr, false);
            var result = invokeCallbackFunc(inParam, ptr);
            // The structure is copied back only on failure. On success the default description is
            // kept and never inspected.
            if (!result.ExecutedSuccessfully)
                errDesc = (ErrorDescription)Marshal.PtrToStructure(ptr, typeof(ErrorDescription));
            // Freeing the block before the throw below keeps a reported failure from leaking it.
            Marshal.FreeHGlobal(ptr);
            if (!result.ExecutedSuccessfully)
            {
                // An error code of zero maps to AddOnException, the GaltenixException code maps to
                // GaltenixException, and any other code maps to a plain Exception carrying the
                // native message.
                if (errDesc.ErrCode == 0)
                    throw new AddOnException(errDesc.Message);
                else if (errDesc.ErrCode == ErrorCode.GaltenixException)
                    throw new GaltenixException(errDesc.Message);
                else
                    throw new Exception(errDesc.Message);
            }

            return result.Result;
        }

        public static TOutType InvokeCallbackSafely(Func<IntPtr, ResultContainer> invokeCallbackFunc)
        {
            var errDesc = new ErrorDescription();
            int size = Marshal.SizeOf(errDesc);
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(errDesc, ptr, false);
            var result = invokeCallbackFunc(ptr);
            if (!result.ExecutedSuccessfully)
                errDesc = (ErrorDescription)Marshal.PtrToStructure(ptr, typeof(ErrorDescription));
            Marshal.FreeHGlobal(ptr);
            if (!result.ExecutedSuccessfully)
            {
                if (errDesc.ErrCode == 0)
                    throw new AddOnException(errDesc.Message);
                else if (errDesc.ErrCode == ErrorCode.GaltenixException)
                    throw new GaltenixException(errDesc.Message);
                else
                    throw new Exception(errDesc.Message);
            }

            return result.Result;
        }

        public static TOutType InvokeCallbackSafely<TInType1, TInType2>(Func<TInType1, TInType2, IntPtr, ResultContainer> invokeCallbackFunc, TInType1 firstInParam, TInType2 secondInParam)
        {
            var errDesc = new ErrorDescription();
            var size = Marshal.SizeOf(errDesc);
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(errDesc, ptr, false);
            var result = invokeCallbackFunc(firstInParam, secondInParam, ptr);
            if (!result.ExecutedSuccessfully)
                errDesc = (ErrorDescription)Marshal.PtrToStructure(ptr, typeof(ErrorDescription));
            Marshal.FreeHGlobal(ptr);
            if (!result.ExecutedSuccessfully)
            {
                // This uses the same mapping as the other overloads, except that a plain Exception
                // here also carries the native call stack after the message.
                if (errDesc.ErrCode == 0)
                    throw new AddOnException(errDesc.Message);
                else if (errDesc.ErrCode == ErrorCode.GaltenixException)
                    throw new GaltenixException(errDesc.Message);
                else
                    throw new Exception(errDesc.Message + "\nThe ArchiCAD callstack: " + errDesc.CallStack);
            }

            return result.Result;
        }

        /// <summary>
        /// The callback returns this container. ExecutedSuccessfully steers the error handling
        /// above, and Result is handed back only when that flag is true. The one-argument
        /// constructor leaves Result at its default.
        /// </summary>
        public struct ResultContainer
        {
            public bool ExecutedSuccessfully;
            public TOutType Result;

            public ResultContainer(
                bool isNoError)
            {
                this.ExecutedSuccessfully = isNoError;
                this.Result = default(TOutType);
            }

            public ResultContainer(
                bool isNoError,
                TOutType res)
            {
                this.ExecutedSuccessfully = isNoError;
                this.Result = res;
            }
        }
    }
}
