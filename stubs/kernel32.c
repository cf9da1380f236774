/*
 * Stand-in for the few Windows kernel32 functions that Velmetor calls, for machines without
 * Windows. Mono reaches it through the dllmap in OOSysUtils.dll.config; on Windows the real
 * kernel32 answers. Answers are computed from this machine: uname for the version,
 * /sys/class/power_supply for the battery.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/utsname.h>

typedef struct {
    uint32_t dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
    uint16_t szCSDVersion[128];
    uint16_t wServicePackMajor, wServicePackMinor, wSuiteMask;
    uint8_t wProductType, wReserved;
} OSVERSIONINFOEXW;

typedef struct {
    uint8_t ACLineStatus, BatteryFlag, BatteryLifePercent, SystemStatusFlag;
    uint32_t BatteryLifeTime, BatteryFullLifeTime;
} SYSTEM_POWER_STATUS;

#define VER_NT_WORKSTATION 1
#define VER_PLATFORM_WIN32_NT 2
#define PRODUCT_UNDEFINED 0
#define NO_SYSTEM_BATTERY 128
#define UNKNOWN 255
#define ES_CONTINUOUS 0x80000000u

/* The kernel's release, e.g. 6.1.0 of "6.1.0-18-amd64", stands for major, minor and build. */
int GetVersionExW(OSVERSIONINFOEXW *info)
{
    struct utsname name;
    unsigned major = 0, minor = 0, build = 0;
    if (info == NULL || uname(&name) != 0)
        return 0;
    sscanf(name.release, "%u.%u.%u", &major, &minor, &build);
    memset((char *)info + sizeof(uint32_t), 0, sizeof(*info) - sizeof(uint32_t));
    info->dwMajorVersion = major;
    info->dwMinorVersion = minor;
    info->dwBuildNumber = build;
    info->dwPlatformId = VER_PLATFORM_WIN32_NT;
    info->wProductType = VER_NT_WORKSTATION;
    return 1;
}

int GetVersionEx(OSVERSIONINFOEXW *info) { return GetVersionExW(info); }

/* No Windows product runs here. */
int GetProductInfo(uint32_t osMajor, uint32_t osMinor, uint32_t spMajor, uint32_t spMinor, uint32_t *productType)
{
    *productType = PRODUCT_UNDEFINED;
    return 1;
}

/* A power supply of type Battery makes a system battery; line power is not read. */
int GetSystemPowerStatus(SYSTEM_POWER_STATUS *status)
{
    DIR *dir = opendir("/sys/class/power_supply");
    struct dirent *entry;
    char path[512], value[32];
    memset(status, 0, sizeof(*status));
    status->ACLineStatus = UNKNOWN;
    status->BatteryFlag = NO_SYSTEM_BATTERY;
    status->BatteryLifePercent = UNKNOWN;
    status->BatteryLifeTime = status->BatteryFullLifeTime = 0xFFFFFFFFu;
    while (dir != NULL && (entry = readdir(dir)) != NULL) {
        FILE *file;
        snprintf(path, sizeof(path), "/sys/class/power_supply/%s/type", entry->d_name);
        if ((file = fopen(path, "r")) == NULL)
            continue;
        if (fgets(value, sizeof(value), file) != NULL && strncmp(value, "Battery", 7) == 0)
            status->BatteryFlag = 0;
        fclose(file);
    }
    if (dir != NULL)
        closedir(dir);
    return 1;
}

void *GetCurrentProcess(void) { return (void *)(intptr_t)-1; }

/* A 32-bit process on a 64-bit kernel would run under WOW64. */
int IsWow64Process(void *process, int *wow64)
{
    struct utsname name;
    *wow64 = sizeof(void *) == 4 && uname(&name) == 0 && strstr(name.machine, "64") != NULL;
    return 1;
}

/* The requested state is kept for the process; the call answers the state before it. */
static uint32_t executionState = ES_CONTINUOUS;

uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = executionState;
    if (flags != 0)
        executionState = flags;
    return previous;
}
