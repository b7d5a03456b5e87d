/*
 * Builds configuration directory paths. The common root sits under the machine-wide application
 * data folder and the per-user root under the roaming application data folder, each followed by
 * the fixed two-level folder from GetConfigDirectory. Each subclass appends its own subfolder name
 * to one or both roots; UserConfigurationDirectory offers only the common variant. These methods
 * only compose strings and never create directories.
 */
using System;
using System.IO;

namespace Agilent.B1500.InterOpModels
{
    public class ConfigurationDirectory
    {
        public static string GetCommonConfigDirectoryBase()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), GetConfigDirectory());
        }
        public static string GetUserConfigDirectoryBase()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GetConfigDirectory());
        }

        /// <summary>
        /// The relative part shared by both roots; changing it moves every configuration directory
        /// at once.
        /// </summary>
        protected static string GetConfigDirectory()
        {
            return Path.Combine("Agilent", "EasyEXPERT");
        }
    }
    public class UserConfigurationDirectory : ConfigurationDirectory
    {
        public static string GetCommonConfigDirectory()
        {
            // With common application data at C:\ProgramData, this yields C:\ProgramData\…\…\User,
            // where the two middle folders come from GetConfigDirectory.
            return Path.Combine(ConfigurationDirectory.GetCommonConfigDirectoryBase(), ConfigDirectory);
        }

        private static readonly string ConfigDirectory = "User";
    }
    public class ShellConfigurationDirectory : ConfigurationDirectory
    {
        public static string GetCommonConfigDirectory()
        {
            return Path.Combine(ConfigurationDirectory.GetCommonConfigDirectoryBase(), ConfigDirectory);
        }
        public static string GetUserConfigDirectory()
        {
            return Path.Combine(ConfigurationDirectory.GetUserConfigDirectoryBase(), ConfigDirectory);
        }

        private static readonly string ConfigDirectory = "Shell";
    }
    public class ServiceConfigurationDirectory : ConfigurationDirectory
    {
        public static string GetCommonConfigDirectory()
        {
            return Path.Combine(ConfigurationDirectory.GetCommonConfigDirectoryBase(), ConfigDirectory);
        }
        public static string GetUserConfigDirectory()
        {
            return Path.Combine(ConfigurationDirectory.GetUserConfigDirectoryBase(), ConfigDirectory);
        }

        private static readonly string ConfigDirectory = "Service";
    }
    public class DaemonConfigurationDirectory : ConfigurationDirectory
    {
        public static string GetCommonConfigDirectory()
        {
            return Path.Combine(ConfigurationDirectory.GetCommonConfigDirectoryBase(), ConfigDirectory);
        }
        public static string GetUserConfigDirectory()
        {
            return Path.Combine(ConfigurationDirectory.GetUserConfigDirectoryBase(), ConfigDirectory);
        }

        private static readonly string ConfigDirectory = "Daemon";
    }
}
