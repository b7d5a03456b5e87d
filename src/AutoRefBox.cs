/*
 * Holds a fixed set of AutoRef wrappers created from the constructor arguments and disposes them
 * together when the box is disposed.
 */
using System;

#pragma warning disable 0618

namespace Agilent.B1500.InterOpModels
{
    public class AutoRefBox : IDisposable
    {

        public AutoRefBox(params object[] objs)
        {
            this.autoRefs = AutoRef.CreateArray(objs);
        }
        ~AutoRefBox()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.autoRefs != null)
            {
                // From the finalizer the wrappers are left alone, since they may already have been
                // finalized; each AutoRef's own finalizer unregisters its object.
                if (disposing)
                {
                    AutoRef.DisposeArray(autoRefs);
                }
                this.autoRefs = null;
            }
        }

        private AutoRef[] autoRefs;
    }
}
