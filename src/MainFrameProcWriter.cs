/*
 * Records the mainframe model and firmware revision as two one-line text files in the Proc
 * directory resolved by ProcFileSystemInfo. ProcFileSystemInfo.Write later reads them back into
 * the platform report. Each file is overwritten, not appended, and the model is written before the
 * revision.
 */
using System.IO;

namespace Agilent.B1500.InterOpModels
{
    public static class MainFrameProcWriter
    {
        public static void Write(string model, string revision)
        {
            WriteModel(model);
            WriteRevision(revision);
        }
        private static void WriteModel(string model)
        {
            string path = ProcFileSystemInfo.GetFullPath(ProcFileSystemInfo.ProcEntry.MainFrameModelName);
            // Passing false for append replaces any previous content. GetFullPath has already
            // created the directory.
            using (StreamWriter writer = new StreamWriter(path, false))
            {
                writer.WriteLine("{0}", model);
            }
        }
        private static void WriteRevision(string revision)
        {
            string path = ProcFileSystemInfo.GetFullPath(ProcFileSystemInfo.ProcEntry.MainFrameFwRevision);
            using (StreamWriter writer = new StreamWriter(path, false))
            {
                writer.WriteLine("{0}", revision);
            }
        }
    }
}
