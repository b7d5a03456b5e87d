/*
 * Checks PathAnalogy.Reinterpret, which moves a path under some other Program Files folder onto
 * the same branch under this machine's Program Files when a file exists there.
 */
using System;
using System.IO;
using Agilent.B1500.InterOpModels;
using Xunit;

public class PathAnalogyTests
{
	[Fact]
	public void MissingPathMovesOntoThisMachinesProgramFiles()
	{
		string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
		string branch = Path.Combine("PathAnalogyTests", "app.exe");
		string local = Path.Combine(programFiles, branch);
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(local)));
		File.WriteAllText(local, "");
		try
		{
			string elsewhere = Path.Combine(Path.GetTempPath(), "nowhere", "Program Files", branch);
			string missing = Path.Combine(Path.GetTempPath(), "nowhere", "Program Files", "none.exe");

			Assert.Equal(local, PathAnalogy.Reinterpret(elsewhere));
			// A branch with no local counterpart, or a path under no Program Files folder, comes
			// back unchanged.
			Assert.Equal(missing, PathAnalogy.Reinterpret(missing));
			Assert.Equal(Path.GetTempPath(), PathAnalogy.Reinterpret(Path.GetTempPath()));
			Assert.Throws<ArgumentNullException>(() => PathAnalogy.Reinterpret(null));
		}
		finally
		{
			Directory.Delete(Path.GetDirectoryName(Path.GetFullPath(local)), true);
		}
	}
}
