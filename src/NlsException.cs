using System;
using System.Runtime.Serialization;
namespace Agilent.B1500.Nls
{
	/// <summary>
	/// An exception whose Message is the library's message stored under the exception's type name.
	/// </summary>
	[Serializable]
	public abstract class NlsException : Exception
	{
		#region public/protected members

		protected NlsException(Exception inner) : base(null, inner)
		{
		}

		protected NlsException
		(
			SerializationInfo info, StreamingContext context
		) :
			base(info, context)
		{
		}

		public override string Message
		{
			get { return CreateNlsMessage(GetType().Name).ToString(); }
		}

		/// <summary>
		/// Prefixes a serialization key with the exception's class, so it cannot clash with the
		/// keys of Exception or of other classes.
		/// </summary>
		protected string Qualify(string name)
		{
			return GetType().FullName + "." + name;
		}

		protected abstract NlsMessage CreateNlsMessage(string key);

		#endregion
	}
}
