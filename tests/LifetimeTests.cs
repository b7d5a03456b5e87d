/*
 * Checks that the auto-reference types keep a remoting-marshaled object alive past its own lease.
 * While any holder is undisposed, the object stays connected; once the last one is disposed, it is
 * disconnected. Also checks that AutoMarshalByRefObject takes its lease times from
 * LifetimeParameters.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using Agilent.B1500.InterOpModels;
using Xunit;

public class LifetimeTests
{
	class ShortLived : MarshalByRefObject
	{
		public override object InitializeLifetimeService()
		{
			ILease lease = (ILease) base.InitializeLifetimeService();
			// A one-second lease runs out well within each 2.5 s sleep unless something renews it.
			lease.InitialLeaseTime = lease.RenewOnCallTime = TimeSpan.FromSeconds(1);
			return lease;
		}
	}

	class Remote : AutoMarshalByRefObject
	{
	}

	class Holder : SingleAutoRefHolder
	{
		public Holder(object obj) : base(obj) {}
	}

	class Holders : MultiAutoRefHolder
	{
		public Holders(params object[] objs) : base(objs) {}
	}

	/// <summary>
	/// A marshaled object stays registered under its URI until disconnected, so a null server type
	/// means its lease ended.
	/// </summary>
	static bool Connected(string uri)
	{
		return RemotingServices.GetServerTypeForUri(uri) != null;
	}

	[Fact]
	public void MarshaledObjectOutlivesItsLeaseUntilTheLastAutoRefIsDisposed()
	{
		// Polling every 100 ms lets an expired lease be acted on within the sleeps.
		LifetimeServices.LeaseManagerPollTime = TimeSpan.FromMilliseconds(100);
		ShortLived obj = new ShortLived();
		string uri = RemotingServices.Marshal(obj).URI;

		TypesafeAutoRef<ShortLived> autoRef = new TypesafeAutoRef<ShortLived>(obj);
		AutoRefBox box = new AutoRefBox(obj);
		// The multi-holder is expected to accept a null entry without throwing.
		Holders holders = new Holders(obj, null);
		Holder holder = new Holder(obj);
		Assert.Same(obj, autoRef.Obj);

		Thread.Sleep(2500);
		Assert.True(Connected(uri));

		autoRef.Dispose();
		box.Dispose();
		holders.Dispose();
		Thread.Sleep(2500);
		Assert.True(Connected(uri));

		holder.Dispose();
		Thread.Sleep(2500);
		Assert.False(Connected(uri));
	}

	[Fact]
	public void AutoMarshalByRefObjectTakesTheLifetimeParameters()
	{
		Remote obj = new Remote();
		RemotingServices.Marshal(obj);
		ILease lease = (ILease) RemotingServices.GetLifetimeService(obj);

		Assert.Equal(LifetimeParameters.LeaseTime, lease.InitialLeaseTime);
		Assert.Equal(LifetimeParameters.RenewOnCallTime, lease.RenewOnCallTime);
		Assert.Equal(LifetimeParameters.SponsorshipTimeout, lease.SponsorshipTimeout);
		RemotingServices.Disconnect(obj);
	}
}
