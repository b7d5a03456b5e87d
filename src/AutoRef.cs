/*
 * Ties an object's registration with a shared sponsor to the lifetime of an AutoRef. The
 * constructor registers the object, and Dispose or the finalizer unregisters it once. CreateArray
 * and DisposeArray do the same for a batch of objects. ClearSponsorship acts on the single static
 * sponsor that every instance uses.
 */
using System;

#pragma warning disable 0618

namespace Agilent.B1500.InterOpModels
{
    /// <summary>
    /// オブジェクト寿命管理クラスです。
    /// </summary>
    public class AutoRef : IDisposable
    {

        static AutoRef()
        {
            sponsor = new RefCountSponsor();
        }

        public static AutoRef[] CreateArray(params object[] objs)
        {
            // A null argument yields an empty array rather than an exception, while null elements
            // still get their own AutoRef.
            AutoRef[] autoRefs = new AutoRef[objs == null ? 0 : objs.Length];
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    autoRefs[i] = new AutoRef(objs[i]);
                }
            }
            return autoRefs;
        }
        public static void DisposeArray(AutoRef[] autoRefs)
        {
            if (autoRefs != null)
            {
                for (int i = 0; i < autoRefs.Length; i++)
                {
                    if (autoRefs[i] != null)
                    {
                        autoRefs[i].Dispose();
                    }
                }
            }
        }
        public static void ClearSponsorship()
        {
            sponsor.Clear();
        }

        public AutoRef(object obj)
        {
            sponsor.Register(this.obj = obj);
        }
        ~AutoRef()
        {
            try
            {
                // Exceptions are swallowed because an unhandled exception on the finalizer thread
                // ends the process.
                Dispose(false);
            }
            catch
            {
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public object Obj
        {
            get
            {
                return this.obj;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Clearing obj after unregistering means repeated Dispose calls unregister the object
            // only once.
            if (this.obj != null)
            {
                sponsor.Unregister(this.obj);
                this.obj = null;
            }
        }

        private static readonly RefCountSponsor sponsor;

        private object obj = null;
    }
}
