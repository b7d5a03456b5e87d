/*
 * Checks the parts of the platform report against this machine, or against files and registry keys
 * the tests write themselves. The parts covered are the Windows section, the OEM file, uninstall
 * entries, .NET Framework keys and drive usage, plus the order of sections in the full report.
 * Tests that write to the registry or a system folder remove what they wrote in a finally block.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Agilent.B1500.InterOpModels;
using Microsoft.Win32;
using Xunit;

public class PlatformTests
{
	[Fact]
	public void WindowsInfoReportsThisMachinesKernelAndProcessor()
	{
		Version kernel = Environment.OSVersion.Version;
		// Maps the OS architecture to the word the report is expected to print; any other
		// architecture is expected as unknown.
		string processor =
			RuntimeInformation.OSArchitecture == Architecture.X64 ? "x64" :
			RuntimeInformation.OSArchitecture == Architecture.X86 ? "x86" : "unknown";

		StringWriter writer = new StringWriter();
		WindowsInfo.Write(writer);
		string[] lines = writer.ToString().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

		Assert.Equal("* Windows Platform:", lines[0]);
		Assert.StartsWith("- Version:   ", lines[1]);
		Assert.Contains(string.Format("(Platform Win32NT Version {0}.{1} Build {2})", kernel.Major, kernel.Minor, kernel.Build), lines[1]);
		Assert.Equal("- Processor: " + processor, lines[2]);
	}

	[Fact]
	public void OemInfoIsReadOnlyForTheVendor()
	{
		const string oeminfo = @"C:\WINDOWS\system32\oeminfo.ini";
		try
		{
			// With no OEM file present, the manufacturer is expected to read N/A.
			Assert.Equal("N/A", OemInfo.GetInfo().Manufacturer);

			File.WriteAllLines(oeminfo, new string[] {
				"[General]", "Manufacturer=Keysight Technologies", "Model=PC-1",
				"[Support Information]", "Line3=\"Image 2.0\"", "Line4=\"Serial Number: SN123\"" });
			OemInfo.OemEntry oem = OemInfo.GetInfo();
			Assert.Equal("Keysight Technologies", oem.Manufacturer);
			Assert.Equal("PC-1", oem.Model);
			// Support lines are expected without their quotes, and the serial number without its
			// label.
			Assert.Equal("Image 2.0", oem.MasterImage);
			Assert.Equal("SN123", oem.SerialNumber);

			// Without the [General] section header the same keys are not read, so both fields fall
			// back to N/A.
			File.WriteAllLines(oeminfo, new string[] { "Manufacturer=Other Corp", "Model=PC-2" });
			oem = OemInfo.GetInfo();
			Assert.Equal("N/A", oem.Manufacturer);
			Assert.Equal("N/A", oem.Model);
		}
		finally
		{
			File.Delete(oeminfo);
		}
	}

	[Fact]
	public void SoftwareInfoListsMatchingUninstallEntriesSortedOnce()
	{
		const string uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
		string[][] entries = {
			new string[] { "TestB", "Test Suite B", "2.0" },
			new string[] { "TestA", "Test Suite A", "1.0" },
			new string[] { "TestA2", "Test Suite A", "1.0" },
			new string[] { "TestC", "Other", "3.0" },
			new string[] { "TestD", null, "4.0" } };
		try
		{
			foreach (string[] entry in entries)
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(uninstall + entry[0]))
				{
					if (entry[1] != null)
						key.SetValue("DisplayName", entry[1]);
					key.SetValue("DisplayVersion", entry[2]);
					key.SetValue("InstallDate", "20261213");
				}

			// Suite B matches both patterns yet must appear once. The two Suite A keys share name,
			// version and date and give one line. The Other entry and the entry with no
			// DisplayName match neither pattern. The remaining lines are name, version and date
			// joined by colons, in name order.
			Assert.Equal(new string[] { "Test Suite A:1.0:20261213", "Test Suite B:2.0:20261213" },
				SoftwareInfo.GetSoftwareInfo(new Regex("^Test Suite"), new Regex("Suite B")));
		}
		finally
		{
			foreach (string[] entry in entries)
				Registry.LocalMachine.DeleteSubKeyTree(uninstall + entry[0], false);
		}
	}

	[Fact]
	public void InstalledFrameworksComeFromTheRegistry()
	{
		const string ndp = @"Software\Microsoft\NET Framework Setup\NDP\";
		try
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + "v3.5"))
			{
				key.SetValue("Version", "3.5.30729.01");
				key.SetValue("SP", 1);
			}
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + @"v4\Full"))
			{
				key.SetValue("Version", "4.8.09032");
				key.SetValue("Servicing", 0);
			}
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ndp + "v2.0.50727"))
				key.SetValue("Version", "2.0.50727.4927");

			// Only the v3.5 and v4\Full keys are expected; the v2.0.50727 key is not. SP 1 becomes
			// the SP1 suffix. The v4 line reads 4.0 whatever its Version value, with two spaces
			// before the parenthesis.
			Assert.Equal(new string[] { ".NET Framework 3.5 SP1 (Version:3.5.30729.01)", ".NET Framework 4.0 Full  (Version:4.8.09032)" },
				DotNetFrameworkInfo.GetInstalledFrameworks());
		}
		finally
		{
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\NET Framework Setup", false);
		}
	}

	[Fact]
	public void DriveUsageOfAMountedDrive()
	{
		Agilent.B1500.InterOpModels.FileSystemInfo.DriveUsage usage = Agilent.B1500.InterOpModels.FileSystemInfo.GetDriveUsage(Path.GetPathRoot(Path.GetTempPath()));

		Assert.True(usage.TotalSize > 0);
		// Free space for all users must lie between the space available to the caller and the
		// total size.
		Assert.InRange(usage.TotalFreeSpace, usage.AvailableFreeSpace, usage.TotalSize);
	}

	[Fact]
	public void PlatformReportWritesItsSectionsInOrder()
	{
		string report = Path.GetTempFileName();
		string depot = Path.GetTempPath();
		string folder = DaemonConfigurationDirectory.GetCommonConfigDirectory();
		// CommonFolder removes the common configuration root afterwards if this test created it.
		using (new CommonFolder())
		{
			try
			{
				Directory.CreateDirectory(folder);
				StaDaemonConfigReaderTests.WriteConfig(Path.Combine(folder, "StaDaemon.exe.config"), "false", depot);

				// Under Mono the .NET section's Framework folder listing throws (see the README).
				Assert.Throws<ArgumentException>(() => PlatformInfo.Write(report));

				string text = File.ReadAllText(report);
				int at = 0;
				// Each heading must be found after the end of the previous one, which checks order
				// and not just presence. The Database section must list the depot path from the
				// config.
				foreach (string line in new string[] {
					"[Platform Information]", "* MainFrame Model Name:", "* Modules:", "* EasyEXPERT S/W Version:",
					"* Database:" + Environment.NewLine + "- " + depot, "* Computer Information:", "* Windows Platform:", "* .NET Framework:" })
				{
					int next = text.IndexOf(line, at);
					Assert.True(next >= at, line);
					at = next + line.Length;
				}
			}
			finally
			{
				File.Delete(report);
			}
		}
	}
}
