using System.Globalization;
using System.Resources;
namespace Agilent.B1500.Nls
{
	/// <summary>
	/// The text stored under a key in the library's string resources, formatted with its arguments.
	/// </summary>
	public class NlsMessage
	{
		#region public/protected members

		public NlsMessage(string key, params object[] args)
		{
			this.text = string.Format(CultureInfo.CurrentCulture, resources.GetString(key), args);
		}

		public override string ToString()
		{
			return this.text;
		}

		#endregion

		#region data members

		static readonly ResourceManager resources = new ResourceManager("Agilent.B1500.Nls.NlsMessages", typeof(NlsMessage).Assembly);

		string text;

		#endregion
	}
}
