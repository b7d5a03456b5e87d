using System;
using System.Drawing;
using Agilent.B1500.InterOpModels;

/// <summary>
/// Loads each image file given, hands it on as a RasterImageBearer and prints the pixel size of the
/// bitmap that the bearer gives back.
/// </summary>
static class Program
{
	static void Main(string[] paths)
	{
		foreach (string path in paths)
		{
			RasterImageLoader loader = new RasterImageLoader();
			try
			{
				loader.Load(path);
			}
			catch (RasterImageLoadingException e)
			{
				Console.WriteLine(e.Message);
				continue;
			}
			using (Bitmap loaded = loader.CreateBitmap())
			using (Bitmap bitmap = new RasterImageBearer(loaded).CreateBitmap())
				Console.WriteLine("{0}: {1}x{2}", path, bitmap.Width, bitmap.Height);
		}
	}
}
