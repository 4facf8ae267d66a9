/*
 * Platform device contract: turns barcode data into bytes in a given format with optional
 * rotation, maximizes or restores screen brightness, and colors the status bar per theme.
 */
using ZXing;
using ZXing.Common;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.Interfaces
{
    public interface IDeviceService
    {
        byte[] GetBarCodeByteArrayAsync(string barcodeData, BarcodeFormat format, EncodingOptions options, int rotationDegrees = 0);
        void MaxBrightnessScreenAsync(bool RestoreBrightness = false);
        void ChangeDeviceStatusBarColor(OSAppTheme themeToChange);
    }
}
