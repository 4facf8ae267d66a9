// Stand-in for ZXing.Net.Mobile (Android): BarcodeWriter encodes with the real ZXing.Net and draws the modules into a Bitmap.
using SkiaSharp;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Mobile
{
    public class BarcodeWriter : BarcodeWriter<Android.Graphics.Bitmap>
    {
        public BarcodeWriter() { Renderer = new BitmapRenderer(); }
    }

    public class BitmapRenderer : IBarcodeRenderer<Android.Graphics.Bitmap>
    {
        public Android.Graphics.Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        public Android.Graphics.Bitmap Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var pixels = new SKBitmap(matrix.Width, matrix.Height);
            for (var y = 0; y < matrix.Height; y++)
                for (var x = 0; x < matrix.Width; x++)
                    pixels.SetPixel(x, y, matrix[x, y] ? SKColors.Black : SKColors.White);
            return new Android.Graphics.Bitmap(pixels);
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public class ZXingBarcodeImageViewRenderer
    {
        // Only keeps the renderer's assembly in the app, as on Android; nothing to set up.
        public static void Init() { }
    }
}
