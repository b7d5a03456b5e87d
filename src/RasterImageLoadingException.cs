/*
 * Reports an image file that could not be loaded, carrying its path into the message and through
 * serialization.
 */
using System;
using System.Runtime.Serialization;
namespace Agilent.B1500.InterOpModels
{
	[Serializable]
	public class RasterImageLoadingException : Agilent.B1500.Nls.NlsException
	{
		#region public/protected members

		public RasterImageLoadingException(string path) : this(path, null)
		{
		}

		public RasterImageLoadingException(string path, SystemException inner) : base(inner)
		{
			// Stored as empty instead of null so the message built in CreateNlsMessage always gets
			// a string argument.
			this.path = path == null ? string.Empty : path;
		}

		public RasterImageLoadingException
		(
			SerializationInfo info, StreamingContext context
		) :
			base(info, context)
		{
			this.path = info.GetString(Qualify("path"));
		}

		public string Path
		{
			get { return this.path; }
		}

		public override void GetObjectData
		(
			SerializationInfo info, StreamingContext context
		)
		{
			base.GetObjectData(info, context);
			// The same qualified key is read back by the serialization constructor, so both places
			// must keep using the same name.
			info.AddValue(Qualify("path"), this.path);
		}

		#endregion

		#region protected members
	
		protected override Agilent.B1500.Nls.NlsMessage CreateNlsMessage(string key)
		{
			return new Agilent.B1500.Nls.NlsMessage(key, this.path);
		}

		#endregion

		#region data members

		string path;

		#endregion
	}
}
