/*
 * Reads settings from the daemon's XML configuration file, which the constructor loads once. The
 * parameterless constructor checks a Program Files path first and a common configuration directory
 * second, and throws ApplicationException if neither file exists. Desktop and DepotLocation query
 * the loaded document on each access. When the depot path text is empty, DepotLocation falls back
 * to a default database folder chosen by Desktop.
 */
using System;
using System.IO;
using System.Xml;
namespace Agilent.B1500.InterOpModels
{
	public class StaDaemonConfigReader
	{
		private readonly string path;
		private readonly XmlDocument configxml;

		public StaDaemonConfigReader() : this(StaDaemonConfigLocation.GetStaDaemonConfigFilePath())
		{
		}

		public StaDaemonConfigReader(string path)
		{
			this.path = path;
			this.configxml = new XmlDocument();
			this.configxml.Load(path);
		}

		public string Location
		{
			get {return this.path;}
		}

		public bool Desktop
		{
			get
			{
				XmlElement desktopEntry = configxml.SelectSingleNode("//StaDaemonOption/Desktop")as XmlElement;
				// Matches only the exact lowercase text "true"; "True" or "1" give false.
				if (desktopEntry.InnerText == "true")
				{
					return true;
				}
				return false;
			}
		}

		public string DepotLocation
		{
			get
			{
				XmlElement depotEntry = configxml.SelectSingleNode("//StaServiceOption/DepotLocation/Path")as XmlElement;
				string depot = depotEntry.InnerText;
				if (depot == string.Empty)
				{
					if (Desktop)
					{
						return StaDirectories.DefaultDesktopDatabase;
					}
					return StaDirectories.DatabaseOnB1500;
				}
				else
				{
					return depot;
				}
			}
		}

		private class StaDaemonConfigLocation
		{
			public static readonly string StaDaemonConfigFileName = "StaDaemon.exe.config";
			public static readonly string XpStylePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Agilent\\B1500\\EasyEXPERT\\Daemon"), StaDaemonConfigFileName);
			/// <summary>
			/// The static fields are initialized together, so this path is computed even when the
			/// first path exists.
			/// </summary>
			public static readonly string VistaStylePath = Path.Combine(DaemonConfigurationDirectory.GetCommonConfigDirectory(), StaDaemonConfigFileName);
			public static string GetStaDaemonConfigFilePath()
			{
				if(File.Exists(XpStylePath))
				{
					return XpStylePath;
				}
				else
				{
					if (File.Exists(VistaStylePath))
					{
						return VistaStylePath;
					}
					else
					{
						throw new System.ApplicationException("Failed to determine paht of StaDaemon.exe.cofing.");
					}
				}
			}
		}
		
	}
}
