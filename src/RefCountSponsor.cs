/*
 * Keeps remoted MarshalByRefObject instances alive by acting as a lifetime sponsor for each one,
 * with a reference count per URI. Register attaches the sponsor to an object's lease on the first
 * registration and increments the count afterwards. Unregister decrements the count and detaches
 * from the lease when it reaches zero. One mutex guards the URI table, so these calls may come
 * from several threads. The sponsor's own lease starts with zero initial time, which remoting
 * treats as never expiring, and each renewal request is granted the lease's RenewOnCallTime.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Contexts;
using System.IO;
namespace Agilent.B1500.InterOpModels
{
	public class RefCountSponsor : MarshalByRefObject , ISponsor , IDisposable
	{
		#region public/protected/internal/private classes

		/// <summary>
		/// Debug log writer whose calls are compiled out unless TRACE or DEBUG is defined; the
		/// static mutex serializes appends to the file within the process.
		/// </summary>
		public class Log
		{
			static Log()
			{
				GC.SuppressFinalize(mutex = new Mutex());
			}

			[Conditional("TRACE"), Conditional("DEBUG")]
			public static void Append(string file, string value)
			{
				mutex.WaitOne();

				try
				{
					using (StreamWriter writer = new StreamWriter(file, true))
					writer.WriteLine(value);
				}
				finally
				{
					mutex.ReleaseMutex();
				}
			}

			static Mutex mutex;
		}

		class MbrCount
		{
			/// <summary>
			/// A new entry starts at 1 because it is created by the first Register for that URI.
			/// </summary>
			public MbrCount(MarshalByRefObject mbr)
			{
				if (mbr == null)
					throw new ArgumentNullException();

				this.mbr   = mbr;
				this.count = 1;
			}

			public MarshalByRefObject Mbr
			{
				get { return this.mbr; }
			}

			public uint Count
			{
				get     { return this.count; }
				set     { this.count = value; }
			}

			MarshalByRefObject mbr;
			uint               count;
		}

		#endregion

		#region public/protected/internal/private members

		public RefCountSponsor()
		{
			this.mutex = new Mutex();
			this.table = new Hashtable();
		}

		~RefCountSponsor()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				this.mutex.Close();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public override object InitializeLifetimeService()
		{
			ILease lease = (ILease) base.InitializeLifetimeService();

			if (lease != null && lease.CurrentState == LeaseState.Initial)
				lease.InitialLeaseTime = TimeSpan.Zero;

			return lease;
		}

		public TimeSpan Renewal(ILease lease)
		{
			return lease == null ? TimeSpan.Zero : lease.RenewOnCallTime;
		}

		public void Register(object obj)
		{
			this.mutex.WaitOne();

			try
			{
				MarshalByRefObject mbr = obj as MarshalByRefObject;

				if (mbr == null)
					return;

				string uri = GetUri(mbr);

				if (uri == null)
					return;

				MbrCount count = LookUp(uri);

				// An object whose lease is null gets no table entry in Sponsor, so each Register
				// for it calls Sponsor again rather than counting.
				if (count == null)
					Sponsor(uri, mbr);
				else
					++count.Count;
			}
			finally
			{
				this.mutex.ReleaseMutex();
			}
		}

		public void Unregister(object obj)
		{
			this.mutex.WaitOne();

			try
			{
				if (this.table.Count == 0)
					return;

				MarshalByRefObject mbr = obj as MarshalByRefObject;

				if (mbr == null)
					return;

				string uri = GetUri(mbr);

				if (uri == null)
					return;

				MbrCount count = LookUp(uri);

				if (count == null)
					return;

				if (--count.Count == 0)
					Unsponsor(uri, count.Mbr);
			}
			finally
			{
				this.mutex.ReleaseMutex();
			}
		}

		public void Clear()
		{
			this.mutex.WaitOne();

			try
			{
				this.table.Clear();
			}
			finally
			{
				this.mutex.ReleaseMutex();
			}
		}

		MbrCount LookUp(string uri)
		{
			return (MbrCount) (this.table.ContainsKey(uri) ? this.table[uri] : null);
		}

		void Sponsor(string uri, MarshalByRefObject mbr)
		{
			ILease lease = (ILease) mbr.GetLifetimeService();

			if (uri != null && lease != null)
			{
				lease.Register(this);
				this.table.Add(uri, new MbrCount(mbr));
			}
		}

		void Unsponsor(string uri, MarshalByRefObject mbr)
		{
			ILease lease = (ILease) mbr.GetLifetimeService();

			if (uri != null && lease != null)
			{
				this.table.Remove(uri);
				lease.Unregister(this);
			}
		}

		static string GetUri(MarshalByRefObject mbr)
		{
			try
			{
				// Returns null when building the reference throws RemotingException; Register and
				// Unregister then ignore the object.
				return mbr.CreateObjRef(typeof (MarshalByRefObject)).URI;
			}
			catch (RemotingException)
			{
				return null;
			}
		}

		Mutex     mutex;
		Hashtable table;

		#endregion
	}
}
