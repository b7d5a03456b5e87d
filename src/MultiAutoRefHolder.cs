/*
 * Base classes that keep objects registered through AutoRef for as long as the holder lives.
 * MultiAutoRefHolder keeps a changeable list of wrappers and skips null inputs. RenewAutoRefs
 * swaps the whole set, while AddAutoRef and RemoveAutoRef edit it one object at a time.
 * SingleAutoRefHolder keeps exactly one wrapper, which RenewAutoRef replaces. In both, Dispose
 * releases the wrappers only when called explicitly; from a finalizer they are left to their own
 * finalizers.
 */
using System;
using System.Collections;

#pragma warning disable 0618

namespace Agilent.B1500.InterOpModels
{
    public abstract class MultiAutoRefHolder : IDisposable
    {
        protected MultiAutoRefHolder() : this((object[])null)
        {
        }

        protected MultiAutoRefHolder(params object[] objs)
        {
            disposed = false;
            // A null array becomes an empty list, so later Add, Clear and foreach never meet a
            // null list.
            autoRefs = objs == null ? new ArrayList() : CreateAutoRefs(objs);
        }

        ~MultiAutoRefHolder()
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
            if (!disposed)
            {
                if (disposing)
                {
                    ClearAutoRefs();
                }
                disposed = true;
            }
        }

        protected void RenewAutoRefs(params object[] objs)
        {
            // A null array only empties the list; the holder stays usable.
            if (objs == null)
            {
                ClearAutoRefs();
                return;
            }
            // New wrappers are built before the old ones are disposed, so an object present in
            // both sets is registered again before its earlier registration is removed.
            ArrayList newRefs = CreateAutoRefs(objs);
            ClearAutoRefs();
            autoRefs = newRefs;
        }

        protected void AddAutoRef(object obj)
        {
            if (obj != null)
            {
                autoRefs.Add(new AutoRef(obj));
            }
        }

        protected void RemoveAutoRef(object obj)
        {
            foreach (AutoRef autoRef in autoRefs)
            {
                // Objects are matched by reference, not by Equals, and only the first match is
                // removed. Breaking right after Remove also keeps the foreach from continuing over
                // a list that has just changed.
                if (object.ReferenceEquals(autoRef.Obj, obj))
                {
                    autoRefs.Remove(autoRef);
                    autoRef.Dispose();
                    break;
                }
            }
        }

        private void ClearAutoRefs()
        {
            foreach (AutoRef autoRef in autoRefs)
            {
                autoRef.Dispose();
            }
            // Each wrapper is disposed first, and then the same list object is emptied and kept
            // for later additions.
            autoRefs.Clear();
        }

        private static ArrayList CreateAutoRefs(object[] objs)
        {
            ArrayList refs = new ArrayList();
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] != null)
                {
                    refs.Add(new AutoRef(objs[i]));
                }
            }
            return refs;
        }

        private bool disposed;

        private ArrayList autoRefs;
    }

    public abstract class SingleAutoRefHolder : IDisposable
    {
        protected SingleAutoRefHolder() : this((object)null)
        {
        }

        protected SingleAutoRefHolder(object obj)
        {
            disposed = false;
            // A wrapper is created even for a null object, so autoRef is never null and Dispose
            // and RenewAutoRef need no null check.
            autoRef = new AutoRef(obj);
        }

        ~SingleAutoRefHolder()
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
            if (!disposed)
            {
                if (disposing)
                {
                    autoRef.Dispose();
                }
                disposed = true;
            }
        }

        protected void RenewAutoRef(object obj)
        {
            // As in RenewAutoRefs, the new object is registered before the old registration is
            // released.
            AutoRef newRef = new AutoRef(obj);
            AutoRef oldRef = autoRef;
            autoRef = newRef;
            oldRef.Dispose();
        }

        private bool disposed;

        private AutoRef autoRef;
    }
}
