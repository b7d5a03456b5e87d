/*
 * Keeps an image file's raw bytes and its path so the picture can be cloned, serialized and
 * rebuilt later. Load reads the file named by the stored or given path and replaces the buffer. A
 * .ico file is converted to BMP bytes, and any other file is first checked by decoding it once.
 * CreateBitmap turns the buffer back into a Bitmap. Every copy into or out of the buffer is a
 * fresh array, so callers never share it with the instance.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Agilent.B1500.Nls;
namespace Agilent.B1500.InterOpModels
{
	[Serializable]
	[XmlRoot("RasterImageLoader", Namespace="Agilent.B1500.InterOpModels")]
	public class RasterImageLoader : ICloneable
	{
		string path;
		byte[] buffer;

		#region public/protected members

		public RasterImageLoader()
		{
			this.path   = string.Empty;
			this.buffer = new byte[0];
		}

		/// <summary>
		/// Used by Clone; the buffer is duplicated so the clone and its source hold separate
		/// arrays.
		/// </summary>
		protected RasterImageLoader(RasterImageLoader x)
		{
			this.path   = x.path;
			this.buffer = (byte[]) x.buffer.Clone();
		}

		public bool Loading
		{
			get { return this.buffer.Length > 0; }
		}

		public string Path
		{
			get     { return PathAnalogy.Reinterpret(this.path); }
			set     { this.path = value == null ? string.Empty : value; }
		}

		public byte[] Bytes
		{
			get     { return (byte[]) this.buffer.Clone(); }
			set     { this.buffer = value == null ? new byte[0] : (byte[]) value.Clone(); }
		}

		public object Clone()
		{
			return new RasterImageLoader(this);
		}

		/// <summary>
		/// Any failure yields a 1x1 transparent bitmap instead of an exception. This covers an
		/// empty buffer and an image that is not a Bitmap, where the cast throws. The stream is
		/// left open because the returned image may still read from it.
		/// </summary>
		public Bitmap CreateBitmap()
		{
			try
			{
				Stream s = new MemoryStream(this.buffer, 0, this.buffer.Length);
				return (Bitmap) Image.FromStream(s);
			}
			catch
			{
				return CreateFallbackBitmap();
			}
		}

		public void Load()
		{
			LoadRasterImageFile(this.path);
		}

		public void Load(string path)
		{
			LoadRasterImageFile(path);
			// The path is stored only after the load succeeded, so a failed load leaves both the
			// path and the buffer unchanged.
			this.path = path;
		}

		#endregion

		#region private members

		void LoadRasterImageFile(string path)
		{
			if (System.IO.Path.GetExtension(path).ToLower() == ".ico")
				LoadIconFile(path);
			else
				LoadBitmapFile(path);
		}

		void LoadIconFile(string path)
		{
			try
			{
				using (Icon icon = new Icon(path))
				using (Bitmap bitmap = icon.ToBitmap())
				using (MemoryStream memory = new MemoryStream())
				{
					bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
					this.buffer = memory.ToArray();
				}
			}
			catch (SystemException e)
			{
				throw new RasterImageLoadingException(path, e);
			}
		}

		void LoadBitmapFile(string path)
		{
			try
			{
				using (MemoryStream memory = CreateMemoryStream(path))
				{
					// Decoding once and discarding the image rejects unreadable files before the
					// buffer is replaced; the decode error is a SystemException and gets wrapped
					// below.
					Image.FromStream(memory).Dispose();
					this.buffer = memory.ToArray();
				}
			}
			catch (SystemException e)
			{
				throw new RasterImageLoadingException(path, e);
			}
		}

		static MemoryStream CreateMemoryStream(string path)
		{
			BinaryReader br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read));
			try
			{
				// A file longer than int.MaxValue bytes raises OverflowException, which
				// LoadBitmapFile wraps like any other SystemException.
				if (br.BaseStream.Length > int.MaxValue)
					throw new OverflowException();

				return new MemoryStream(br.ReadBytes((int) br.BaseStream.Length));
			}
			finally
			{
				br.Close();
			}
		}

		static Bitmap CreateFallbackBitmap()
		{
			Bitmap bitmap = new Bitmap(1, 1);
			bitmap.MakeTransparent();
			return bitmap;
		}

		#endregion
	}
}
