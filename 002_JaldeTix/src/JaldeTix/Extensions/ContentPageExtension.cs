/*
 * Lets a page load its view model's data once. The extension subscribes a handler to Appearing,
 * and on first use the handler unsubscribes itself before awaiting LoadDataAsync on a
 * BaseViewModel binding context. Failures are reported to App Center instead of propagating.
 */
using JaldeTix.Infrastructure.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaldeTix.Extensions
{
    public static class ContentPageExtension
    {
        public static void LoadDataOneTimeAsync(this ContentPage contentPage)
        {
            contentPage.Appearing += ContentPage_Appearing;
        }

        /// <summary>
        /// This is async void because it is an event handler, so any exception must be caught here
        /// rather than reaching the caller.
        /// </summary>
        private static async void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                if (sender != null && sender is ContentPage)
                {
                    (sender as ContentPage).Appearing -= ContentPage_Appearing;
                }

                // A binding context that is not a BaseViewModel awaits a completed task, so
                // nothing is loaded.
                await (((sender as ContentPage)?.BindingContext as BaseViewModel)?.LoadDataAsync() ?? Task.CompletedTask);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
