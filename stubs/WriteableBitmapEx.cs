// 替身：WriteableBitmapEx 库中分时图用到的绘图调用（任何可用的包源都没有这个库）。
// 直接写 BackBuffer（调用者须先 Lock），矩形与线段两端都画，超出位图的部分裁掉，并标记改动区域。
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// 创建可绘制的位图
    /// </summary>
    public static class BitmapFactory
    {
        /// <summary>
        /// 新建 Pbgra32 格式的位图
        /// </summary>
        public static WriteableBitmap New(int pixelWidth, int pixelHeight)
        {
            return new WriteableBitmap(pixelWidth, pixelHeight, 96, 96, PixelFormats.Pbgra32, null);
        }
    }

    /// <summary>
    /// 位图上的绘图扩展方法
    /// </summary>
    public static class WriteableBitmapExtensions
    {
        /// <summary>
        /// 清成全透明
        /// </summary>
        public static void Clear(this WriteableBitmap bmp)
        {
            byte[] zeros = new byte[bmp.BackBufferStride * bmp.PixelHeight];
            // Like every method here, this writes BackBuffer and adds a dirty rect without taking
            // the lock itself, so the caller must already hold Lock. The library's drawing methods
            // instead lock the bitmap themselves through their bitmap context.
            Marshal.Copy(zeros, 0, bmp.BackBuffer, zeros.Length);
            bmp.AddDirtyRect(new Int32Rect(0, 0, bmp.PixelWidth, bmp.PixelHeight));
        }

        /// <summary>
        /// 画线段
        /// </summary>
        public static void DrawLine(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            DrawLineDDA(bmp, x1, y1, x2, y2, color);
        }

        /// <summary>
        /// 用 DDA 算法画线段，先把线段裁到位图之内
        /// </summary>
        public static void DrawLineDDA(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            double dx = (double)x2 - x1;
            double dy = (double)y2 - y1;
            double[] range = new double[] { 0, 1 };
            if (!ClipEdge(-dx, x1, range) || !ClipEdge(dx, bmp.PixelWidth - 1.0 - x1, range)
                || !ClipEdge(-dy, y1, range) || !ClipEdge(dy, bmp.PixelHeight - 1.0 - y1, range))
            {
                return;
            }
            double startX = x1 + range[0] * dx;
            double startY = y1 + range[0] * dy;
            double lengthX = (range[1] - range[0]) * dx;
            double lengthY = (range[1] - range[0]) * dy;
            int steps = (int)Math.Ceiling(Math.Max(Math.Abs(lengthX), Math.Abs(lengthY)));
            int pixel = ToPixel(color);
            for (int i = 0; i <= steps; i++)
            {
                double t = steps == 0 ? 0 : (double)i / steps;
                SetPixel(bmp, (int)Math.Round(startX + lengthX * t), (int)Math.Round(startY + lengthY * t), pixel);
            }
            MarkDirty(bmp, (int)Math.Min(startX, startX + lengthX), (int)Math.Min(startY, startY + lengthY),
                (int)Math.Ceiling(Math.Max(startX, startX + lengthX)), (int)Math.Ceiling(Math.Max(startY, startY + lengthY)));
        }

        /// <summary>
        /// Liang-Barsky 裁剪的一条边：把参数区间 range 收窄到 p * t &lt;= q 的部分
        /// </summary>
        /// <returns>线段整段在边外返回 false</returns>
        private static bool ClipEdge(double p, double q, double[] range)
        {
            if (p == 0)
            {
                return q >= 0;
            }
            double r = q / p;
            if (p < 0)
            {
                range[0] = Math.Max(range[0], r);
            }
            else
            {
                range[1] = Math.Min(range[1], r);
            }
            return range[0] <= range[1];
        }

        /// <summary>
        /// 画矩形边框
        /// </summary>
        public static void DrawRectangle(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            DrawLineDDA(bmp, x1, y1, x2, y1, color);
            DrawLineDDA(bmp, x1, y2, x2, y2, color);
            DrawLineDDA(bmp, x1, y1, x1, y2, color);
            DrawLineDDA(bmp, x2, y1, x2, y2, color);
        }

        /// <summary>
        /// 填充矩形
        /// </summary>
        public static void FillRectangle(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            int pixel = ToPixel(color);
            int left = Math.Max(Math.Min(x1, x2), 0);
            int top = Math.Max(Math.Min(y1, y2), 0);
            int right = Math.Min(Math.Max(x1, x2), bmp.PixelWidth - 1);
            int bottom = Math.Min(Math.Max(y1, y2), bmp.PixelHeight - 1);
            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    SetPixel(bmp, x, y, pixel);
                }
            }
            MarkDirty(bmp, left, top, right, bottom);
        }

        /// <summary>
        /// 以 (xc, yc) 为中心、xr 和 yr 为半径画椭圆
        /// </summary>
        public static void DrawEllipseCentered(this WriteableBitmap bmp, int xc, int yc, int xr, int yr, Color color)
        {
            int pixel = ToPixel(color);
            for (int x = -xr; x <= xr; x++)
            {
                int y = xr == 0 ? yr : (int)Math.Round(yr * Math.Sqrt(1 - (double)x * x / ((double)xr * xr)));
                SetPixel(bmp, xc + x, yc + y, pixel);
                SetPixel(bmp, xc + x, yc - y, pixel);
            }
            for (int y = -yr; y <= yr; y++)
            {
                int x = yr == 0 ? xr : (int)Math.Round(xr * Math.Sqrt(1 - (double)y * y / ((double)yr * yr)));
                SetPixel(bmp, xc + x, yc + y, pixel);
                SetPixel(bmp, xc - x, yc + y, pixel);
            }
            MarkDirty(bmp, xc - xr, yc - yr, xc + xr, yc + yr);
        }

        /// <summary>
        /// 颜色转为预乘 alpha 的 Pbgra32 像素
        /// </summary>
        private static int ToPixel(Color color)
        {
            int a = color.A;
            return (a << 24) | ((color.R * a / 255) << 16) | ((color.G * a / 255) << 8) | (color.B * a / 255);
        }

        private static void SetPixel(WriteableBitmap bmp, int x, int y, int pixel)
        {
            if (x >= 0 && y >= 0 && x < bmp.PixelWidth && y < bmp.PixelHeight)
            {
                Marshal.WriteInt32(bmp.BackBuffer, y * bmp.BackBufferStride + x * 4, pixel);
            }
        }

        /// <summary>
        /// 把两角之间、位图之内的区域标记为改动
        /// </summary>
        private static void MarkDirty(WriteableBitmap bmp, int left, int top, int right, int bottom)
        {
            left = Math.Max(left, 0);
            top = Math.Max(top, 0);
            right = Math.Min(right, bmp.PixelWidth - 1);
            bottom = Math.Min(bottom, bmp.PixelHeight - 1);
            if (left <= right && top <= bottom)
            {
                bmp.AddDirtyRect(new Int32Rect(left, top, right - left + 1, bottom - top + 1));
            }
        }
    }
}
