/*
 * Runs event handlers on a background thread each time the asserter event is signalled, then
 * signals the syncer event once they have run. The first handler added starts the dispatcher
 * thread, which polls the asserter every 250 ms so it can notice disposal. Handler invocation and
 * handler changes share one mutex, so the handler list is not changed mid-dispatch. Dispose stops
 * the thread, drops the handlers and closes the mutex, after which adding or removing a handler
 * throws ObjectDisposedException.
 */
using System;
using System.Threading;
namespace Agilent.B1500.InterOpModels
{
	#region class SyncEvent

	[Serializable]
	public sealed class SyncEvent : MultiAutoRefHolder
	{
		#region public/protected/internal/private members

		public SyncEvent(AutoResetEvent asserter, AutoResetEvent syncer) : base(new object[] {asserter, syncer})
		{
			if (asserter == null || syncer == null)
				throw new ArgumentNullException();

			(this.asserter = asserter).Reset();
			(this.syncer   = syncer).Reset();

			// Starting with a no-op handler keeps the delegate non-null after every subscriber is
			// removed, so only Dispose makes it null.
			this.handlers      = new EventHandler(Fallback);
			this.handlersMutex = new Mutex();
			this.dispatcher    = null;
			this.disposed      = false;
		}

		public event EventHandler Asserted
		{
			add
			{
				try
				{
					this.handlersMutex.WaitOne();

					try
					{
						this.handlers += value;

						if (this.dispatcher == null)
							StartDispatcher();
					}
					finally
					{
						this.handlersMutex.ReleaseMutex();
					}
				}
				catch (ObjectDisposedException)
				{
					// Waiting on the mutex after Dispose has closed it throws; the exception is
					// rethrown naming this instance.
					throw new ObjectDisposedException(ToString());
				}
			}

			remove
			{
				try
				{
					this.handlersMutex.WaitOne();

					try
					{
						this.handlers -= value;
					}
					finally
					{
						this.handlersMutex.ReleaseMutex();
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
				return;

			try
			{
				try
				{
					if (this.dispatcher != null)
					{
						this.dispatcher.Abort();
						this.dispatcher = null;
					}

					this.handlers      = null;
					this.handlersMutex.Close();
				}
				catch {}
			}
			finally
			{
				this.disposed = true;
				base.Dispose(disposing);
			}
		}

		void StartDispatcher()
		{
			this.dispatcher = new Thread(new ThreadStart(Dispatch));
			this.dispatcher.IsBackground = true;

			try
			{
				this.dispatcher.Start();
			}
			catch
			{
				// Clearing the field lets the next added handler try to start the thread again;
				// the handler just added stays subscribed.
				this.dispatcher = null;
				throw;
			}
		}

		void Dispatch()
		{
			try
			{
				while (!this.disposed)
					if (this.asserter.WaitOne(pollingSpan, false))
					{
						this.handlersMutex.WaitOne();

						try
						{
							try
							{
								// Null only after Dispose; the syncer is still set on the way out.
								if (this.handlers == null)
									return;

								this.handlers(this, EventArgs.Empty);
							}
							catch {}
						}
						finally
						{
							// Set even when a handler threw, since handler exceptions are
							// swallowed, so a waiter on the syncer is released for each assertion
							// handled.
							this.syncer.Set();
							this.handlersMutex.ReleaseMutex();
						}
					}
			}
			catch {}
		}

		static void Fallback(object sender, EventArgs args)
		{
		}

		AutoResetEvent    asserter;
		AutoResetEvent    syncer;
		volatile EventHandler  handlers;
		Mutex             handlersMutex;
		volatile Thread   dispatcher;
		volatile bool     disposed;
		static readonly TimeSpan pollingSpan = new TimeSpan(0, 0, 0, 0, 250);

		#endregion
	}

	#endregion
}
