/*
 * Holds the three lease durations that AutoMarshalByRefObject applies to new leases. The static
 * constructor computes each value once through its LookUp method, so the values stay fixed for the
 * life of the application domain. Every lookup returns the matching 60-second entry in
 * DefaultValues.
 */
using System;

namespace Agilent.B1500.InterOpModels
{
    public class LifetimeParameters
    {
        static LifetimeParameters()
        {
            leaseTime = LookUpLeaseTime();
            renewOnCallTime = LookUpRenewOnCallTime();
            sponsorshipTimeout = LookUpSponsorshipTimeout();
        }

        public static TimeSpan LeaseTime
        {
            get
            {
                return leaseTime;
            }
        }

        /// <summary>
        /// In .NET remoting, each remote call extends a lease to at least this much remaining time.
        /// </summary>
        public static TimeSpan RenewOnCallTime
        {
            get
            {
                return renewOnCallTime;
            }
        }

        /// <summary>
        /// How long the remoting lease manager waits for a sponsor to answer a renewal request
        /// before giving up on it.
        /// </summary>
        public static TimeSpan SponsorshipTimeout
        {
            get
            {
                return sponsorshipTimeout;
            }
        }

        /// <summary>
        /// This always returns the 60 second default. The environment lookup below is not called.
        /// </summary>
        private static TimeSpan LookUpLeaseTime()
        {
            return DefaultValues.LeaseTime;
        }

        private static TimeSpan LookUpRenewOnCallTime()
        {
            // Same pattern as LookUpLeaseTime: the default is returned directly.
            return DefaultValues.RenewOnCallTime;
        }

        private static TimeSpan LookUpSponsorshipTimeout()
        {
            return DefaultValues.SponsorshipTimeout;
        }

        private static TimeSpan GetTimeSpanFromEnvironmentVariable(string name)
        {
            return TimeSpan.FromSeconds(int.Parse(Environment.GetEnvironmentVariable(name)));
        }

        private class DefaultValues
        {
            public static readonly TimeSpan LeaseTime = TimeSpan.FromSeconds(60);
            public static readonly TimeSpan RenewOnCallTime = TimeSpan.FromSeconds(60);
            public static readonly TimeSpan SponsorshipTimeout = TimeSpan.FromSeconds(60);
        }

        private static readonly TimeSpan leaseTime;

        private static readonly TimeSpan renewOnCallTime;

        private static readonly TimeSpan sponsorshipTimeout;
    }
}
