/*
 * A page that, after loading its XAML layout, starts a one-time data load, and has a handler that
 * opens a YouTube channel through the device launcher.
 */
using JaldeTix.Extensions;
using JaldeTix.ViewModels;
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipesPage : ContentPage
    {
        public RecipesPage()
        {
            InitializeComponent();
            this.LoadDataOneTimeAsync();
        }

        /// <summary>
        /// The handler is async void, so an exception escaping it could not be caught by the
        /// caller; the try/catch keeps launcher failures inside.
        /// </summary>
        async void openYoutubeChannel(object sender, EventArgs e)
        {
            try
            {
                await Launcher.TryOpenAsync("https://www.youtube.com/c/JaldetixOficial");
            }
            catch (Exception f)
            {

                // The failure is reported to App Center rather than crashing the app.
                Crashes.TrackError(f);
            }
        }
    }
}
