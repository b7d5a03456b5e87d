/*
 * Turns signals on an AutoResetEvent into a .NET event that is raised on a background thread.
 * Adding the first subscriber through Asserted starts a dispatcher thread. That thread waits on
 * the event in 250 ms slices and, each time the event is signalled, calls the subscribers while
 * holding a mutex. The same mutex guards subscribe and unsubscribe. Dispose stops the thread,
 * drops the subscribers and closes the mutex, after which subscribe and unsubscribe calls end in
 * ObjectDisposedException.
 */
using System;
using System.Threading;

#pragma warning disable 0618

namespace Agilent.B1500.InterOpModels
{
    [Serializable]
    public class AsyncEvent : SingleAutoRefHolder
    {
        public AsyncEvent(AutoResetEvent asserter)
            : base(asserter)
        {
            if (asserter == null)
            {
                throw new ArgumentNullException();
            }
            (this.asserter = asserter).Reset();
            // The private no-op Fallback seeds the delegate, so outside removals can never make it
            // null. Null appears only after Dispose, and Dispatch treats it as the signal to stop.
            this.handlers = new EventHandler(Fallback);
            this.handlersMutex = new Mutex();
            this.dispatcher = null;
            this.disposed = false;
        }

        public event EventHandler Asserted
        {
            add
            {
                try
                {
                    handlersMutex.WaitOne();
                    try
                    {
                        handlers += value;
                        if (dispatcher == null)
                        {
                            // The thread is started lazily while the mutex is held, so two
                            // concurrent first subscribers cannot start two dispatchers.
                            StartDispatcher();
                        }
                    }
                    finally
                    {
                        handlersMutex.ReleaseMutex();
                    }
                }
                catch (ObjectDisposedException)
                {
                    // After Dispose has closed the mutex, WaitOne throws; the rethrown exception
                    // names this object through its ToString.
                    throw new ObjectDisposedException(ToString());
                }
            }
            remove
            {
                try
                {
                    handlersMutex.WaitOne();
                    try
                    {
                        handlers -= value;
                    }
                    finally
                    {
                        handlersMutex.ReleaseMutex();
                    }
                }
                catch (ObjectDisposedException)
                {
                    throw new ObjectDisposedException(ToString());
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }
            try
            {
                if (dispatcher != null)
                {
                    // Abort stops a dispatcher that may be blocked in WaitOne. The empty catch
                    // below means that a failure anywhere here still marks the object disposed and
                    // still runs the base Dispose.
                    dispatcher.Abort();
                    dispatcher = null;
                }
                handlers = null;
                handlersMutex.Close();
            }
            catch
            {
            }
            finally
            {
                disposed = true;
                base.Dispose(disposing);
            }
        }

        private void StartDispatcher()
        {
            dispatcher = new Thread(Dispatch);
            dispatcher.IsBackground = true;
            try
            {
                dispatcher.Start();
            }
            catch
            {
                // Clearing the field lets a later subscription try to start the thread again. The
                // exception still reaches the subscriber, whose handler has already been added.
                dispatcher = null;
                throw;
            }
        }

        private void Dispatch()
        {
            try
            {
                while (!disposed)
                {
                    // Waiting with a timeout rather than forever lets the loop re-read disposed at
                    // least every 250 ms.
                    if (asserter.WaitOne(pollingSpan, false))
                    {
                        handlersMutex.WaitOne();
                        try
                        {
                            if (handlers == null)
                            {
                                return;
                            }
                            // Exceptions from subscribers are swallowed, so one failing handler
                            // does not end the loop. Because a Mutex is reentrant for its owner, a
                            // handler may subscribe or unsubscribe on this same thread without
                            // blocking.
                            handlers(this, EventArgs.Empty);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            handlersMutex.ReleaseMutex();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private static void Fallback(object sender, EventArgs args)
        {
        }

        private static readonly TimeSpan pollingSpan = TimeSpan.FromMilliseconds(250);

        private AutoResetEvent asserter;

        private volatile EventHandler handlers;

        private Mutex handlersMutex;

        private volatile Thread dispatcher;

        private volatile bool disposed;
    }
}
