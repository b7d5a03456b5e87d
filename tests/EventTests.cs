/*
 * Checks the two wrappers that watch a wait handle. Each set of the handle raises Asserted once on
 * a background thread that is not the caller's. A handler that throws does not stop later sets
 * from being handled, and subscribing after Dispose throws ObjectDisposedException. SyncEvent also
 * sets its second handle once the handlers have run.
 */
using System;
using System.Threading;
using Agilent.B1500.InterOpModels;
using Xunit;

public class EventTests
{
	/// <summary>
	/// Bounds every wait, so a wrapper that never raises fails the test instead of hanging it.
	/// </summary>
	static readonly TimeSpan timeout = TimeSpan.FromSeconds(5);

	[Fact]
	public void AsyncEventRunsHandlersOnItsThreadForEachSetAndSurvivesAThrowingHandler()
	{
		AutoResetEvent asserter = new AutoResetEvent(false);
		AsyncEvent e = new AsyncEvent(asserter);
		int calls = 0, thread = 0;
		bool background = false;
		AutoResetEvent ran = new AutoResetEvent(false);
		e.Asserted += delegate
		{
			int call = Interlocked.Increment(ref calls);
			thread = Thread.CurrentThread.ManagedThreadId;
			background = Thread.CurrentThread.IsBackground;
			ran.Set();
			if (call == 1)
				throw new InvalidOperationException();
		};

		asserter.Set();
		Assert.True(ran.WaitOne(timeout));
		asserter.Set();
		Assert.True(ran.WaitOne(timeout));
		Assert.Equal(2, calls);
		Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);
		// A foreground dispatcher would keep the process alive when the object is never disposed.
		Assert.True(background);

		e.Dispose();
		Assert.Throws<ObjectDisposedException>(() => e.Asserted += delegate {});
	}

	[Fact]
	public void SyncEventSetsTheSyncerOnceTheHandlersHaveRun()
	{
		AutoResetEvent asserter = new AutoResetEvent(false), syncer = new AutoResetEvent(false);
		SyncEvent e = new SyncEvent(asserter, syncer);
		int calls = 0;
		bool background = false;
		e.Asserted += delegate
		{
			background = Thread.CurrentThread.IsBackground;
			// The sleep would expose a syncer set before the handler ends, because calls would
			// still read 0 at the check.
			Thread.Sleep(100);
			if (Interlocked.Increment(ref calls) == 1)
				throw new InvalidOperationException();
		};

		asserter.Set();
		Assert.True(syncer.WaitOne(timeout));
		Assert.Equal(1, calls);
		asserter.Set();
		Assert.True(syncer.WaitOne(timeout));
		Assert.Equal(2, calls);
		Assert.True(background);

		e.Dispose();
		Assert.Throws<ObjectDisposedException>(() => e.Asserted += delegate {});
	}
}
