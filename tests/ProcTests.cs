/*
 * Checks that the latest MainFrameProcWriter write replaces the earlier one. ProcFileSystemInfo
 * must then list that model and revision, and report modules as not available when none were
 * written.
 */
using System;
using System.IO;
using Agilent.B1500.InterOpModels;
using Xunit;

public class ProcTests
{
	[Fact]
	public void WrittenModelAndRevisionAreListedAndMissingModulesAreNotAvailable()
	{
		using (new CommonFolder())
		{
			MainFrameProcWriter.Write("old model", "old revision");
			MainFrameProcWriter.Write("MF-1", "R.01");

			StringWriter writer = new StringWriter();
			ProcFileSystemInfo.Write(writer);
			Assert.Equal(string.Join(Environment.NewLine,
				"* MainFrame Model Name:", "- MF-1",
				"* MainFrame F/W Revision:", "- R.01",
				"* Modules:", "- not available", ""), writer.ToString());

			// Removes the two entry files so later tests start without them.
			File.Delete(ProcFileSystemInfo.GetFullPath(ProcFileSystemInfo.ProcEntry.MainFrameModelName));
			File.Delete(ProcFileSystemInfo.GetFullPath(ProcFileSystemInfo.ProcEntry.MainFrameFwRevision));
		}
	}
}
