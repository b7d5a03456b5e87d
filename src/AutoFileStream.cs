/*
 * A FileStream that deletes its file when disposed, unless the path is first handed off with
 * Detach or Renew. Both of those close the current stream and clear the remembered path, so the
 * later Dispose leaves the file in place. Renew then reopens the same file with a new mode and
 * access, and the new stream takes over its deletion.
 */
using System;
using System.IO;

namespace Agilent.B1500.InterOpModels
{
    public class AutoFileStream : FileStream
    {
        public AutoFileStream(string path, FileMode mode, FileAccess access)
            : base(path, mode, access)
        {
            GC.SuppressFinalize(this.path = path);
        }
        public AutoFileStream Renew(FileMode mode, FileAccess access)
        {
            return new AutoFileStream(DetachFromPath(), mode, access);
        }
        public string Detach()
        {
            return DetachFromPath();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (this.path != null)
            {
                try
                {
                    // A failed delete is ignored and leaves the path set.
                    File.Delete(this.path);
                    GC.ReRegisterForFinalize(this.path);
                    this.path = null;
                }
                catch
                {
                }
            }
        }
        private string DetachFromPath()
        {
            string path = this.path;
            GC.ReRegisterForFinalize(this.path);
            this.path = null;
            // Closing here releases this handle before the caller, or Renew, opens the file again.
            base.Dispose(true);
            return path;
        }

        private string path;
    }
}
