// Stand-in for Xamarin.Android's Android.Graphics: real pixels, matrix rotation and PNG output, handed on to SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        /// <summary>
        /// This stub's four-int constructor takes alpha first. Xamarin.Android's Color(int, int,
        /// int, int) takes red, green, blue and then alpha.
        /// </summary>
        public Color(int a, int r, int g, int b) { A = (byte)a; R = (byte)r; G = (byte)g; B = (byte)b; }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Rgb(int red, int green, int blue) => new Color(255, red, green, blue);

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value = SKMatrix.Identity;

        public bool PreRotate(float degrees)
        {
            Value = Value.PreConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        internal readonly SKBitmap Pixels;

        internal Bitmap(SKBitmap pixels) { Pixels = pixels; }

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;

        public void Recycle() => Pixels.Dispose();

        // The (x, y, width, height) part of source, transformed by m; the result is the bounds of the transformed part.
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // Android's createBitmap throws IllegalArgumentException when x, y, width or height
            // fall outside the source, or when width or height is not positive. This stub checks
            // none of these.
            var matrix = m?.Value ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            using (var image = SKImage.FromBitmap(source.Pixels))
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(matrix);
                var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);
                canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height), sampling, null);
            }
            return new Bitmap(result);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var encoded = format switch { CompressFormat.Png => SKEncodedImageFormat.Png, CompressFormat.Jpeg => SKEncodedImageFormat.Jpeg, _ => SKEncodedImageFormat.Webp };
            using (var data = Pixels.Encode(encoded, quality))
            {
                if (data == null) return false;
                data.SaveTo(stream);
                return true;
            }
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }

        public void SetColor(Color color) => Color = color;
    }
}
