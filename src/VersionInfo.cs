/*
 * Describes the Windows platform for diagnostic output. GetWindowsVersion fills an OS version
 * record through GetVersionEx and maps its platform id, major and minor version and suite mask to
 * a product name. GetProcessorArchitecture reads the system info record and reduces the processor
 * architecture code to x64, x86 or unknown. Write prints both under a title line. Win32Interop
 * holds the kernel32 entry points, the sequential struct layouts they fill and the constants the
 * mapping compares against.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
namespace Agilent.B1500.InterOpModels
{
	#region class WindowsInfo

	public static class WindowsInfo
	{
		public static void Write(TextWriter writer)
		{
			writer.WriteLine("* Windows Platform:");
			writer.WriteLine("- Version:   {0}", GetWindowsVersion());
			writer.WriteLine("- Processor: {0}", GetProcessorArchitecture());
		}

		public static string GetWindowsVersion()
		{
			Win32Interop.OSVERSIONINFOEX version = new Win32Interop.OSVERSIONINFOEX();
			version.dwOSVersionInfoSize = Win32Interop.OSVERSIONINFOEX_SIZE;

			int supported = Win32Interop.GetVersionEx(ref version);

			if (supported == 0)
			{
				// With the shorter size the extended fields keep the zeros of the new struct. A
				// zero wSuiteMask fails the personal-suite test, so such an XP system reads as
				// Professional.
				version.dwOSVersionInfoSize = Win32Interop.OSVERSIONINFO_SIZE;
				Win32Interop.GetVersionEx(ref version);
			}

			string product = "Unknown Windows";

			// Combinations not listed, such as NT 6.2 or 10.0, keep the "Unknown Windows" label,
			// while the numbers still appear in the returned string.
			switch (version.dwPlatformId)
			{
				case Win32Interop.VER_PLATFORM_WIN32_NT:
					if (version.dwMajorVersion == 4)
						product = "Windows NT 4.0";
					else
					{
						if (version.dwMajorVersion == 5)
							switch (version.dwMinorVersion)
							{
								case 0:
									product = "Windows 2000";
									break;
								case 1:
									product = "Windows XP";
									if ((version.wSuiteMask & Win32Interop.VER_SUITE_PERSONAL) == Win32Interop.VER_SUITE_PERSONAL)
										product += " Home Edition";
									else
										product += " Professional";
									break;
								case 2:
									product = "Windows Server 2003";
									break;
							}

						if (version.dwMajorVersion == 6)
							switch (version.dwMinorVersion)
							{
								case 0:
									product = "Windows Vista";
									break;
								case 1:
									product = "Windows 7";
									break;
							}
					}
					break;

				case Win32Interop.VER_PLATFORM_WIN32_WINDOWS:
					if (version.dwMajorVersion == 4)
						product = "Windows 9x series";
					break;
			}

			string platformId = "Unknown Windows";

			if (version.dwPlatformId == Win32Interop.VER_PLATFORM_WIN32_WINDOWS)
				platformId = "Win32Windows";
			else if (version.dwPlatformId == Win32Interop.VER_PLATFORM_WIN32_NT)
				platformId = "Win32NT";

			// Example: an NT record with version 6.1, build 7601 and "Service Pack 1" gives
			// "Windows 7 (Platform Win32NT Version 6.1 Build 7601) Service Pack 1".
			return string.Format
			(
				"{0} (Platform {1} Version {2}.{3} Build {4}) {5}",
				product, platformId, version.dwMajorVersion, version.dwMinorVersion,
				version.dwBuildNumber, version.szCSDVersion
			);
		}

		public static string GetProcessorArchitecture()
		{
			Win32Interop.SYSTEM_INFO info = new Win32Interop.SYSTEM_INFO();

			// The native call is used only from version 5.1 on. It reports the machine's
			// architecture even for a 32-bit process on 64-bit Windows, where GetSystemInfo
			// reports x86.
			if
			(
				(Environment.OSVersion.Version.Major > 5) ||
				(
					Environment.OSVersion.Version.Major == 5 && 
					Environment.OSVersion.Version.Minor >= 1
				)
			)
				Win32Interop.GetNativeSystemInfo(ref info);
			else
				Win32Interop.GetSystemInfo(ref info);

			string architecture = string.Empty;

			// Both 64-bit codes, 9 and 6, are reported as x64; any other code except 0, e.g.
			// 0xFFFF, gives unknown.
			switch (info.wProcessorArchitecture)
			{
				case Win32Interop.PROCESSOR_ARCHITECTURE_AMD64:
				case Win32Interop.PROCESSOR_ARCHITECTURE_IA64:
					architecture = "x64";
					break;

				case Win32Interop.PROCESSOR_ARCHITECTURE_INTEL:
					architecture = "x86";
					break;

				default:
					architecture = "unknown";
					break;
			}
			return architecture;
		}
	}

	#endregion

	#region class Win32Interop

	internal class Win32Interop
	{
		// return nonzero if an OS version record could be retrieved; else
		// retry (or give up) with an older (OSVERSIONINFO) record
		[DllImport("kernel32.dll")]
		public static extern int GetVersionEx(ref OSVERSIONINFOEX o);

		[DllImport("kernel32.dll")]
		public static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

		[DllImport("kernel32.dll")]
		public static extern void GetSystemInfo(ref SYSTEM_INFO lpSystemInfo);
		
		/// <summary>
		/// Field order and sizes must match the native record because it is passed by reference
		/// with sequential layout. With the default ANSI character set, the 128-character string
		/// takes 128 bytes, so five ints plus the string make 148. The three shorts and two bytes
		/// bring the extended record to 156; these are the two size constants below.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct OSVERSIONINFOEX
		{
			/// <summary>
			/// Must hold the record size before the call; GetVersionEx uses it to tell which record
			/// layout it was given.
			/// </summary>
			public int dwOSVersionInfoSize;
			public int dwMajorVersion;
			public int dwMinorVersion;
			public int dwBuildNumber;
			public int dwPlatformId;

			// Maintenance string for PSS usage
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
			public string szCSDVersion;
			public short wServicePackMajor;
			public short wServicePackMinor;
			public short wSuiteMask; //e.g. VER_SUITE_PERSONAL;
			public byte wProductType;
			public byte wReserved;
		}

		/// <summary>
		/// Mirrors the native system info record; only wProcessorArchitecture is read, and the
		/// pointer-sized fields make the struct size follow the process bitness.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SYSTEM_INFO
		{
			public ushort wProcessorArchitecture;
			public ushort wReserved;
			public UInt32 dwPageSize;
			public IntPtr lpMinimumApplicationAddress;
			public IntPtr lpMaximumApplicationAddress;
			public UIntPtr dwActiveProcessorMask;
			public UInt32 dwNumberOfProcessors;
			public UInt32 dwProcessorType;
			public UInt32 dwAllocationGranularity;
			public ushort wProcessorLevel;
			public ushort wProcessorRevision;
		}
		

		public const short OSVERSIONINFOEX_SIZE = 156; // (sizeof(OSVERSIONINFOEX))
		public const short OSVERSIONINFO_SIZE = 148;   // (sizeof(OSVERSIONINFO))

		public const byte VER_PLATFORM_WIN32s = 0;
		public const byte VER_PLATFORM_WIN32_WINDOWS = 1;
		public const byte VER_PLATFORM_WIN32_NT = 2;

		public const short VER_NT_WORKSTATION = 1;
		public const short VER_NT_DOMAIN_CONTROLLER = 2;
		public const short VER_NT_SERVER = 3;
		/// <summary>
		/// Tested against wSuiteMask to tell Windows XP Home Edition from Professional.
		/// </summary>
		public const short VER_SUITE_PERSONAL = 0x0200;
		public const short VER_SUITE_DATACENTER = 0x0080;
		public const short VER_SUITE_ENTERPRISE = 0x0002;
		public const short VER_SUITE_BLADE = 0x0400;

		public const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
		public const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
		public const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
		public const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 0xFFFF;

	}

	#endregion
}
