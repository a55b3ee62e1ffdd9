/* Stand-in for Windows' ntdll.dll, built as libntdll.so for Mono's DllImport("ntdll.dll").
   NtQueryInformationProcess answers ProcessBasicInformation (class 0) for the calling process
   only: Mono's process handles cannot be read here, so the handle is not looked at. */
#include <stdint.h>
#include <string.h>
#include <unistd.h>

int NtQueryInformationProcess(void *handle, int infoClass, intptr_t *info, int length, int *returnLength)
{
    if (infoClass != 0)
        return (int)0xC0000003; /* STATUS_INVALID_INFO_CLASS */
    if (length < (int)(6 * sizeof(intptr_t)))
        return (int)0xC0000004; /* STATUS_INFO_LENGTH_MISMATCH */
    memset(info, 0, length);
    info[4] = getpid();
    info[5] = getppid();
    *returnLength = 6 * sizeof(intptr_t);
    return 0;
}
