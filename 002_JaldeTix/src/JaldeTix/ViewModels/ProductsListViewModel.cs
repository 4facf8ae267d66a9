/*
 * Shows the products of one category, fixed at construction and laid out on a two-column grid,
 * together with a separate list of impulse products fetched under the code IMP. Loading maps the
 * category to a service code, header image name and title, fetches items for the current zone,
 * converts each to MaxiProducto and assigns grid positions. Tapping a product opens its details or
 * the shopping cart page, but only while the cart is available. After every load, including a
 * refresh and a failed one, a warning popup appears when shopping is disabled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Models.Enums;
using JaldeTix.Popups;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class ProductsListViewModel : Infrastructure.ViewModels.ProductsListViewModel
    {
        #region Services

        /// <summary>
        /// Set by the caller and never changed, so every load and refresh requests the same
        /// category.
        /// </summary>
        readonly ProductType CurrentProductType;

        private IJaldetixService jaldetixService;

        #endregion

        #region Constructor

        public ProductsListViewModel(ProductType currentProductType)
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();

            CurrentProductType = currentProductType;

            AddProductToCarCommand = new Command<Infrastructure.Models.MaxiProducto>(AddProductToCarCommandExecute);

            OpenProductDetailsCommand = new Command<Infrastructure.Models.MaxiProducto>(OpenProductDetailsCommandExecute);

            RefreshCommand = new Command(RefreshCommandExecute);

            MaxiProductos = new System.Collections.ObjectModel.ObservableCollection<JaldeTix.Infrastructure.Models.MaxiProducto>();

            ProductosImpulso = new System.Collections.ObjectModel.ObservableCollection<JaldeTix.Infrastructure.Models.MaxiProducto>();
        }

        #endregion

        #region Methods

        private async void RefreshCommandExecute(object obj)
        {
            IsRefreshing = true;

            // Refresh reuses the full LoadDataAsync, so the loading dialog and the coverage
            // warning also appear during pull-to-refresh.
            await LoadDataAsync();

            IsRefreshing = false;
        }

        private async void OpenProductDetailsCommandExecute(
        Infrastructure.Models.MaxiProducto parameter)
        {
            // Null taps, and taps while the cart is unavailable, are ignored without any message.
            if (parameter == null)
                return;

            if (!Settings.IsAvailableShoppingCart)
                return;

            await Application.Current.MainPage.Navigation.PushAsync(new Views.ProductDetailsPage(parameter));
        }

        private async void AddProductToCarCommandExecute(Infrastructure.Models.MaxiProducto parameter)
        {
            if (parameter == null)
                return;

            if (!Settings.IsAvailableShoppingCart)
                return;

            // Pushes the cart page for the tapped product behind the same null and
            // cart-availability checks as the details command.
            await Application.Current.MainPage.Navigation.PushAsync(new Views.ProductsShoppingCarPage(parameter));
        }

        public override async Task LoadDataAsync()
        {
            using (var loading = UserDialogs.Instance.Loading("Cargando..."))
            {
                try
                {
                    // Starts as CER, so a product type with no case below still requests CER while
                    // HeaderName and Title keep their previous values.
                    var codArtType = "CER";

                    switch (CurrentProductType)
                    {
                        case ProductType.Cerdo:
                            codArtType = "CER";

                            HeaderName = "cerdo_header";

                            Title = "Cerdo";
                            break;
                        case ProductType.Pollo:
                            codArtType = "POL";

                            HeaderName = "pollo_header";

                            Title = "Pollo";
                            break;
                        case ProductType.Res:
                            codArtType = "RES";

                            HeaderName = "res_header";

                            Title = "Res";
                            break;
                        case ProductType.ListosParaCocinar:
                            codArtType = "LIS";

                            HeaderName = "listos_para_cocinar_header";

                            Title = "Listos para cocinar";
                            break;
                        case ProductType.CortesSelectos:
                            codArtType = "SEL";

                            HeaderName = "cortes_selectos_header";

                            Title = "Cortes Selectos";
                            break;
                    }

                    var maxiProductosList = new System.Collections.Generic.List<Infrastructure.Models.GenericGroupedItemGrouped<Infrastructure.Models.MaxiProducto>>();

                    // The zone stored in Settings is passed along with the category code.
                    var result = await
                    jaldetixService.GetProductItemsAsync(codArtType, Settings.CurrentZone);

                    // With a null or empty result MaxiProductos is not reassigned and keeps the
                    // collection from the constructor or the previous load.
                    if (result != null && result.Any())
                    {
                        // Select is lazy; each item is converted only as the loop below enumerates
                        // it.
                        var maxiProductos = result.Select(item => TransformEntityHelper.TransformEntity<Infrastructure.Models.MaxiProducto>(item));

                        // Positions fill a two-column grid row by row: once indexColumn passes 1
                        // it wraps to 0 and indexRow advances. For five items the positions are
                        // (0,0), (1,0), (0,1), (1,1), (0,2).
                        var indexColumn = 0;

                        var indexRow = 0;

                        var finalList = new System.Collections.Generic.List<Infrastructure.Models.MaxiProducto>();

                        foreach (var itemProduct in maxiProductos)
                        {
                            if (indexColumn > 1)
                            {
                                indexColumn = 0;
                                indexRow = indexRow + 1;
                            }

                            itemProduct.ColumnNumber = indexColumn;
                            itemProduct.RowNumber = indexRow;

                            indexColumn = indexColumn + 1;

                            finalList.Add(itemProduct);
                        }

                        MaxiProductos =
                        new System.Collections.ObjectModel.ObservableCollection<Infrastructure.Models.MaxiProducto>(finalList);

                        maxiProductosList.Add(new Infrastructure.Models.GenericGroupedItemGrouped<Infrastructure.Models.MaxiProducto>(Title?.ToCapitalizeEachWord(), maxiProductos.ToList()));
                    }

                    // Impulse products use the fixed code IMP whatever the category, and the
                    // collection is replaced only when the service returns some.
                    var resultProductosImpulso = await jaldetixService.GetProductItemsAsync("IMP", Settings.CurrentZone);

                    if (resultProductosImpulso != null && resultProductosImpulso.Any())
                    {
                        var maxiProductosImpulso = resultProductosImpulso.Select(item => TransformEntityHelper.TransformEntity<Infrastructure.Models.MaxiProducto>(item));

                        ProductosImpulso = new System.Collections.ObjectModel.ObservableCollection<Infrastructure.Models.MaxiProducto>(maxiProductosImpulso.ToList());
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

                // Checked outside the try block, so the warning still appears when loading threw;
                // it is pushed while the loading dialog is still open inside the using.
                if (!Settings.IsEnabledShopping)
                {
                    var messageDialogPopup = new MessageDialogPopup("Advertencia", "Tu zona no tiene cobertura para el servicio a domicilio, por lo que solo podrás ver los productos pero no podrás comprarlos.", Statics.warningIcon, "Aceptar");
                    await Application.Current.MainPage.Navigation.PushPopupAsync(messageDialogPopup);
                }
            }
        }

        #endregion
    }
}
