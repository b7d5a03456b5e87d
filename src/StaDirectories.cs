/*
 * Holds fixed directory paths. The ones under StaRoot are relative to the current directory's
 * parent, e.g. Migration is ..\DbMigration on Windows, while DatabaseOnB1500 is an absolute path
 * on drive D.
 */
using System.IO;
namespace Agilent.B1500.InterOpModels
{
	public class StaDirectories
	{
		public static readonly string StaRoot = "..";
		public static readonly string Migration = Path.Combine(StaRoot, "DbMigration");
		public static readonly string Service = Path.Combine(StaRoot, "Service");
		public static readonly string ApplicationTests = Path.Combine(StaRoot, "Application Tests");
		public static readonly string DatabaseOnB1500 = Path.Combine("D:" + Path.DirectorySeparatorChar, Path.Combine("Agilent", Path.Combine("EasyEXPERT","1")));
		public static readonly string DefaultDesktopDatabase = Path.Combine(UserConfigurationDirectory.GetCommonConfigDirectory(), Path.Combine("Database", "1")); 
	}
}
