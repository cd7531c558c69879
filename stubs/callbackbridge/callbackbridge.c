/*
 * Stand-in for the native callback bridge velnotec.SpeedTrace.CallbackAPI.PreliminaryTestC.dll
 * that 002_AppInterop's TraceNative calls (TraceSession.cs): it loads a callback library, says
 * whether the library exports a function, and frees it again, over dlopen/dlsym/dlclose.
 * BOOL results are 4-byte ints, as the default bool marshalling expects.
 */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>

int InitWithDLL(const char *dllName, uint64_t *hHandle)
{
    void *handle = dlopen(dllName, RTLD_NOW | RTLD_LOCAL);
    *hHandle = (uint64_t)(uintptr_t)handle;
    return handle != NULL;
}

int IsFunctionOK(const char *funcName, uint64_t hHandle)
{
    if (hHandle == 0)
        return 0;
    return dlsym((void *)(uintptr_t)hHandle, funcName) != NULL;
}

void FreeLibrary(uint64_t hHandle)
{
    if (hHandle != 0)
        dlclose((void *)(uintptr_t)hHandle);
}
