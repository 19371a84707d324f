using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Util;

namespace Example
{
    /// <summary>
    /// Usage: Example.exe folder image. Turns the image by the rotation kept in the folder's
    /// config, crops its centre, halves it and saves it as PNG in the folder.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string folder = args[0];
            Log.Init(folder);

            var config = new XmlConfig(Path.Combine(folder, "config.xml"));
            config.SetValue("Example", "Rotation", 90);
            int rotation = config.GetValueInt("/config/Example/Rotation", 0);

            // new Bitmap(Image) gives 32 bits a pixel, never an indexed format that TransformBitmap
            // could not draw on.
            using (Image file = Image.FromFile(args[1]))
            using (Bitmap image = new Bitmap(file))
            using (Bitmap turned = ImageUtil.TransformBitmap(image, rotation, false, false))
            using (Bitmap centre = ImageUtil.CropImage(turned, new Rectangle(turned.Width / 4, turned.Height / 4, turned.Width / 2, turned.Height / 2)))
            using (Bitmap half = ImageUtil.ScaleImage(centre, 0.5f, 0.5f))
            {
                string result = Serialization.UpdateFilename(Path.Combine(folder, "result.png"));
                half.Save(result, ImageFormat.Png);
                Log.WriteLine("Wrote {0}", result);
                Console.WriteLine("Angle from centre to corner: {0}", Math2.Angle(image.Width / 2f, image.Height / 2f, image.Width, image.Height));
                Console.WriteLine(result);
            }
        }
    }
}
