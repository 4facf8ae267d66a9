/*
 * Android IDeviceService, resolved through the Forms DependencyService, that renders barcodes to
 * PNG bytes and controls screen brightness. Barcodes go through writer, rotation and compression,
 * and both bitmaps are freed afterwards. For brightness, the system value is saved in Settings
 * before the window goes to full, and that saved value is put back later, so the save call must
 * come before the restore call.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Interfaces;
using System;
using System.IO;
using ZXing.Common;
using ZXing.Mobile;
using Xamarin.Essentials;
using AndroidX.Core.View;
using AndroidX.Core.Content;

[assembly: Xamarin.Forms.Dependency(typeof(JaldeTix.Droid.Services.DeviceService))]

namespace JaldeTix.Droid.Services
{
    public class DeviceService : IDeviceService
    {
        public DeviceService()
        {
        }

        /// <summary>
        /// Returns null when barcodeData is blank, when format is All_1D (no writer is created), or
        /// when any step throws; the exception is only written to the console. Options replace the
        /// writer's defaults only when they are non-null.
        /// </summary>
        public byte[] GetBarCodeByteArrayAsync(string barcodeData, ZXing.BarcodeFormat format, EncodingOptions options, int rotationDegrees = 0)
        {
            byte[] result = null;

            try
            {
                BarcodeWriter barcodeWriter = null;

                if (!string.IsNullOrWhiteSpace(barcodeData))
                {
                    if (format != ZXing.BarcodeFormat.All_1D)
                    {
                        barcodeWriter = new BarcodeWriter
                        {
                            Format = format
                        };

                        if (options != null)
                        {
                            barcodeWriter.Options = options;
                        }
                    }
                }

                var barcodeAsBitmap = barcodeWriter?.Write(barcodeData);
                if (barcodeAsBitmap != null)
                {
                    var barcodeRotated = RotateBitmap(barcodeAsBitmap, rotationDegrees);
                    result = GetByteArrayFromBitmap(barcodeRotated);
                    // Both bitmaps are recycled to free native pixel memory once the PNG bytes
                    // have been copied out.
                    barcodeRotated.Recycle();
                    barcodeAsBitmap.Recycle();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Failed to update image: {0}", ex));
            }

            return result;
        }

        public Bitmap RotateBitmap(Bitmap original, float degrees)
        {
            Matrix matrix = new Matrix();
            matrix.PreRotate(degrees);
            // The whole image is transformed with filtering on; at 90 or 270 degrees the output's
            // width and height are swapped.
            return Bitmap.CreateBitmap(original, 0, 0, original.Width, original.Height, matrix, true);
        }

        public byte[] GetByteArrayFromBitmap(Bitmap bmp)
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // PNG is lossless, so the quality value of 100 does not change the output.
            bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
            return stream.ToArray();
        }

        public void MaxBrightnessScreenAsync(bool RestoreBrightness = false)
        {
            if (!RestoreBrightness)
            {
                Settings.CurrentScreenBirghtness = GetBrightness();
                SetBrightness(1.0f);
            }
            else
            {
                SetBrightness((float)Settings.CurrentScreenBirghtness);
            }            
        }

        private void SetBrightness(float brightness)
        {
            Window window = Platform.CurrentActivity.Window;
            WindowManagerLayoutParams attributes = new WindowManagerLayoutParams();

            attributes.CopyFrom(window.Attributes);
            // The params are copied first so the window keeps its other attributes. The override
            // applies only to the current activity's window and leaves the system setting
            // unchanged.
            attributes.ScreenBrightness = brightness;
            window.Attributes = attributes;
        }

        private float GetBrightness()
        {
            var brightness = global::Android.Provider.Settings.System.GetInt(Platform.CurrentActivity.ContentResolver, 
                Android.Provider.Settings.System.ScreenBrightness);

            // The system setting runs from 0 to 255, but window brightness takes 0 to 1; for
            // example, 128 becomes 128/255 ≈ 0.50.
            return brightness / 255f;
        }

        public void ChangeDeviceStatusBarColor(Xamarin.Forms.OSAppTheme themeToChange)
        {
        }
    }
}
