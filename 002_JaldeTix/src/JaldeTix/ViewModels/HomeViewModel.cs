/*
 * Builds the home screen's tiles from three built-in entries and applies image URLs kept in
 * settings from the last fetch. It then fetches fresh URLs, applies them and saves them back.
 * Besides swapping tile images, fetched data can add a daily tip tile at the top and show a
 * special image popup at most once per view model instance. Tapping a tile either broadcasts it
 * over MessagingCenter or pushes the recipes or tips page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Work;
using JaldeTix.Extensions;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models.Enums;
using JaldeTix.Popups;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class HomeViewModel : Infrastructure.ViewModels.HomeViewModel
    {
        readonly IHomeItemsImageService homeItemsImageService;
        /// <summary>
        /// Set just before the special popup would be shown. Later calls skip the popup even if it
        /// was never displayed.
        /// </summary>
        bool isImageShowed;

        public HomeViewModel()
        {
            homeItemsImageService = DependencyService.Get<IHomeItemsImageService>();
            HomeItemTappedCommand = new Command<HomeItem>(HomeItemTappedCommandExecute);
        }

        async void HomeItemTappedCommandExecute(HomeItem homeItem)
        {
            if (homeItem == null)
            {
                return;
            }

            // DailyTip and any other type do nothing when tapped.
            switch (homeItem.TypeOfHomeItem)
            {
                case HomeItemType.Products:
                    // Products tiles are not navigated here; the item is broadcast under the
                    // "HomeItem" message for a subscriber to handle.
                    MessagingCenter.Send((Models.Home.HomeItem)homeItem, "HomeItem");
                    break;
                case HomeItemType.Recipes:
                    await Application.Current.MainPage.Navigation.PushAsync(new RecipesPage());
                    break;
                case HomeItemType.Tips:
                    await Application.Current.MainPage.Navigation.PushAsync(new MaxiTipsPage());
                    break;
            }
        }

        /// <summary>
        /// Cached images are applied before the network fetch, and the fetch overwrites them when
        /// it returns data.
        /// </summary>
        public async override Task LoadDataAsync()
        {
            LoadDefaultHomeItems();
            await LoadHomeItemsImagesAsync();
        }

        void LoadDefaultHomeItems()
        {
            // ImageUrl starts equal to DefaultImage. OverwriteHomeItems replaces only ImageUrl, so
            // DefaultImage keeps the built-in name.
            var homeItems = new List<HomeItem>()
            {
                new HomeItem
                {
                    ImageUrl = "products_image",
                    DefaultImage = "products_image",
                    TypeOfHomeItem = HomeItemType.Products
                },
                new HomeItem
                {
                    ImageUrl = "receipts_image",
                    DefaultImage = "receipts_image",
                    TypeOfHomeItem = HomeItemType.Recipes
                },
                new HomeItem
                {
                    ImageUrl = "maxi_tips_image",
                    DefaultImage = "maxi_tips_image",
                    TypeOfHomeItem = HomeItemType.Tips
                },
            };

            if (Helpers.Settings.LastHomeItems != null && Helpers.Settings.LastHomeItems.Any())
            {
                // The call is not awaited, so only the part up to its first await runs before
                // Items is set. The three tile URLs are set in that part.
                OverwriteHomeItems(Helpers.Settings.LastHomeItems, homeItems);
            }

            Items = new ObservableCollection<HomeItem>(homeItems);
        }

        /// <summary>
        /// Matches fetched images to tiles by Categoria. PRODUCTOS, RECETAS and TIPS set the three
        /// tiles' ImageUrl, INICIO adds a daily tip tile, and ESPECIAL shows a popup. A missing
        /// category sets that tile's ImageUrl to null. Being async void, it lets callers continue
        /// once it reaches its first await, and its errors are only tracked.
        /// </summary>
        async void OverwriteHomeItems(IEnumerable<Models.Home.HomeItemImage> homeItemImages, IEnumerable<HomeItem> homeItems)
        {
            try
            {
                if (homeItemImages != null && homeItemImages.Any())
                {
                    var products = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.Products);
                    if (products != null)
                    {
                        var productImage = homeItemImages.FirstOrDefault(a => a.Categoria == "PRODUCTOS")?.Url;
                        products.ImageUrl = productImage;
                    }

                    var recipes = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.Recipes);
                    if (recipes != null)
                    {
                        var recipeImage = homeItemImages.FirstOrDefault(a => a.Categoria == "RECETAS")?.Url;
                        recipes.ImageUrl = recipeImage;
                    }

                    var tips = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.Tips);
                    if (tips != null)
                    {
                        var tipImage = homeItemImages.FirstOrDefault(a => a.Categoria == "TIPS")?.Url;
                        tips.ImageUrl = tipImage;
                    }

                    var dailyTipImage = homeItemImages.FirstOrDefault(a => a.Categoria == "INICIO");
                    if (dailyTipImage != null && !string.IsNullOrEmpty(dailyTipImage.Url))
                    {
                        var url = dailyTipImage.Url.ValidateAbsoluteURLString();
                        if (!string.IsNullOrEmpty(url))
                        {
                            // The image is preloaded into FFImageLoading's cache before the tile
                            // appears. The tile goes in at index 0 only if no daily tip tile
                            // exists, so repeated loads keep just one.
                            await ImageService.Instance.LoadUrl(url).Preload().RunAsync();
                            
                            if (!Items.Any(a => a.TypeOfHomeItem == HomeItemType.DailyTip))
                            {
                                Items.Insert(0, new HomeItem
                                {
                                    TypeOfHomeItem = HomeItemType.DailyTip,
                                    ImageUrl = url
                                });
                            }
                        }
                    }

                    var specialContentImage = homeItemImages.FirstOrDefault(a => a.Categoria == "ESPECIAL");
                    if (specialContentImage != null && !string.IsNullOrEmpty(specialContentImage.Url))
                    {
                        var url = specialContentImage.Url.ValidateAbsoluteURLString();
                        if (!string.IsNullOrEmpty(url))
                        {
                            await ImageService.Instance.LoadUrl(url).Preload().RunAsync();
                            SpecialImagesPopup messageDialogPopup = new SpecialImagesPopup(url);

                            // The popup is built before this check, but only the first call to
                            // reach it goes on.
                            if (isImageShowed)
                            {
                                return;
                            }
                            
                            isImageShowed = true;
                            // On disappearing, the popup is popped only if it is still on top of
                            // the popup stack, so a popup opened above it is left alone.
                            messageDialogPopup.Disappearing += async (s, k) =>
                            {
                                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault() == messageDialogPopup)
                                    await Application.Current.MainPage.Navigation.PopPopupAsync();
                            };

                            // After half a second, the popup is shown only when the top navigation
                            // page is MainView with HomeView as its current page. Otherwise it is
                            // dropped, and isImageShowed stays true.
                            await Task.Delay(500);
                            
                            var displayDialog = false;
                            var currentPageInStack = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                            if (currentPageInStack != null && currentPageInStack is MainView)
                            {
                                var mainViewInStack = (currentPageInStack as MainView);
                                var currentPageInMainView = mainViewInStack?.CurrentPage;
                                displayDialog = currentPageInMainView?.GetType() == typeof(HomeView);
                            }
                            
                            if (displayDialog)
                            {
                                await Application.Current.MainPage.Navigation.PushPopupAsync(messageDialogPopup);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The fetched list is saved to settings for the next LoadDefaultHomeItems. Because
        /// OverwriteHomeItems is not awaited, this save can happen before its preloads and popup
        /// finish.
        /// </summary>
        async Task LoadHomeItemsImagesAsync()
        {
            try
            {
                var homeItemImages = await homeItemsImageService.GetAllHomeItemsImagesAsync();

                OverwriteHomeItems(homeItemImages, Items);
                Helpers.Settings.LastHomeItems = homeItemImages;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
