/*
 * Checks StaDaemonConfigReader, which reads the Desktop flag and depot path from a daemon config
 * file, given by path or found in the daemon's common folder. WriteConfig builds a minimal such
 * file, and the platform report test uses it as well.
 */
using System;
using System.IO;
using Agilent.B1500.InterOpModels;
using Xunit;

public class StaDaemonConfigReaderTests
{
	internal static string WriteConfig(string path, string desktop, string depot)
	{
		File.WriteAllText(path, string.Format(
			"<configuration><StaDaemonOption><Desktop>{0}</Desktop></StaDaemonOption>" +
			"<StaServiceOption><DepotLocation><Path>{1}</Path></DepotLocation></StaServiceOption></configuration>",
			desktop, depot));
		return path;
	}

	[Fact]
	public void DefaultReaderFindsTheConfigInTheDaemonCommonFolder()
	{
		string folder = DaemonConfigurationDirectory.GetCommonConfigDirectory();
		using (new CommonFolder())
		{
			// With no config file in the folder, the default constructor is expected to throw.
			Assert.Throws<ApplicationException>(() => new StaDaemonConfigReader());

			Directory.CreateDirectory(folder);
			string path = WriteConfig(Path.Combine(folder, "StaDaemon.exe.config"), "true", "/data/depot");
			StaDaemonConfigReader reader = new StaDaemonConfigReader();

			Assert.Equal(path, reader.Location);
			Assert.True(reader.Desktop);
			Assert.Equal("/data/depot", reader.DepotLocation);
		}
	}

	[Fact]
	public void EmptyDepotFallsBackByDesktop()
	{
		string path = Path.GetTempFileName();
		try
		{
			Assert.Equal(StaDirectories.DefaultDesktopDatabase, new StaDaemonConfigReader(WriteConfig(path, "true", "")).DepotLocation);

			// Only the lowercase text true is expected to set Desktop. With Desktop false, an
			// empty depot falls back to DatabaseOnB1500 instead of DefaultDesktopDatabase.
			StaDaemonConfigReader reader = new StaDaemonConfigReader(WriteConfig(path, "True", ""));
			Assert.False(reader.Desktop);
			Assert.Equal(StaDirectories.DatabaseOnB1500, reader.DepotLocation);
		}
		finally
		{
			File.Delete(path);
		}
	}
}
