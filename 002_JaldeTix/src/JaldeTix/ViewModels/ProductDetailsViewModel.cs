/*
 * Shares the current promotion's image through the platform share sheet. The command handler
 * downloads the image from CurrentPromotionItem.Url as a PNG stream with FFImageLoading, writes
 * the bytes into the app cache directory, and passes that file to Xamarin.Essentials Share while a
 * loading dialog is shown. SetPromotionItem must be called before the command runs, because the
 * handler reads the promotion it stores.
 */
using Acr.UserDialogs;
using FFImageLoading;
using Infra = JaldeTix.Infrastructure.Models;
using Microsoft.AppCenter.Crashes;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using StreamExtensions = FFImageLoading.StreamExtensions;
using TaskParameterExtensions = FFImageLoading.TaskParameterExtensions;
using TaskParameterPlatformExtensions = FFImageLoading.TaskParameterPlatformExtensions;
using JaldeTix.Models;

namespace JaldeTix.ViewModels
{
    public class ProductDetailsViewModel : Infrastructure.ViewModels.ProductDetailsViewModel
    {
        public ProductDetailsViewModel() : base()
        {
            this.SharePromotionCommand = new Command(SharePromotionCommandExecute);
        }

        /// <summary>
        /// This is async void because it is a command handler, so the try/catch is all that stops
        /// an exception from escaping to the UI thread.
        /// </summary>
        private async void SharePromotionCommandExecute(object obj)
        {
            try
            {
                using (UserDialogs.Instance.Loading("Cargando..."))
                {
                    // The name is fixed, so each share overwrites the image cached by the previous
                    // one.
                    var fileName = "Promotion.png";
                    string localFilePath = Path.Combine(FileSystem.CacheDirectory, fileName);
                    // A null CurrentPromotionItem or Url throws here; the catch reports it, and
                    // the using block still closes the loading dialog.
                    using var imageStream = await ImageService.Instance.LoadUrl(CurrentPromotionItem.Url.ToString()).AsPNGStreamAsync();
                    var imageArray = imageStream.ToByteArray();
                    File.WriteAllBytes(localFilePath, imageArray);

                    // Share the local file                
                    await Share.RequestAsync(new ShareFileRequest
                    {
                        File = new ShareFile(localFilePath)
                    });
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Stores the promotion that SharePromotionCommandExecute later downloads and shares.
        /// </summary>
        public void SetPromotionItem(ProductItem currentPromotionItem)
        {
            this.CurrentPromotionItem = currentPromotionItem;
        }
    }
}
