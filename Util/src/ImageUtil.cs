using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Runtime.InteropServices;

namespace Util
{
    public static class ImageUtil
    {
        #region Native Code Wrapping
        /// <summary>
        /// Native row copy used by CropImage. The count is in bytes.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        private static unsafe extern void* memcpy(void* dest, void* src, int count);
        #endregion

        public static float GetImageDpi(Image img)
        {
            return img.HorizontalResolution;
        }        

        #region Image copying

        public static Bitmap CopyBitmap(Bitmap bmp) 
        {
            return bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), bmp.PixelFormat);
        }
        #endregion

        #region Bitmap creation

        /// <summary>
        /// Reuses bmp when its size already matches and replaces it otherwise. The caller keeps
        /// ownership of the result, and a replaced bitmap is disposed here.
        /// </summary>
        public static void CreateBitmap(int width, int height, ref Bitmap bmp)
        {
            if (bmp != null)
            {
                if (bmp.Width != width || bmp.Height != height)
                {
                    bmp.Dispose();
                    bmp = null;
                }
            }

            if (bmp == null)
            {
                bmp = new Bitmap(width, height, PixelFormat.Format32bppRgb);
            }
        }
        #endregion

        #region Bitmap rotation

        /// <summary>
        /// Rotation of the bitmap
        /// </summary>
        public static Bitmap TransformBitmap(Bitmap img, float rotation, bool vFlip, bool hFlip)
        {
            Bitmap res = null;

            // For 0 and 180 degrees the target keeps the source size. Any other angle is treated
            // as a quarter turn, so width and height swap, e.g. 640x480 becomes 480x640.
            if (rotation == 0.0f || rotation == 180.0f)
            {
                res = new Bitmap(img.Width, img.Height, img.PixelFormat);
            }
            else
            {
                res = new Bitmap(img.Height, img.Width, img.PixelFormat);
            }

            using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(res))
            {
                // Inverts the y axis and moves the origin to the centre of the target. It is
                // applied to the drawing points below, after drawrot, to centre them on it.
                Matrix flipMatrix = new Matrix(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f);
                flipMatrix.Translate(res.Width / 2, res.Height/ 2, MatrixOrder.Append);
                
                float v = vFlip ? 1 : -1;
                float h = hFlip ? 1 : -1;

                // At 0 and 180 degrees each flip flag drives the other axis with the opposite
                // sign. This is needed because flipMatrix inverts the y axis of the drawing
                // points.
                if (rotation == 180.0f || rotation == 0.0f)
                {
                    v = hFlip ? -1 : 1;
                    h = vFlip ? -1 : 1;
                }

                // rotation and mirroring
                Matrix drawrot = new Matrix();
                // Rotates about the image centre, then moves that centre to the origin so the
                // target transform can re-centre it.
                drawrot.RotateAt(360 - rotation, new PointF(img.Width / 2, img.Height / 2), MatrixOrder.Append);
                drawrot.Translate(-img.Width / 2, -img.Height / 2, MatrixOrder.Append);
                drawrot.Scale(v, h, MatrixOrder.Append);

                GraphicsPath pth = new GraphicsPath();
                // DrawImage takes the upper-left, upper-right and lower-left corners in that
                // order. Listing them bottom-up cancels the inverted y axis.
                pth.AddPolygon(new Point[] { new Point(0,img.Height),new Point(img.Width, img.Height), new Point(0, 0) });
                pth.Transform(drawrot);
                pth.Transform(flipMatrix);

                PointF[] pnt = pth.PathPoints;
                gfx.DrawImage(img, pnt);
            }
            return res;
        }
        #endregion

        #region Image cropping

        public static Bitmap CropImage(Bitmap img, Rectangle PixelRegion)
        {
            // Zero or negative sizes, and regions that reach outside the source, are rejected
            // before anything is allocated or locked.
            if (PixelRegion.Width <= 0 || PixelRegion.Height <= 0) throw new Exception("ImageUtil.CropImage - The width and the height of the selected region must be greater than 0.");
            if (!new Rectangle(0, 0, img.Width, img.Height).Contains(PixelRegion)) throw new Exception("ImageUtil.CropImage - The selected region must lie inside the image.");
            // The new bitmap uses the default 32bpp ARGB format, which gives the four bytes per
            // pixel that the row copy relies on. The source is locked in that format too, so
            // GDI+ converts other formats, e.g. 24 bits per pixel, as it reads them.
            Bitmap res = new Bitmap(PixelRegion.Width, PixelRegion.Height);

            BitmapData srcData = img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadOnly, res.PixelFormat);
            BitmapData dstData = res.LockBits(new Rectangle(0, 0, res.Width, res.Height), ImageLockMode.WriteOnly, res.PixelFormat);

            unsafe
            {
                byte* src = (byte*)srcData.Scan0.ToPointer();
                byte* dst = (byte*)dstData.Scan0.ToPointer();
                for (int row = 0; row < PixelRegion.Height; ++row)
                {
                    // Copies one row per iteration, four bytes per pixel; the check above keeps
                    // the region inside the locked buffer.
                    memcpy(dst + row * dstData.Stride, src + (row + PixelRegion.Y) * srcData.Stride + PixelRegion.X * 4, PixelRegion.Width * 4);//4 bytes further
                }
            }

            // Both bitmaps stay locked until every row is copied. An exception inside the loop
            // would leave them locked.
            img.UnlockBits(srcData);
            res.UnlockBits(dstData);

            return res;
        }

        #endregion

        #region Image Scaling
        public static Bitmap ScaleImage(Image img, float sx, float sy)
        {
            Bitmap res = new Bitmap((int)(img.Width * sx), (int)(img.Height * sy));
            using (Graphics gfx = Graphics.FromImage(res))
            {
                gfx.DrawImage(img, 0, 0, res.Width, res.Height);
            }
            return res;
        }
        #endregion
    }
}
