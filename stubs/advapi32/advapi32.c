/*
 * Stand-in for the Windows service control manager's entry points in advapi32.dll, which don't
 * exist off Windows. It holds only the calls the service library's ServiceManager makes; each
 * reports success and changes nothing. Built into bin/libadvapi32.so.
 */
#include <stdint.h>

typedef void *SC_HANDLE;

/* Any non-null value stands for an open handle. */
static char manager, service;

SC_HANDLE OpenSCManagerW(const uint16_t *machine, const uint16_t *database, uint32_t access)
{
    return &manager;
}

SC_HANDLE OpenServiceW(SC_HANDLE scManager, const uint16_t *name, uint32_t access)
{
    return &service;
}

int ChangeServiceConfigW(SC_HANDLE s, uint32_t type, uint32_t start, uint32_t error, const uint16_t *path,
                         const uint16_t *group, uint32_t *tag, const uint16_t *deps, const uint16_t *user,
                         const uint16_t *password, const uint16_t *display)
{
    return 1;
}

int ChangeServiceConfig2W(SC_HANDLE s, uint32_t level, void *info)
{
    return 1;
}

int SetServiceObjectSecurity(SC_HANDLE s, uint32_t information, void *descriptor)
{
    return 1;
}

int StartServiceW(SC_HANDLE s, uint32_t argc, const uint16_t **argv)
{
    return 1;
}

int CloseServiceHandle(SC_HANDLE s)
{
    return 1;
}
