/*
 * Checks ImageUtil's bitmap helpers on a tiny numbered image. Each pixel's red value is its
 * position, so reading the red values back shows where every pixel went after rotating, flipping,
 * cropping or scaling. The tests also check that CreateBitmap reuses a bitmap of the same size,
 * that a copy is independent of its source, and that the DPI comes from the horizontal resolution.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Util;
using Xunit;

namespace Tests
{
    public class ImageUtilTests
    {
        /// <summary>
        /// 4x2 pixels whose red value is their number, 1 to 8 in rows.
        /// </summary>
        private static Bitmap Numbered(PixelFormat format = PixelFormat.Format32bppArgb)
        {
            // Pixel (x, y) gets red y*4+x+1, so (0,0) is 1 and (3,1) is 8.
            var bmp = new Bitmap(4, 2, format);
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 4; x++)
                    bmp.SetPixel(x, y, Color.FromArgb(255, y * 4 + x + 1, 0, 0));
            return bmp;
        }

        /// <summary>
        /// Joins each row's red values and ends the row with a slash; every value is a single
        /// digit, so 4x2 reads "1234/5678/".
        /// </summary>
        private static string Pixels(Bitmap bmp)
        {
            string s = "";
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++) s += bmp.GetPixel(x, y).R;
                s += "/";
            }
            return s;
        }

        [Fact]
        public void TransformBitmapRotatesAndFlips()
        {
            using (Bitmap src = Numbered())
            {
                Assert.Equal("1234/5678/", Pixels(ImageUtil.TransformBitmap(src, 0, false, false)));
                Assert.Equal("8765/4321/", Pixels(ImageUtil.TransformBitmap(src, 180, false, false)));
                // The result is 2 wide and 4 high, and the right column 4,8 becomes the top row,
                // so 90 turns the picture a quarter anticlockwise as seen on screen; 270 below
                // turns it clockwise.
                Assert.Equal("48/37/26/15/", Pixels(ImageUtil.TransformBitmap(src, 90, false, false)));
                Assert.Equal("51/62/73/84/", Pixels(ImageUtil.TransformBitmap(src, 270, false, false)));
                // The first flag swaps the rows and the second, on the next line, mirrors the
                // columns.
                Assert.Equal("5678/1234/", Pixels(ImageUtil.TransformBitmap(src, 0, true, false)));
                Assert.Equal("4321/8765/", Pixels(ImageUtil.TransformBitmap(src, 0, false, true)));
            }
        }

        [Fact]
        public void CropImageCopiesTheRegionAndRefusesAnEmptyOne()
        {
            using (Bitmap src = Numbered())
            {
                Assert.Equal("23/67/", Pixels(ImageUtil.CropImage(src, new Rectangle(1, 0, 2, 2))));
                // Assert.Throws demands exactly Exception, not a subclass. A zero width fails, and
                // so do regions past the right edge (3+2>4) and past the bottom (1+2>2).
                Assert.Throws<Exception>(() => ImageUtil.CropImage(src, new Rectangle(1, 0, 0, 2)));
                Assert.Throws<Exception>(() => ImageUtil.CropImage(src, new Rectangle(3, 0, 2, 2)));
                Assert.Throws<Exception>(() => ImageUtil.CropImage(src, new Rectangle(0, 1, 2, 2)));
            }
            using (Bitmap photo = Numbered(PixelFormat.Format24bppRgb))
            {
                Assert.Equal("23/67/", Pixels(ImageUtil.CropImage(photo, new Rectangle(1, 0, 2, 2))));
            }
        }

        [Fact]
        public void CreateCopyAndScaleMakeTheRightBitmaps()
        {
            Bitmap bmp = null;
            ImageUtil.CreateBitmap(4, 2, ref bmp);
            Bitmap first = bmp;
            ImageUtil.CreateBitmap(4, 2, ref bmp);
            Assert.Same(first, bmp);
            ImageUtil.CreateBitmap(2, 4, ref bmp);
            Assert.NotSame(first, bmp);
            Assert.Equal(new Size(2, 4), bmp.Size);

            using (Bitmap src = Numbered())
            {
                Bitmap copy = ImageUtil.CopyBitmap(src);
                // Color.Blue has red 0, which is why the copy reads "0234".
                copy.SetPixel(0, 0, Color.Blue);
                Assert.Equal("1234/5678/", Pixels(src));
                Assert.Equal("0234/5678/", Pixels(copy));
                Assert.Equal(src.PixelFormat, copy.PixelFormat);

                Bitmap scaled = ImageUtil.ScaleImage(src, 2, 1.5f);
                // 4*2 gives 8 wide and 2*1.5 gives 3 high; the bottom-right pixel keeps the
                // source's last red value, 8.
                Assert.Equal(new Size(8, 3), scaled.Size);
                Assert.Equal(8, scaled.GetPixel(7, 2).R);

                src.SetResolution(150, 72);
                // The resolution is 150 across and 72 down, so the expected 150 shows that the
                // horizontal value is used.
                Assert.Equal(150f, ImageUtil.GetImageDpi(src));
            }
        }
    }
}
