/*
 * Decodes an image from a byte array and writes it as a JPEG file into a folder, creating the
 * folder if needed. A helper can also produce a half-size bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;

namespace Repository.Common
{
    public static class SaveImageCommon
    {
        public static async Task SaveImage(string path, string nameFile, byte[] imageBytes)
        {
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                var ms = new MemoryStream(imageBytes, 0, imageBytes.Length);

                ms.Write(imageBytes, 0, imageBytes.Length);
                ms.Position = 0;

                // Image.FromStream throws if the bytes are not a format GDI+ can decode. The file
                // is always saved as JPEG, whatever the source format or the extension in
                // nameFile.
                var image = Image.FromStream(ms, true);

                image.Save(Path.Combine(path, nameFile), ImageFormat.Jpeg);

                ms.Close();
                ms.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static Image ScaleImage(Image image)
        {
            // Both dimensions are halved and truncated, so an image of 801x600 becomes 400x300.
            var width = (int)(image.Width * 0.5);
            var hight = (int)(image.Height * 0.5);

            var imageScale = new Bitmap(width, hight);
            
            var graphics = Graphics.FromImage(imageScale);

            graphics.DrawImage(image, 0, 0, width, hight);

            return imageScale;
        }
    }
}
