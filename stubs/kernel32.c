/*
 * Stand-in for the three kernel32.dll functions that WindowsInfo calls (GetVersionEx,
 * GetNativeSystemInfo, GetSystemInfo), for Mono on Linux, where there is no kernel32.
 * Agilent.B1500.InterOpModels.dll.config maps kernel32.dll to this library. The records are
 * filled from uname(): an NT platform with the kernel's version numbers, and the Windows code
 * of the machine's processor architecture.
 */
#include <stdio.h>
#include <string.h>
#include <sys/utsname.h>
#include <stdint.h>

typedef struct
{
	int dwOSVersionInfoSize;
	int dwMajorVersion;
	int dwMinorVersion;
	int dwBuildNumber;
	int dwPlatformId;
	char szCSDVersion[128];
	short wServicePackMajor;
	short wServicePackMinor;
	short wSuiteMask;
	unsigned char wProductType;
	unsigned char wReserved;
} OSVERSIONINFOEXA;

typedef struct
{
	unsigned short wProcessorArchitecture;
	unsigned short wReserved;
	uint32_t dwPageSize;
	void *lpMinimumApplicationAddress;
	void *lpMaximumApplicationAddress;
	uintptr_t dwActiveProcessorMask;
	uint32_t dwNumberOfProcessors;
	uint32_t dwProcessorType;
	uint32_t dwAllocationGranularity;
	unsigned short wProcessorLevel;
	unsigned short wProcessorRevision;
} SYSTEM_INFO;

#define OSVERSIONINFO_SIZE 148
#define VER_PLATFORM_WIN32_NT 2

int GetVersionEx(OSVERSIONINFOEXA *version)
{
	struct utsname name;
	int size = version->dwOSVersionInfoSize;

	if ((size != OSVERSIONINFO_SIZE && size != sizeof(OSVERSIONINFOEXA)) || uname(&name) != 0)
		return 0;

	/* The 148-byte record ends with szCSDVersion: the fields after it are not the caller's. */
	memset(version, 0, size);
	version->dwOSVersionInfoSize = size;
	version->dwPlatformId = VER_PLATFORM_WIN32_NT;
	sscanf(name.release, "%d.%d.%d", &version->dwMajorVersion, &version->dwMinorVersion, &version->dwBuildNumber);
	return 1;
}

void GetNativeSystemInfo(SYSTEM_INFO *info)
{
	static const struct { const char *machine; unsigned short code; } codes[] =
	{
		{ "x86_64", 9 }, { "amd64", 9 }, { "i386", 0 }, { "i486", 0 }, { "i586", 0 }, { "i686", 0 },
		{ "ia64", 6 }, { "aarch64", 12 }, { "arm64", 12 }, { "arm", 5 }, { "mips", 1 }, { "ppc", 3 },
	};
	struct utsname name;
	size_t i;

	memset(info, 0, sizeof(*info));
	info->wProcessorArchitecture = 0xFFFF;
	if (uname(&name) != 0)
		return;
	for (i = 0; i < sizeof(codes) / sizeof(codes[0]); i++)
	{
		if (strncmp(name.machine, codes[i].machine, strlen(codes[i].machine)) == 0)
		{
			info->wProcessorArchitecture = codes[i].code;
			return;
		}
	}
}

void GetSystemInfo(SYSTEM_INFO *info)
{
	GetNativeSystemInfo(info);
}
