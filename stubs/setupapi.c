/*
 * Stand-in for setupapi.dll (Windows device enumeration) on Linux, mapped in by
 * ClassLib.dll.config. Caller: EnumSerial through Win32 (src/Win32.cs).
 * The serial ports are this machine's /sys/class/tty/ttyS<n> (present when it has a device
 * link), each with device path /dev/ttyS<n> and friendly name "Communications Port (COM<n+1>)".
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <stdio.h>
#include <unistd.h>
#include "common.h"

#define DIGCF_PRESENT 0x2
#define SPDRP_DEVICEDESC 0
#define SPDRP_FRIENDLYNAME 12

/* The layouts of Win32.Win32Guid, SetupDeviceInfoData, SetupDeviceInterfaceData and
   SetupDeviceInterfaceDetailData. */
typedef struct {
    uint32_t data1;
    uint16_t data2, data3;
    uint8_t data4[8];
} guid_t;

typedef struct {
    uint32_t cbSize;
    guid_t classGuid;
    uint32_t devInst;
    void *reserved;
} device_info_t;

typedef struct {
    uint32_t cbSize;
    guid_t interfaceClassGuid;
    uint32_t flags;
    void *reserved;
} interface_data_t;

typedef struct {
    uint32_t cbSize;
    uint8_t DevicePath[512];
} interface_detail_t;

typedef struct {
    int count;
    int port[256];
} device_set_t;

static int by_number(const void *a, const void *b)
{
    return *(const int *)a - *(const int *)b;
}

void *SetupDiGetClassDevsW(const guid_t *classGuid, const uint16_t *enumerator, void *parent, uint32_t flags)
{
    device_set_t *set = calloc(1, sizeof *set);
    DIR *dir = opendir("/sys/class/tty");
    struct dirent *e;
    while (dir && (e = readdir(dir)) && set->count < 256) {
        int n;
        char end, link[300];
        if (sscanf(e->d_name, "ttyS%d%c", &n, &end) != 1)
            continue;
        snprintf(link, sizeof link, "/sys/class/tty/%s/device", e->d_name);
        if ((flags & DIGCF_PRESENT) && access(link, F_OK) != 0)
            continue;
        set->port[set->count++] = n;
    }
    if (dir)
        closedir(dir);
    qsort(set->port, (size_t)set->count, sizeof(int), by_number);
    return set;
}

int SetupDiEnumDeviceInterfaces(device_set_t *set, void *deviceInfo, const guid_t *classGuid, uint32_t index,
                                interface_data_t *data)
{
    if (!set || index >= (uint32_t)set->count || !data)
        return 0;
    data->interfaceClassGuid = *classGuid;
    data->flags = 1; /* SPINT_ACTIVE */
    data->reserved = (void *)(intptr_t)(index + 1);
    return 1;
}

/* Writes text as UTF-16 with its terminator; the bytes needed go to *required. */
static int put_utf16(uint8_t *buffer, uint32_t size, const char *text, uint32_t *required)
{
    uint32_t n = (uint32_t)strlen(text);
    *required = (n + 1) * 2;
    if (!buffer || size < *required)
        return 0;
    for (uint32_t i = 0; i <= n; i++) {
        buffer[2 * i] = (uint8_t)text[i];
        buffer[2 * i + 1] = 0;
    }
    return 1;
}

int SetupDiGetDeviceInterfaceDetailW(device_set_t *set, const interface_data_t *data, interface_detail_t *detail,
                                     uint32_t size, uint32_t *required, device_info_t *info)
{
    intptr_t index = data ? (intptr_t)data->reserved - 1 : -1;
    if (!set || index < 0 || index >= set->count || !detail || size < 4)
        return 0;
    char path[64];
    snprintf(path, sizeof path, "/dev/ttyS%d", set->port[index]);
    uint32_t bytes;
    int ok = put_utf16(detail->DevicePath, size - 4 < 512 ? size - 4 : 512, path, &bytes);
    if (required)
        *required = 4 + bytes;
    if (ok && info) {
        info->classGuid = data->interfaceClassGuid;
        info->devInst = (uint32_t)set->port[index] + 1;
    }
    return ok;
}

int SetupDiGetDeviceRegistryPropertyW(device_set_t *set, const device_info_t *info, uint32_t property,
                                      void *regType, uint8_t *buffer, uint32_t size, uint32_t *required)
{
    if (!set || !info || info->devInst == 0)
        return 0;
    char text[64];
    if (property == SPDRP_FRIENDLYNAME)
        snprintf(text, sizeof text, "Communications Port (COM%u)", info->devInst);
    else if (property == SPDRP_DEVICEDESC)
        snprintf(text, sizeof text, "Communications Port");
    else
        return 0;
    uint32_t bytes;
    int ok = put_utf16(buffer, size, text, &bytes);
    if (required)
        *required = bytes;
    return ok;
}

int SetupDiDestroyDeviceInfoList(device_set_t *set)
{
    if (!set)
        return 0;
    free(set);
    return 1;
}
