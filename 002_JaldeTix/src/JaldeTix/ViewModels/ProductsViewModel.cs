/*
 * Drives the home screen's category tiles and navigation. Loading builds five fixed tiles named
 * after bundled images. It applies the image URLs last saved in Settings.LastHomeItems, then
 * fetches current URLs from IHomeItemsImageService, applies them to the same tile objects and
 * saves them. Choosing a tile opens ProductsListPage for the matching ProductType, but only once
 * Settings.CurrentZone is set. The zone is chosen in a ZoneSelectorPopup bound to this view model.
 */
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Interfaces;
using JaldeTix.Models;
using JaldeTix.Models.Enums;
using JaldeTix.Models.Home;
using JaldeTix.Popups;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using TransformEntity = JaldeTix.Helpers.TransformEntityHelper;
using Infra = JaldeTix.Infrastructure.Models;
using HomeItem = JaldeTix.Infrastructure.Models.HomeItem;
using System.Collections.Generic;
using Rg.Plugins.Popup.Extensions;

namespace JaldeTix.ViewModels
{
    public class ProductsViewModel : Infrastructure.ViewModels.ProductsViewModel
    {
        private readonly IHomeItemsImageService homeItemsImageService;

        public ProductsViewModel() : base()
        {
            this.homeItemsImageService = DependencyService.Get<IHomeItemsImageService>();
            this.SelectItemCommand = new Command<HomeItem>(SelectItemCommandExecute);
            this.SelectStateCommand = new Command(SelectedStateCommandExecute);
            // The label is picked once here from whether a zone was already saved, and nothing in
            // this class changes it afterwards.
            this.ButtonText = !string.IsNullOrEmpty(Settings.CurrentZone) ? "Cambiar tu estado" : "Selecciona tu estado";
        }

        /// <summary>
        /// The popup shares this view model as its binding context. On close, SelectItemCommand is
        /// asked to re-query whether it can run.
        /// </summary>
        private async void SelectedStateCommandExecute()
        {
            try
            {
                var popup = new ZoneSelectorPopup();
                popup.BindingContext = this;
                popup.Disappearing += (s, k) =>
                {
                    this.SelectItemCommand?.ChangeCanExecute();
                };
                await Application.Current.MainPage.Navigation.PushPopupAsync(popup, true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Until a zone is set, any tile only shows a warning and returns without navigating.
        /// </summary>
        private async void SelectItemCommandExecute(HomeItem homeItem)
        {
            if (string.IsNullOrEmpty(Settings.CurrentZone))
            {
                var popup = new MessageDialogPopup("Advertencia", "Se necesita establecer un estado antes de ver los productos.", Statics.warningIcon);
                await Application.Current.MainPage.Navigation.PushPopupAsync(popup, true);
                return;
            }

            if (homeItem != null)
            {
                switch (homeItem.TypeOfHomeItem)
                {
                    case HomeItemType.Cerdo:
                        await Application.Current.MainPage.Navigation.PushAsync(new ProductsListPage(ProductType.Cerdo));
                        break;
                    // The AvesYCorral tile opens the Pollo product list. Default and any unlisted
                    // tile type do nothing.
                    case HomeItemType.AvesYCorral:
                        await Application.Current.MainPage.Navigation.PushAsync(new ProductsListPage(ProductType.Pollo));
                        break;
                    case HomeItemType.Res:
                        await Application.Current.MainPage.Navigation.PushAsync(new ProductsListPage(ProductType.Res));
                        break;
                    case HomeItemType.ListosParaCocinar:
                        await Application.Current.MainPage.Navigation.PushAsync(new ProductsListPage(ProductType.ListosParaCocinar));
                        break;
                    case HomeItemType.CortesSelectos:
                        await Application.Current.MainPage.Navigation.PushAsync(new ProductsListPage(ProductType.CortesSelectos));
                        break;
                    case HomeItemType.Default:                        
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The default tiles must exist first, because LoadHomeItemsImagesAsync updates the objects
        /// already in Items.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            LoadDefaultHomeItems();
            await LoadHomeItemsImagesAsync();
        }

        private void LoadDefaultHomeItems()
        {

            // ImageUrl starts as the same bundled image name as DefaultImage, so each tile has a
            // picture before any URL arrives.
            var defaultHomeItems = new List<HomeItem>
            {
                new HomeItem { ImageUrl = "cortes_selectos_image",  DefaultImage = "cortes_selectos_image", TypeOfHomeItem = HomeItemType.CortesSelectos },
                new HomeItem { ImageUrl = "cerdo_image",  DefaultImage = "cerdo_image", TypeOfHomeItem = HomeItemType.Cerdo },
                new HomeItem { ImageUrl = "pollo_image",  DefaultImage = "pollo_image", TypeOfHomeItem = HomeItemType.AvesYCorral },
                new HomeItem { ImageUrl = "res_image",  DefaultImage = "res_image", TypeOfHomeItem = HomeItemType.Res },
                new HomeItem { ImageUrl = "listos_para_cocinar_image",  DefaultImage = "listos_para_cocinar_image", TypeOfHomeItem = HomeItemType.ListosParaCocinar },
            };

            // Saved URLs are applied to the plain list before it is wrapped in the
            // ObservableCollection.
            if (Settings.LastHomeItems != null && Settings.LastHomeItems.Any())
                this.OverwriteHomeItems(Settings.LastHomeItems, defaultHomeItems);

            this.Items = new System.Collections.ObjectModel.ObservableCollection<HomeItem>(defaultHomeItems);
        }

        /// <summary>
        /// Tiles are matched to images by the Categoria strings CERDO, RES, POLLO, LISTOS and
        /// SELECTOS. For the first four, a missing category sets ImageUrl to null and replaces the
        /// bundled name. SELECTOS is only applied when its URL is non-empty. For example, a
        /// response with only RES gives the res tile its URL and leaves the cerdo tile's ImageUrl
        /// null.
        /// </summary>
        private void OverwriteHomeItems(IEnumerable<HomeItemImage> homeItemImages, IEnumerable<HomeItem> homeItems)
        {
            try
            {
                // A null or empty image list leaves every tile as it was.
                if (homeItemImages != null && homeItemImages.Any())
                {
                    var cerdoHomeItem = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.Cerdo);
                    if (cerdoHomeItem != null)
                    {
                        var homeImageUrl = homeItemImages.FirstOrDefault(a => a.Categoria == "CERDO")?.Url;
                        cerdoHomeItem.ImageUrl = homeImageUrl;
                    }

                    var resHomeItem = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.Res);
                    if (resHomeItem != null)
                    {
                        var homeImageUrl = homeItemImages.FirstOrDefault(a => a.Categoria == "RES")?.Url;
                        resHomeItem.ImageUrl = homeImageUrl;
                    }

                    var polloHomeItem = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.AvesYCorral);
                    if (polloHomeItem != null)
                    {
                        var homeImageUrl = homeItemImages.FirstOrDefault(a => a.Categoria == "POLLO")?.Url;
                        polloHomeItem.ImageUrl = homeImageUrl;
                    }

                    var listosHomeItem = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.ListosParaCocinar);
                    if (listosHomeItem != null)
                    {
                        var homeImageUrl = homeItemImages.FirstOrDefault(a => a.Categoria == "LISTOS")?.Url;
                        listosHomeItem.ImageUrl = homeImageUrl;
                    }

                    var cutosSelectosItem = homeItems.FirstOrDefault(a => a.TypeOfHomeItem == HomeItemType.CortesSelectos);
                    if (cutosSelectosItem != null)
                    {
                        var homeImageUrl = homeItemImages.FirstOrDefault(a => a.Categoria == "SELECTOS")?.Url;
                        if (!string.IsNullOrEmpty(homeImageUrl))
                            cutosSelectosItem.ImageUrl = homeImageUrl;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The images are saved even when the service returns null or empty, which clears the saved
        /// images. The next LoadDefaultHomeItems then keeps the bundled names.
        /// </summary>
        private async Task LoadHomeItemsImagesAsync()
        {
            try
            {
                var homeItemImages = await homeItemsImageService.GetAllHomeItemsImagesAsync();
                // This updates properties on the HomeItem objects already in Items; it does not
                // replace the collection.
                OverwriteHomeItems(homeItemImages, this.Items);                
                Settings.LastHomeItems = homeItemImages;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
