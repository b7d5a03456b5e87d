using System;
using System.IO;
using Agilent.B1500.InterOpModels;

// The tests share the Proc folder, the registry and the working directory, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Removes the common configuration folder on Dispose when a test has created it.
/// </summary>
class CommonFolder : IDisposable
{
	readonly string root = Path.GetDirectoryName(ConfigurationDirectory.GetCommonConfigDirectoryBase());
	readonly bool existed;

	public CommonFolder()
	{
		this.existed = Directory.Exists(this.root);
	}

	public void Dispose()
	{
		if (!this.existed && Directory.Exists(this.root))
			Directory.Delete(this.root, true);
	}
}
