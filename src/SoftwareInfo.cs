/*
 * Reports installed software by scanning the uninstall entries under HKEY_LOCAL_MACHINE for
 * display names that match regular expressions. GetSoftwareInfo does the scan and formats each hit
 * as name:version:install-date. The two list getters supply the patterns, and Write prints their
 * results under a title line. GetEasyEXPERTVersion instead reads the file version of the executing
 * assembly.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
namespace Agilent.B1500.InterOpModels
{
	public static class SoftwareInfo
	{
		public const string ProductTitle   = "Keysight EasyEXPERT";
		const string        UninstallKey   = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

		public static void Write(TextWriter writer)
		{
			writer.WriteLine("* {0} Software:", ProductTitle);

			foreach (string easyExpert in GetEasyEXPERTs())
				writer.WriteLine("- {0}", easyExpert);

			foreach (string ioLibrariesSuite in GetIOLibrariesSuite())
				writer.WriteLine("- {0}", ioLibrariesSuite);

		}

		public static string[] GetEasyEXPERTs()
		{
			return GetSoftwareInfo(new Regex("(Agilent|Keysight).*EasyEXPERT"));
		}

		public static string[] GetIOLibrariesSuite()
		{
			return GetSoftwareInfo(new Regex("(Agilent|Keysight).*IO.*Suite"));
		}

		public static string[] GetSoftwareInfo(params Regex[] filters)
		{
			List<string> infos = new List<string>();

			using(RegistryKey uninstall = Registry.LocalMachine.OpenSubKey(UninstallKey))
			{
				if (uninstall == null)
					return infos.ToArray();

				foreach (string subkeyName in uninstall.GetSubKeyNames())
				{
					using(RegistryKey app = uninstall.OpenSubKey(subkeyName))
					{
						// Entries without a string DisplayName are skipped before any filter runs.
						string product = app.GetValue("DisplayName", null) as string;

						if (product == null)
							continue;

						foreach (Regex filter in filters)
						{
							if (!filter.IsMatch(product))
								continue;

							// A missing DisplayVersion or InstallDate formats as empty, e.g.
							// "Tool:2.1:".
							string info = string.Format
							(
								"{0}:{1}:{2}",
								app.GetValue("DisplayName"),
								app.GetValue("DisplayVersion"),
								app.GetValue("InstallDate")
							);

							// An entry that matches several filters is added once, and the list is
							// then sorted with the default string comparer.
							if (!infos.Contains(info))
								infos.Add(info);
						}
					}
				}

				infos.Sort();
				return infos.ToArray();
			}
		}

		public static string GetEasyEXPERTVersion()
		{
			FileVersionInfo version = FileVersionInfo.GetVersionInfo
			(
				Assembly.GetExecutingAssembly().Location
			);

			return string.Format
			(
				"{0:#0}.{1:#0}.{2:#0}.{3:#0}",
				version.FileMajorPart,
				version.FileMinorPart,
				version.FileBuildPart,
				version.FilePrivatePart
			);
		}
	}
}
