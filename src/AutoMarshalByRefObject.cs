/*
 * A base class for remoted objects that replaces the default remoting lease times with the values
 * from LifetimeParameters.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace Agilent.B1500.InterOpModels
{
    public abstract class AutoMarshalByRefObject : MarshalByRefObject
    {
        protected AutoMarshalByRefObject()
        {
        }

        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();
            // Lease properties can only be changed while the lease is in its Initial state; any
            // later call returns the existing lease unchanged.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = LifetimeParameters.LeaseTime;
                lease.RenewOnCallTime = LifetimeParameters.RenewOnCallTime;
                lease.SponsorshipTimeout = LifetimeParameters.SponsorshipTimeout;
            }
            return lease;
        }
    }
}
