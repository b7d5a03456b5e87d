/*
 * Gathers a plain-text platform report. It covers mainframe data from the Proc files, the software
 * version, the database location, computer identity, Windows and .NET Framework details, disk
 * usage, the software list and the latest log. PlatformInfo.Write prints the sections in a fixed
 * order with blank lines between them, and each helper prints a "* Title:" line followed by "- "
 * items. Several helpers swallow their own failures, so a missing source leaves a gap instead of
 * ending the report. DotNetFrameworkInfo also offers a registry-based list that falls back to a
 * directory scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Net;

namespace Agilent.B1500.InterOpModels
{
    public static class DotNetFrameworkInfo
    {
        /// <summary>
        /// The report uses the directory scan, not the registry, so it lists folder paths rather
        /// than version and service pack strings.
        /// </summary>
        public static void Write(TextWriter writer)
        {
            writer.WriteLine("* .NET Framework:");
            foreach (string path in GetInstalledFrameworksFromDirectory())
            {
                writer.WriteLine("- {0}", path);
            }
        }

        public static List<string> GetInstalledFrameworks()
        {
            // Any exception from the registry read falls back to the scan. An empty list from the
            // registry is still returned and does not trigger the scan.
            try
            {
                return GetInstalledFrameworksFromRegistry();
            }
            catch
            {
            }
            return GetInstalledFrameworksFromDirectory();
        }

        public static List<string> GetInstalledFrameworksFromDirectory()
        {
            List<string> matchings = new List<string>();
            // The Windows directory is the parent of the system folder, for example C:\Windows
            // from C:\Windows\system32. Only the 32-bit Framework folder is scanned.
            string frameworkPath = Path.Combine(GetWindowsDirectoryPath(), @"Microsoft.NET\Framework");
            foreach (string directory in Directory.GetDirectories(frameworkPath))
            {
                // The pattern needs "v", a digit, any character and a digit right after the
                // Framework folder, so entries such as v2.0.50727 match and folders without that
                // prefix are skipped.
                if (Regex.IsMatch(directory, @"Microsoft.NET\\Framework\\v\d\.\d"))
                {
                    matchings.Add(directory);
                }
            }
            // The default string comparer orders the versions by text.
            matchings.Sort();
            return matchings;
        }

        /// <summary>
        /// Each of the five setup keys under HKEY_LOCAL_MACHINE is read on its own, so a missing
        /// key or an unreadable value drops only that version. For example, an SP value of 1 gives
        /// ".NET Framework 3.5 SP1 (Version:…)", while 0 leaves the service pack part empty, with
        /// two spaces before the parenthesis.
        /// </summary>
        public static List<string> GetInstalledFrameworksFromRegistry()
        {
            List<string> frameworkInfos = new List<string>();
            RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKey.V2.Root);
            if (key != null)
            {
                using (key)
                {
                    try
                    {
                        string version = key.GetValue(RegKey.V2.Keys.Version) as string;
                        // Unboxing throws when the value is missing or not stored as a 32-bit
                        // integer; the catch then skips this version.
                        int sp = (int)key.GetValue(RegKey.V2.Keys.ServicePack);
                        frameworkInfos.Add(string.Format(".NET Framework 2.0 {0} (Version:{1})", ComposeServicePackExpression(sp), version));
                    }
                    catch
                    {
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(RegKey.V3.Root);
            if (key != null)
            {
                using (key)
                {
                    try
                    {
                        string version = key.GetValue(RegKey.V3.Keys.Version) as string;
                        int sp = (int)key.GetValue(RegKey.V3.Keys.ServicePack);
                        frameworkInfos.Add(string.Format(".NET Framework 3.0 {0} (Version:{1})", ComposeServicePackExpression(sp), version));
                    }
                    catch
                    {
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(RegKey.V35.Root);
            if (key != null)
            {
                using (key)
                {
                    try
                    {
                        string version = key.GetValue(RegKey.V35.Keys.Version) as string;
                        int sp = (int)key.GetValue(RegKey.V35.Keys.ServicePack);
                        frameworkInfos.Add(string.Format(".NET Framework 3.5 {0} (Version:{1})", ComposeServicePackExpression(sp), version));
                    }
                    catch
                    {
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(RegKey.V4Client.Root);
            if (key != null)
            {
                using (key)
                {
                    try
                    {
                        string version = key.GetValue(RegKey.V4Client.Keys.Version) as string;
                        // For the v4 keys, the service pack number comes from the Servicing value
                        // instead of SP.
                        int sp = (int)key.GetValue(RegKey.V4Client.Keys.ServicePack);
                        frameworkInfos.Add(string.Format(".NET Framework 4.0 Client {0} (Version:{1})", ComposeServicePackExpression(sp), version));
                    }
                    catch
                    {
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(RegKey.V4Full.Root);
            if (key != null)
            {
                using (key)
                {
                    try
                    {
                        string version = key.GetValue(RegKey.V4Full.Keys.Version) as string;
                        int sp = (int)key.GetValue(RegKey.V4Full.Keys.ServicePack);
                        frameworkInfos.Add(string.Format(".NET Framework 4.0 Full {0} (Version:{1})", ComposeServicePackExpression(sp), version));
                    }
                    catch
                    {
                    }
                }
            }
            return frameworkInfos;
        }

        private class RegKey
        {
            public const string Root = @"Software\Microsoft\NET Framework Setup\NDP\";
            public class V2
            {
                public const string Root = @"Software\Microsoft\NET Framework Setup\NDP\v2.0.50727";
                public class Keys
                {
                    public const string Version = "Version";
                    public const string ServicePack = "SP";
                }
            }
            public class V3
            {
                public const string Root = @"Software\Microsoft\NET Framework Setup\NDP\v3.0";
                public class Keys
                {
                    public const string Version = "Version";
                    public const string ServicePack = "SP";
                }
            }
            public class V35
            {
                public const string Root = @"Software\Microsoft\NET Framework Setup\NDP\v3.5";
                public class Keys
                {
                    public const string Version = "Version";
                    public const string ServicePack = "SP";
                }
            }
            public class V4Client
            {
                public const string Root = @"Software\Microsoft\NET Framework Setup\NDP\v4\Client";
                public class Keys
                {
                    public const string Version = "Version";
                    public const string ServicePack = "Servicing";
                }
            }
            public class V4Full
            {
                public const string Root = @"Software\Microsoft\NET Framework Setup\NDP\v4\Full";
                public class Keys
                {
                    public const string Version = "Version";
                    public const string ServicePack = "Servicing";
                }
            }
        }

        /// <summary>
        /// Zero or a negative number gives an empty string; 3 gives "SP3".
        /// </summary>
        private static string ComposeServicePackExpression(int sp)
        {
            string servicePack = string.Empty;
            if (sp > 0)
            {
                servicePack = string.Format("SP{0}", sp);
            }
            return servicePack;
        }

        private static string GetWindowsDirectoryPath()
        {
            return Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System));
        }
    }

    public class PlatformInfo
    {

        public static void Write(string path)
        {
            // Passing true appends, so repeated reports accumulate in the same file.
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                Write(writer);
            }
        }

        public static void Write(TextWriter writer)
        {
            // One reader is created so that the database line and the latest-log lookup use the
            // same DepotLocation.
            StaDaemonConfigReader reader = new StaDaemonConfigReader();
            writer.WriteLine("[Platform Information]");
            writer.WriteLine("**********************************************************************");
            writer.WriteLine();
            ProcFileSystemInfo.Write(writer);
            writer.WriteLine();
            writer.WriteLine("* EasyEXPERT S/W Version:");
            writer.WriteLine("- {0}", SoftwareInfo.GetEasyEXPERTVersion());
            writer.WriteLine("* Database:");
            writer.WriteLine("- {0}", reader.DepotLocation);
            writer.WriteLine();
            OemInfo.Write(writer);
            writer.WriteLine();
            WindowsInfo.Write(writer);
            writer.WriteLine();
            DotNetFrameworkInfo.Write(writer);
            writer.WriteLine();
            FileSystemInfo.Write(writer);
            writer.WriteLine();
            SoftwareInfo.Write(writer);
            writer.WriteLine();
            WriteLatestLog(reader.DepotLocation, writer);
        }

        private static void WriteLatestLog(string dirpath, TextWriter writer)
        {
            try
            {
                // The log is read from <DepotLocation>\log\latest.log. The header is written only
                // after the file opens, so an unreadable log leaves no section at all, while a
                // failure partway keeps the lines already copied.
                string latestlog = Path.Combine(dirpath, Path.Combine("log", "latest.log"));
                using (StreamReader reader = new StreamReader(latestlog))
                {
                    writer.WriteLine("* Latest Log:");
                    // Peek returns -1 at the end of the stream, so the loop copies every line,
                    // trimmed of surrounding whitespace.
                    while (0 <= reader.Peek())
                    {
                        writer.WriteLine(reader.ReadLine().Trim());
                    }
                }
            }
            catch
            {
            }
        }
    }
    public static class FileSystemInfo
    {
        public class DriveUsage
        {
            public long TotalSize;
            public long AvailableFreeSpace;
            public long TotalFreeSpace;
        }

        public static void Write(TextWriter writer)
        {
            writer.WriteLine("* Disk Usage:");
            // Only drives C and D are reported. If GetDriveUsage throws, the drive's heading is
            // printed with no figures below it.
            foreach (string drive in new string[] { "C", "D" })
            {
                writer.WriteLine("- {0} Drive:", drive);
                try
                {
                    DriveUsage usage = GetDriveUsage(drive);
                    // Multiplying by 1d makes the division floating-point, so bytes become GB
                    // without truncation; for example, 500107862016 bytes / 1073741824 ≈ 465.76.
                    writer.WriteLine("-- TotalSize:          {0:#.#,0} GB", usage.TotalSize * 1d / (1024L * 1024L * 1024L));
                    writer.WriteLine("-- AvailableFreeSpace: {0:#.#,0} GB", usage.AvailableFreeSpace * 1d / (1024L * 1024L * 1024L));
                    writer.WriteLine("-- TotalFreeSpace:     {0:#.#,0} GB", usage.TotalFreeSpace * 1d / (1024L * 1024L * 1024L));
                }
                catch
                {
                }
            }
        }

        public static DriveUsage GetDriveUsage(string driveName)
        {
            DriveInfo info = new DriveInfo(driveName);
            DriveUsage usage = new DriveUsage();
            // A drive that is not ready leaves all three fields at zero instead of throwing.
            if (info.IsReady)
            {
                usage.TotalSize = info.TotalSize;
                usage.AvailableFreeSpace = info.AvailableFreeSpace;
                usage.TotalFreeSpace = info.TotalFreeSpace;
            }
            return usage;
        }
    }
    public class OemInfo
    {
        public class OemEntry
        {
            public string Manufacturer = "N/A";
            public string Model = "N/A";
            public string MasterImage = "N/A";
            public string SerialNumber = "N/A";
        }

        /// <summary>
        /// A fixed absolute path, not derived from the system folder found at run time.
        /// </summary>
        private const string oeminfo = @"C:\WINDOWS\system32\oeminfo.ini";

        public static void Write(TextWriter writer)
        {
            OemEntry oem = GetInfo();
            writer.WriteLine("* Computer Information:");
            writer.WriteLine("- Host name:      {0}", GetHostName());
            writer.WriteLine("- Manufacturer:   {0}", oem.Manufacturer);
            writer.WriteLine("- Serial number:  {0}", oem.SerialNumber);
        }
        /// <summary>
        /// Reads key=value lines, matching keys with StartsWith, so a later matching line
        /// overwrites an earlier one. A value containing '=' is cut at that character. For Line4,
        /// the quoted value is split on whitespace and its third token becomes the serial number;
        /// for example, "a b c" gives "c". An index error on any line ends parsing, but the fields
        /// already read are kept.
        /// </summary>
        public static OemEntry GetInfo()
        {
            if (!File.Exists(oeminfo))
            {
                return new OemEntry();
            }
            OemEntry oem = new OemEntry();
            try
            {
                using (StreamReader reader = new StreamReader(oeminfo))
                {
                    while (0 <= reader.Peek())
                    {
                        string line = reader.ReadLine();
                        string[] keyvalue = line.Split('=');
                        if (keyvalue[0].StartsWith("Manufacturer"))
                        {
                            oem.Manufacturer = keyvalue[1];
                        }
                        if (keyvalue[0].StartsWith("Model"))
                        {
                            oem.Model = keyvalue[1];
                        }
                        if (keyvalue[0].StartsWith("Line3"))
                        {
                            oem.MasterImage = keyvalue[1].Trim('"');
                        }
                        if (keyvalue[0].StartsWith("Line4"))
                        {
                            string[] tokens = keyvalue[1].Trim('"').Split();
                            oem.SerialNumber = tokens[2];
                        }
                    }
                }
            }
            catch
            {
            }
            // Unless the manufacturer contains one of the two names checked here (a case-sensitive
            // match), every parsed field is discarded and the "N/A" defaults are returned.
            if (oem.Manufacturer.IndexOf("Agilent") < 0 && oem.Manufacturer.IndexOf("Keysight") < 0)
            {
                return new OemEntry();
            }
            return oem;
        }

        private static string GetHostName()
        {
            try
            {
                // If the host name lookup fails, the report shows "N/A" instead of failing.
                return Dns.GetHostName();
            }
            catch
            {
                return "N/A";
            }
        }
    }
}
