/*
 * Checks AutoFileStream's file lifecycle: a stream that was renewed, or that renewed one and was
 * then detached, leaves its file in place, while a plain stream deletes its file on Dispose.
 */
using System.IO;
using Agilent.B1500.InterOpModels;
using Xunit;

public class AutoFileStreamTests
{
	[Fact]
	public void DisposeDeletesTheFileAndDetachOrRenewKeepsIt()
	{
		string path = Path.GetTempFileName();

		AutoFileStream stream = new AutoFileStream(path, FileMode.Create, FileAccess.Write);
		stream.WriteByte(1);
		AutoFileStream renewed = stream.Renew(FileMode.Append, FileAccess.Write);
		Assert.False(stream.CanWrite);
		renewed.WriteByte(2);

		Assert.Equal(path, renewed.Detach());
		Assert.False(renewed.CanWrite);
		Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(path));

		stream.Dispose();
		renewed.Dispose();
		Assert.True(File.Exists(path));

		// A fresh stream on the same path owns the file again, so disposing it removes the file.
		new AutoFileStream(path, FileMode.Open, FileAccess.Read).Dispose();
		Assert.False(File.Exists(path));
	}
}
