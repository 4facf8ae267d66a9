/*
 * Code-behind for a store map page that switches between overlay panels in front of the map. The
 * panels are the another-location options, the search-another-place controls, the place details
 * and the store details. Each switch scales and fades one panel to 0 and another to 1, and flips
 * IsEnabled, which is the only record of which panel is showing. Pin clicks set the shared
 * isPinClick flag and open store details, while plain map clicks read that flag after a delay to
 * decide whether to close them. Tapping the store's phone label opens the dialer.
 */
using System;
using System.Threading.Tasks;
using JaldeTix.Controls;
using JaldeTix.Models;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JaldeTix.Views
{
    /// <summary>
    /// XAML code behind class of store view
    /// </summary>
    public partial class StoresView : ContentPage
    {
        /// <summary>
        /// Duration in milliseconds of every ScaleTo and FadeTo here; it is uint because those
        /// methods take a uint length.
        /// </summary>
        private uint animationTime = 150;

        /// <summary>
        /// Set by a pin click and reset by the map-click handler after it has been read.
        /// </summary>
        private bool isPinClick;
        

        #region Search UI Events

        /// <summary>
        /// The animations are not awaited, so scale and fade run together and IsEnabled changes at
        /// once, before they finish.
        /// </summary>
        private void SearchAnotherLocationShowAnimationClick(object sender, EventArgs e)
        {
            //Hide search another place options
            anotherLocationContainer.ScaleTo(0, animationTime, Easing.Linear);
            anotherLocationContainer.FadeTo(0, animationTime, Easing.Linear);
            anotherLocationContainer.IsEnabled = false;

            //Show search another place controls
            searchAnotherPlaceContainer.ScaleTo(1, animationTime, Easing.Linear);
            searchAnotherPlaceContainer.FadeTo(1, animationTime, Easing.Linear);
            searchAnotherPlaceContainer.IsEnabled = true;
        }

        private async void BackButtonShowAnimationClick(object sender, EventArgs e)
        {
            // The search control is cleared before the panels animate, so the hide starts only
            // after ClearData completes.
            await searchControl.ClearData();

            //Hide search another place container
            searchAnotherPlaceContainer.ScaleTo(0, animationTime, Easing.Linear);
            searchAnotherPlaceContainer.FadeTo(0, animationTime, Easing.Linear);
            searchAnotherPlaceContainer.IsEnabled = false;

            //Show search another place options
            anotherLocationContainer.ScaleTo(1, animationTime, Easing.Linear);
            anotherLocationContainer.FadeTo(1, animationTime, Easing.Linear);
            anotherLocationContainer.IsEnabled = true;
        }

        /// <summary>
        /// A picked search result leads to the place details panel instead of back to the options.
        /// </summary>
        private async void selectedItemTapped(object sender, EventArgs e)
        {
            await searchControl.ClearData();

            //Hide search another place container
            searchAnotherPlaceContainer.ScaleTo(0, animationTime, Easing.Linear);
            searchAnotherPlaceContainer.FadeTo(0, animationTime, Easing.Linear);
            searchAnotherPlaceContainer.IsEnabled = false;

            //Show place location details controls
            placeLocationDetailsContainer.ScaleTo(1, animationTime, Easing.Linear);
            placeLocationDetailsContainer.FadeTo(1, animationTime, Easing.Linear);
            placeLocationDetailsContainer.IsEnabled = true;
        }

        private void BackButtonPlaceDetailsShowAnimationClick(object sender, EventArgs e)
        {
            //Hide place details container
            placeLocationDetailsContainer.ScaleTo(0, animationTime, Easing.Linear);
            placeLocationDetailsContainer.FadeTo(0, animationTime, Easing.Linear);
            placeLocationDetailsContainer.IsEnabled = false;

            //Show search another place controls
            anotherLocationContainer.ScaleTo(1, animationTime, Easing.Linear);
            anotherLocationContainer.FadeTo(1, animationTime, Easing.Linear);
            anotherLocationContainer.IsEnabled = true;
        }
        #endregion

        #region Map events

        /// <summary>
        /// Acts only while store details are hidden. It closes just the first enabled panel in the
        /// order below, so it relies on at most one of them being open. If none is open, it only
        /// shows store details.
        /// </summary>
        private void map_OnClickMapOrPin(object sender, ClickMapOrPinEventsArgs e)
        {
            isPinClick = true;
            if (storeDetailsContainer.IsEnabled == false)
            {
                //Hide extra containers (view in front of map)

                if(placeLocationDetailsContainer.IsEnabled == true)
                {
                    placeLocationDetailsContainer.ScaleTo(0, animationTime, Easing.Linear);
                    placeLocationDetailsContainer.FadeTo(0, animationTime, Easing.Linear);
                    placeLocationDetailsContainer.IsEnabled = false;
                } else if(searchAnotherPlaceContainer.IsEnabled == true)
                {
                    searchAnotherPlaceContainer.ScaleTo(0, animationTime, Easing.Linear);
                    searchAnotherPlaceContainer.FadeTo(0, animationTime, Easing.Linear);
                    searchAnotherPlaceContainer.IsEnabled = false;
                } else if (anotherLocationContainer.IsEnabled == true)
                {
                    anotherLocationContainer.ScaleTo(0, animationTime, Easing.Linear);
                    anotherLocationContainer.FadeTo(0, animationTime, Easing.Linear);
                    anotherLocationContainer.IsEnabled = false;
                }

                //Show store details container
                storeDetailsContainer.ScaleTo(1, animationTime, Easing.Linear);
                storeDetailsContainer.FadeTo(1, animationTime, Easing.Linear);
                storeDetailsContainer.IsEnabled = true;

            }
        }

        private async void map_MapClicked(object sender, Xamarin.Forms.Maps.MapClickedEventArgs e)
        {
            // The 500 ms wait gives a pin click from the same tap time to set isPinClick before it
            // is read. Without it, tapping a pin could close the details it just opened.
            await Task.Delay(500);

            if (!isPinClick)
            {
                HideStoreDetails();
            }

            // Reset in both cases, so each pin click suppresses only one map-click hide.
            isPinClick = false;
        }

        private void hideStoreDetails(object sender, System.EventArgs e)
        {
            HideStoreDetails();
        }

        /// <summary>
        /// Always returns to the another-location options, whichever panel was closed when store
        /// details opened; does nothing if details are already hidden.
        /// </summary>
        private void HideStoreDetails()
        {
            if (storeDetailsContainer.IsEnabled == true)
            {
                //Hide store details container
                storeDetailsContainer.ScaleTo(0, animationTime, Easing.Linear);
                storeDetailsContainer.FadeTo(0, animationTime, Easing.Linear);
                storeDetailsContainer.IsEnabled = false;

                //Show another location search container 
                anotherLocationContainer.ScaleTo(1, animationTime, Easing.Linear);
                anotherLocationContainer.FadeTo(1, animationTime, Easing.Linear);
                anotherLocationContainer.IsEnabled = true;
            }
        }
        #endregion


        #region Store events

        private void callStoreTapped(object sender, EventArgs e)
        {

            try
            {
                // Strips parentheses, hyphens and spaces, so "(12) 345-678" becomes "12345678". A
                // sender that is not a Label gives null, and no call is made.
                string storeNumber = (sender as Label)?.Text?.Replace("(", "")?.Replace(")", "")?.Replace("-", "")?.Replace(" ", "");

                if (!string.IsNullOrEmpty(storeNumber))
                {
                    PhoneDialer.Open(storeNumber);
                }
            }
            catch (Exception ex)
            {
                // Dialer failures are reported to App Center instead of escaping the tap handler.
                Crashes.TrackError(ex);
            }
        }
        #endregion
    }
}
