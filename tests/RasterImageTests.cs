/*
 * Checks RasterImageLoader, which holds an image file's path and bytes, and RasterImageBearer,
 * which carries a bitmap through binary serialization. The tests cover loading, copies, XML and
 * binary round trips, and the refusal of unreadable files without losing the image already held.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Agilent.B1500.InterOpModels;
using Xunit;

public class RasterImageTests
{
	static string Data(string name)
	{
		return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
	}

	/// <summary>
	/// Serializes into a memory stream and reads it back, giving a separate object graph equal in
	/// content to the input.
	/// </summary>
	static T RoundTrip<T>(T obj)
	{
		using (MemoryStream memory = new MemoryStream())
		{
			new BinaryFormatter().Serialize(memory, obj);
			memory.Position = 0;
			return (T) new BinaryFormatter().Deserialize(memory);
		}
	}

	[Theory]
	[InlineData("image.png", 3, 2)]
	[InlineData("image.ico", 16, 16)]
	public void LoaderLoadsAnImageFile(string name, int width, int height)
	{
		RasterImageLoader loader = new RasterImageLoader();
		loader.Load(Data(name));

		Assert.True(loader.Loading);
		Assert.Equal(Data(name), loader.Path);
		using (Bitmap bitmap = loader.CreateBitmap())
			Assert.Equal(new Size(width, height), bitmap.Size);
	}

	[Fact]
	public void LoaderHandsOutCopiesAndSurvivesXmlSerialization()
	{
		RasterImageLoader loader = new RasterImageLoader();
		// Before any load, the loader is expected to give a one-pixel, fully transparent bitmap.
		using (Bitmap empty = loader.CreateBitmap())
		{
			Assert.Equal(new Size(1, 1), empty.Size);
			Assert.Equal(0, empty.GetPixel(0, 0).A);
		}
		loader.Load(Data("image.png"));
		byte[] bytes = loader.Bytes;

		// If the getter handed out the loader's own array, or the setter kept the caller's array,
		// one of these flips would reach the loader or the clone, and the comparison after them
		// would fail.
		loader.Bytes[0] ^= 0xFF;
		RasterImageLoader clone = (RasterImageLoader) loader.Clone();
		clone.Bytes = bytes;
		bytes[0] ^= 0xFF;
		Assert.Equal(loader.Bytes, clone.Bytes);
		Assert.Equal(loader.Path, clone.Path);
		bytes = loader.Bytes;

		XmlSerializer serializer = new XmlSerializer(typeof(RasterImageLoader));
		StringWriter xml = new StringWriter();
		serializer.Serialize(xml, loader);
		RasterImageLoader copy = (RasterImageLoader) serializer.Deserialize(new StringReader(xml.ToString()));
		Assert.Equal(loader.Path, copy.Path);
		Assert.Equal(bytes, copy.Bytes);
	}

	[Fact]
	public void LoaderRefusesMissingAndNonImageFilesAndKeepsWhatItHad()
	{
		string text = Path.GetTempFileName(), icon = text + ".ico";
		File.WriteAllText(text, "not an image");
		File.WriteAllText(icon, "not an icon");
		RasterImageLoader loader = new RasterImageLoader();
		loader.Load(Data("image.png"));
		byte[] bytes = loader.Bytes;
		try
		{
			// A missing file, a text file, and a text file named as an icon must each be refused.
			foreach (string path in new string[] { Data("missing.png"), text, icon })
			{
				RasterImageLoadingException e = Assert.Throws<RasterImageLoadingException>(() => loader.Load(path));
				Assert.Equal(path, e.Path);
				// The message is the library's resource text for this exception type, with the
				// path filled in.
				Assert.Equal(string.Format("Failed to load the raster image file \"{0}\".", path), e.Message);
				Assert.Equal(Data("image.png"), loader.Path);
				Assert.Equal(bytes, loader.Bytes);

				RasterImageLoadingException copy = RoundTrip(e);
				Assert.Equal(path, copy.Path);
				Assert.Equal(e.Message, copy.Message);
			}
		}
		finally
		{
			File.Delete(text);
			File.Delete(icon);
		}
	}

	[Fact]
	public void BearerCarriesAnImageAsBmpBytes()
	{
		using (Bitmap source = new Bitmap(Data("image.png")))
		{
			RasterImageBearer bearer = RoundTrip(new RasterImageBearer(source));
			using (Bitmap bitmap = bearer.CreateBitmap())
			{
				Assert.Equal(source.Size, bitmap.Size);
				// Comparing one pixel checks that colours survive the trip as BMP bytes.
				Assert.Equal(source.GetPixel(0, 1).ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
			}
		}
	}
}
