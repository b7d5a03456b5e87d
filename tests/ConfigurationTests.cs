/*
 * Pins down where the configuration folders lie. Each role's common folder sits under the common
 * application data base, and its user folder sits under the roaming application data base. Both
 * bases end in the same two-level product path.
 */
using System;
using System.IO;
using Agilent.B1500.InterOpModels;
using Xunit;

public class ConfigurationTests
{
	[Fact]
	public void EachRoleHasItsFoldersUnderTheCommonAndUserBases()
	{
		string common = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent", "EasyEXPERT");
		string user = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Agilent", "EasyEXPERT");

		Assert.Equal(common, ConfigurationDirectory.GetCommonConfigDirectoryBase());
		Assert.Equal(user, ConfigurationDirectory.GetUserConfigDirectoryBase());
		// The User role is checked only for a common folder.
		Assert.Equal(Path.Combine(common, "User"), UserConfigurationDirectory.GetCommonConfigDirectory());
		Assert.Equal(Path.Combine(common, "Shell"), ShellConfigurationDirectory.GetCommonConfigDirectory());
		Assert.Equal(Path.Combine(user, "Shell"), ShellConfigurationDirectory.GetUserConfigDirectory());
		Assert.Equal(Path.Combine(common, "Service"), ServiceConfigurationDirectory.GetCommonConfigDirectory());
		Assert.Equal(Path.Combine(user, "Service"), ServiceConfigurationDirectory.GetUserConfigDirectory());
		Assert.Equal(Path.Combine(common, "Daemon"), DaemonConfigurationDirectory.GetCommonConfigDirectory());
		Assert.Equal(Path.Combine(user, "Daemon"), DaemonConfigurationDirectory.GetUserConfigDirectory());

		// The default desktop database sits three levels under the common User folder. The Service
		// path is relative and rooted under neither base.
		Assert.Equal(Path.Combine(common, "User", "Database", "1"), StaDirectories.DefaultDesktopDatabase);
		Assert.Equal(Path.Combine("..", "Service"), StaDirectories.Service);
	}
}
