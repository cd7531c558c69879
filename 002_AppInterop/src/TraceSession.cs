/*
 * Wraps a handle to a native library. Initialize has the native side load a DLL and keeps the
 * handle it returns, CheckFunction asks whether a named function is available through that handle,
 * and the finalizer frees the handle. Call Initialize first, or CheckFunction is passed a zero
 * handle.
 */
using System;

namespace App.Interop
{
    public class TraceSession
    {
        /// <summary>
        /// Zero means nothing is loaded, and the finalizer then skips freeing.
        /// </summary>
        private UInt64 dllHandle;
        public TraceSession()
        {
            dllHandle = 0;
        }
        ~TraceSession() 
        {
            if (dllHandle != 0)
            {
                TraceNative.FreeLibrary(dllHandle);
            }
        }
        

        unsafe public bool Initialize(string dllPath)
        {
            bool loadResult = false;
            ulong tmpHandle = 0;
            loadResult = TraceNative.InitWithDLL(dllPath, &tmpHandle);
            // The handle is kept whatever loadResult says.
            dllHandle = tmpHandle;
            return loadResult;
        }
        public bool CheckFunction(string functionName)
        {
            bool FindResult = false;
            FindResult = TraceNative.IsFunctionOK(functionName, dllHandle);
            return FindResult;
        }
    }
    public class TraceNative
    {
        /// <summary>
        /// The native side writes the handle through this pointer as a plain 64-bit integer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("velnotec.SpeedTrace.CallbackAPI.PreliminaryTestC.dll", EntryPoint = "InitWithDLL")]
        unsafe public static extern bool InitWithDLL(string dllName, UInt64* hHandle);

        [System.Runtime.InteropServices.DllImport("velnotec.SpeedTrace.CallbackAPI.PreliminaryTestC.dll", EntryPoint = "IsFunctionOK")]
        public static extern bool IsFunctionOK(string funcName, UInt64 hHandle);

        [System.Runtime.InteropServices.DllImport("velnotec.SpeedTrace.CallbackAPI.PreliminaryTestC.dll", EntryPoint = "FreeLibrary")]
        public static extern void FreeLibrary(UInt64 hHandle);

    }
}
