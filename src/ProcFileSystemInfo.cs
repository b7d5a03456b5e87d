/*
 * Maps Proc entry names to files under the service configuration's common directory, creating that
 * directory on each lookup. It also copies those files into the platform report.
 * MainFrameProcWriter writes two of the entries, and Write reads back the model, firmware revision
 * and module list as "- " lines, or "not available" when a file is missing.
 */
using System;
using System.IO;

namespace Agilent.B1500.InterOpModels
{
    public class ProcFileSystemInfo
    {
        public const string ProcDirectory = @"Proc";
        public static string GetFullPath(string entry)
        {
            // The Proc folder sits under the Service common directory, so the entry PID resolves
            // to …\Service\Proc\PID. CreateDirectory does nothing when the folder already exists,
            // so callers can open the file right away.
            string procDirectory = Path.Combine(ServiceConfigurationDirectory.GetCommonConfigDirectory(), ProcDirectory);
            Directory.CreateDirectory(procDirectory);
            return Path.Combine(procDirectory, entry);
        }
        public static void Write(TextWriter writer)
        {
            writer.WriteLine("* MainFrame Model Name:");
            WriteProc(writer, ProcEntry.MainFrameModelName);
            writer.WriteLine("* MainFrame F/W Revision:");
            WriteProc(writer, ProcEntry.MainFrameFwRevision);
            writer.WriteLine("* Modules:");
            WriteProc(writer, ProcEntry.ModuleDescriptors);
        }
        private static void WriteProc(TextWriter writer, string proc)
        {
            string path = ProcFileSystemInfo.GetFullPath(proc);
            // The existence check separates a missing file, which prints "not available", from a
            // read failure. A read failure is swallowed and can leave a section with no lines or
            // only some of them.
            if (File.Exists(path))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(path))
                    {
                        while (0 <= reader.Peek())
                        {
                            writer.WriteLine("- {0}", reader.ReadLine().Trim());
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                writer.WriteLine("- not available");
            }
        }
        /// <summary>
        /// Writers and readers share these file names, so changing one moves the file for both
        /// sides, and files already written under the old name will no longer be found.
        /// </summary>
        public class ProcEntry
        {
            public const string MainFrameModelName  = @"MainFrameModelName";
            public const string MainFrameFwRevision = @"MainFraemFwRevision";
            public const string ModuleDescriptors   = @"ModuleDescriptors";
            public const string VisaName            = @"SpaVisaResourceName";
            public const string ProcessId           = @"PID";
        }
    }
}
