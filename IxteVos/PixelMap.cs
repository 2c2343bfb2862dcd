using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace IxteVos
{
    /// <summary>
    /// A binary grey map (PGM "P5") as the unit streams its camera frames: "P5", width, height and
    /// the maximum grey value separated by white space ('#' starts a comment), then the pixels row
    /// by row, one byte each, or two (most significant first) when the maximum is above 255.
    /// </summary>
    public class PixelMap
    {
        public PixelMap(Stream stream)
        {
            if (ReadToken(stream) != "P5")
            {
                throw new InvalidDataException("Not a binary grey map");
            }
            int width = int.Parse(ReadToken(stream));
            int height = int.Parse(ReadToken(stream));
            int maxGrey = int.Parse(ReadToken(stream));
            int bytesPerPixel = maxGrey > 255 ? 2 : 1;

            byte[] pixels = new byte[width * height * bytesPerPixel];
            int read = 0, count;
            while (read < pixels.Length && (count = stream.Read(pixels, read, pixels.Length - read)) > 0)
            {
                read += count;
            }
            if (read < pixels.Length)
            {
                throw new EndOfStreamException();
            }

            GreyMap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData data = GreyMap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] row = new byte[data.Stride];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * bytesPerPixel;
                    int grey = bytesPerPixel == 1 ? pixels[i] : (pixels[i] << 8) | pixels[i + 1];
                    row[3 * x] = row[3 * x + 1] = row[3 * x + 2] = (byte)(grey * 255 / maxGrey);
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, data.Stride);
            }
            GreyMap.UnlockBits(data);
        }

        public Bitmap GreyMap { get; private set; }

        /// <summary>
        /// The next header field; the one white-space byte that ends it is read with it.
        /// </summary>
        private static string ReadToken(Stream stream)
        {
            StringBuilder token = new StringBuilder();
            int c;
            while ((c = stream.ReadByte()) != -1)
            {
                if (c == '#' && token.Length == 0)
                {
                    while ((c = stream.ReadByte()) != -1 && c != '\n') { }
                }
                else if (char.IsWhiteSpace((char)c))
                {
                    if (token.Length > 0) break;
                }
                else
                {
                    token.Append((char)c);
                }
            }
            return token.ToString();
        }
    }
}
