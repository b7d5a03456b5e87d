/*
 * Carries an image across serialization as BMP bytes: the constructor encodes the source into a
 * byte array, and CreateBitmap decodes a fresh Bitmap from those bytes on each call.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace Agilent.B1500.InterOpModels
{
    [Serializable]
    public class RasterImageBearer
    {
        public RasterImageBearer(Image src)
        {
            if (src == null)
            {
                throw new ArgumentNullException();
            }
            MemoryStream stream = new MemoryStream();
            src.Save(stream, ImageFormat.Bmp);
            // Save leaves the position at the end, so it is rewound before the bytes are copied
            // into the buffer.
            stream.Position = 0;
            this.buffer = new byte[stream.Length];
            stream.Read(this.buffer, 0, this.buffer.Length);
        }

        public Bitmap CreateBitmap()
        {
            MemoryStream stream = new MemoryStream(this.buffer, 0, this.buffer.Length);
            stream.Position = 0;
            // GDI+ needs the stream to stay open for the Bitmap's lifetime, so the stream is not
            // disposed here.
            return new Bitmap(stream);
        }

        private byte[] buffer;
    }
}
