using System;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace EvreRex.Common
{
    /// <summary>
    /// A decoded image (PNG with alpha) that PngImage draws.
    /// </summary>
    public class DrawableBitmap : IDisposable
    {
        private Bitmap m_Bitmap;

        public DrawableBitmap(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                Load(stream);
            }
        }

        public DrawableBitmap(Assembly assembly, string resourceName)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new ArgumentException("Resource not found: " + resourceName);
                }
                Load(stream);
            }
        }

        public DrawableBitmap(MemoryStream stream)
        {
            Load(stream);
        }

        public DrawableBitmap(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                Load(stream);
            }
        }

        // The image is copied so that it does not hold on to the stream.
        private void Load(Stream stream)
        {
            using (Image image = Image.FromStream(stream))
            {
                m_Bitmap = new Bitmap(image);
            }
        }

        /// <summary>
        /// The decoded image
        /// </summary>
        public Image GetImage()
        {
            return m_Bitmap;
        }

        public Size GetSize()
        {
            return m_Bitmap.Size;
        }

        /// <summary>
        /// Draws the image stretched into a rectangle whose Width and Height hold its right and
        /// bottom edges.
        /// </summary>
        public void Draw(Graphics gr, Rectangle ltrb)
        {
            gr.DrawImage(m_Bitmap, new Rectangle(ltrb.X, ltrb.Y, ltrb.Width - ltrb.X, ltrb.Height - ltrb.Y));
        }

        public void Dispose()
        {
            if (m_Bitmap != null)
            {
                m_Bitmap.Dispose();
                m_Bitmap = null;
            }
        }
    }
}
