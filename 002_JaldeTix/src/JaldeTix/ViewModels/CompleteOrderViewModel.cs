/*
 * Runs the checkout form. It builds validatable delivery, invoicing and payment fields, lets the
 * user prefill them from the address and tax data saved after an earlier purchase, and submits the
 * order. The constructor wires the commands and a PropertyChanged handler, computes the subtotal
 * from the stored shopping cart and sets up validations. LoadDataAsync must then be awaited to
 * fill the CFDI catalog and the pickup stores. Choosing a tipo persona filters the cached catalog
 * into the UsosCFDI and RegimenesTributarios lists. Submitting validates the fields the chosen
 * options need, maps them and the cart into a ZSCPRegistro request, and on success stores the data
 * for the next purchase.
 */
using System;
using JaldeTix.Models.Orders;
using JaldeTix.Services.JaldetixServices;
using JaldeTix.Validations;
using Xamarin.Forms;
using Acr.UserDialogs;
using JaldeTix.Helpers;
using System.Linq;
using System.Collections.Generic;
using JaldeTix.ExtentionsMethods;
using System.ComponentModel;
using JaldeTix.Validations.Rules;
using JaldeTix.Validations.Helpers;
using JaldeTix.Interfaces;
using JaldeTix.Popups;
using Newtonsoft.Json;
using Jaldetix.ExtentionsMethods;
using JaldeTix.Infrastructure.Models;
using Store = JaldeTix.Infrastructure.Models.Store;
using JaldeTix.Infrastructure.Constants;
using System.Threading.Tasks;
using JaldeTix.Models.User;
using Rg.Plugins.Popup.Extensions;
using Xamarin.CommunityToolkit.Extensions;
using System.Collections.ObjectModel;
using Microsoft.AppCenter.Crashes;
using JaldeTix.Models.Catalogs;
using JaldeTix.Models.Enums;

namespace JaldeTix.ViewModels
{
    /// <summary>
    /// Extends the infrastructure view model, which holds the bindable properties (lists,
    /// visibility flags, totals, validatable fields) that this class fills and reacts to.
    /// </summary>
    public class CompleteOrderViewModel : Infrastructure.ViewModels.CompleteOrderViewModel
    {
        private readonly IJaldetixService jaldetixService;
        private readonly ICatalogsService catalogsService;
        private readonly IOrdersService ordersService;

        /// <summary>
        /// Shared by every warning popup in this class; each path overwrites both before building
        /// its MessageDialogPopup.
        /// </summary>
        private string popupTitle = "";
        private string popupContent = "";

        /// <summary>
        /// Full CFDI catalog cache. It starts empty, so FilterCFDIModels does nothing until
        /// LoadDataAsync has replaced it with a non-empty service result.
        /// </summary>
        private List<CFDIModel> allCFDIModels = new List<CFDIModel>();

        public CompleteOrderViewModel()
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();
            catalogsService = DependencyService.Get<ICatalogsService>();
            ordersService = DependencyService.Get<IOrdersService>();

            ContinueCompleteOrderCommand = new Command(ContinueCompleteOrderCommandExecute);
            UseUserAddressCommand = new Command(UseUserAddressCommandExecute);
            UseTaxDataFromLastPurchaseCommand = new Command(UseTaxDataFromLastPurchaseCommandExecute);

            // From here on, changes to the delivery kind, totals or invoice flag are handled by
            // CompleteOrderViewModel_PropertyChanged.
            PropertyChanged += CompleteOrderViewModel_PropertyChanged;

            // Requires Settings.CurrentShoppingCar to be set when the page is built. Example: one
            // line at 10.5 with 3 units and one at 20 with 1 unit gives 31.5 + 20 = 51.5.
            Subtotal = Settings.CurrentShoppingCar.Sum(a => (a.NumericPrice) * a.NumberOfUnities);
            UpdateTotal();
            // The validatable fields are null until this runs, so nothing may read them before the
            // constructor finishes.
            LoadValidations();
        }

        /// <summary>
        /// Each field gets its rules, revalidates whenever its own properties change, and has
        /// notifications turned on. Two fields also have side effects: the tipo persona refilters
        /// the CFDI lists and the payment method updates the card and change flags.
        /// </summary>
        private void LoadValidations()
        {
            #region Datos de entrega

            Name = new ValidatableObject<string>();
            Name.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Name.PropertyChanged += (s, k) => Name.Validate();
            Name.EnableNotify();

            Phone = new ValidatableObject<string>();
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Phone.Validations.Add(new PhoneRule<string>());
            Phone.PropertyChanged += (s, k) => Phone.Validate();
            Phone.EnableNotify();

            Email = new ValidatableObject<string>();
            Email.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Email.Validations.Add(new EmailRule<string>());
            Email.PropertyChanged += (s, k) => Email.Validate();
            Email.EnableNotify();

            Email = new ValidatableObject<string>();
            Email.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Email.Validations.Add(new EmailRule<string>());
            Email.PropertyChanged += (s, k) => Email.Validate();
            Email.EnableNotify();

            
            Street = new ValidatableObject<string>();
            Street.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Street.PropertyChanged += (s, k) => Street.Validate();
            Street.EnableNotify();

            HomeNumber = new ValidatableObject<string>();
            HomeNumber.Validations.Add(new IsNotNullOrEmptyRule<string>());
            HomeNumber.PropertyChanged += (s, k) => HomeNumber.Validate();
            HomeNumber.EnableNotify();

            Neighborhood = new ValidatableObject<string>();
            Neighborhood.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Neighborhood.PropertyChanged += (s, k) => Neighborhood.Validate();
            Neighborhood.EnableNotify();

            AddressReference = new ValidatableObject<string>();
            AddressReference.Validations.Add(new IsNotNullOrEmptyRule<string>());
            AddressReference.PropertyChanged += (s, k) => AddressReference.Validate();
            AddressReference.EnableNotify();

            #endregion

            #region Datos de facturación

            // These billing fields are only checked on submit when IsFacturaRequired is true.
            RFC = new ValidatableObject<string>();
            RFC.Validations.Add(new IsNotNullOrEmptyRule<string>());
            RFC.PropertyChanged += (s, k) => RFC.Validate();
            RFC.EnableNotify();

            RazonSocial = new ValidatableObject<string>();
            RazonSocial.Validations.Add(new IsNotNullOrEmptyRule<string>());
            RazonSocial.PropertyChanged += (s, k) => RazonSocial.Validate();
            RazonSocial.EnableNotify();

            RegimenSocietario = new ValidatableObject<string>();
            RegimenSocietario.Validations.Add(new IsNotNullOrEmptyRule<string>());
            RegimenSocietario.PropertyChanged += (s, k) => RegimenSocietario.Validate();
            RegimenSocietario.EnableNotify();

            // NullRule makes a non-null selection required; the same applies to the other Selected
            // fields below.
            SelectedTipoPersona = new ValidatableObject<BaseItem>();
            SelectedTipoPersona.Validations.Add(new NullRule<BaseItem>());
            SelectedTipoPersona.PropertyChanged += (s, k) =>
            {
                SelectedTipoPersona.Validate();
                // Refiltering here keeps UsosCFDI and RegimenesTributarios matched to the current
                // tipo persona; earlier selections in those lists are not cleared.
                FilterCFDIModels();
            };
            SelectedTipoPersona.EnableNotify();

            SelectedUsoCFDI = new ValidatableObject<CFDIModel>();
            SelectedUsoCFDI.Validations.Add(new NullRule<CFDIModel>());
            SelectedUsoCFDI.PropertyChanged += (s, k) => SelectedUsoCFDI.Validate();
            SelectedUsoCFDI.EnableNotify();

            SelectedRegimenTributario = new ValidatableObject<CFDIModel>();
            SelectedRegimenTributario.Validations.Add(new NullRule<CFDIModel>());
            SelectedRegimenTributario.PropertyChanged += (s, k) => SelectedRegimenTributario.Validate();
            SelectedRegimenTributario.EnableNotify();

            #endregion

            #region Formas de pago

            SelectedFormaPago = new ValidatableObject<FormaPago>();
            SelectedFormaPago.Validations.Add(new NullRule<FormaPago>());
            // Besides validating, each change recomputes the card-type visibility and change flags
            // and resets ChangedAmount.
            SelectedFormaPago.PropertyChanged += (s, k) =>
            {
                SelectedFormaPago.Validate();
                ValidateFormaPago();
            };
            SelectedFormaPago.EnableNotify();

            // Only added to the submit validation when IsVisibleTypesOfCards is true, that is for
            // non-cash payments.
            SelectedTypeOfCard = new ValidatableObject<string>();
            SelectedTypeOfCard.Validations.Add(new NullRule<string>());
            SelectedTypeOfCard.PropertyChanged += (s, k) => SelectedTypeOfCard.Validate();
            SelectedTypeOfCard.EnableNotify();

            #endregion
        }

        /// <summary>
        /// Prefills invoicing from the tax data saved by the last successful invoiced order; empty
        /// saved values leave the current field as it is. The tipo persona is set first because its
        /// change rebuilds the filtered lists that the later lookups search.
        /// </summary>
        private async void UseTaxDataFromLastPurchaseCommandExecute(object obj)
        {
            try
            {
                if(Settings.DataTaxOfLastPurchase != null)
                {
                    var taxData = Settings.DataTaxOfLastPurchase;

                    if (!string.IsNullOrEmpty(taxData.TipoPersona))
                    {
                        // FirstOrDefault yields null when no item has that name, which leaves the
                        // selection failing its NullRule.
                        SelectedTipoPersona.Value = TiposPersonas.FirstOrDefault(a => a.Name == taxData.TipoPersona);
                    }
                    if (!string.IsNullOrEmpty(taxData.RFC))
                    {
                        RFC.Value = taxData.RFC;
                    }
                    if (!string.IsNullOrEmpty(taxData.RazonSocial))
                    {
                        RazonSocial.Value = taxData.RazonSocial;
                    }

                    // Pauses between setting the tipo persona and selecting entries from the lists
                    // that change rebuilt.
                    await Task.Delay(500);
                    if (!string.IsNullOrEmpty(taxData.RegimenSocietario))
                    {
                        // The lookup is by Codigo in the filtered RegimenesTributarios; a code
                        // absent for the chosen tipo persona gives null.
                        SelectedRegimenTributario.Value = RegimenesTributarios.FirstOrDefault(a => a.Codigo == taxData.RegimenTributarioCode);
                    }
                    if (!string.IsNullOrEmpty(taxData.RegimenSocietario))
                    {
                        RegimenSocietario.Value = taxData.RegimenSocietario;
                    }

                    if (!string.IsNullOrEmpty(taxData.UsoCFDICode))
                    {
                        // Same lookup by Codigo, this time in the filtered UsosCFDI list.
                        SelectedUsoCFDI.Value = UsosCFDI.FirstOrDefault(a => a.Codigo == taxData.UsoCFDICode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only reported to App Center; the user sees no message and fields
                // already set stay filled.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Prefills the delivery fields from the address saved after the last successful order, or
        /// warns when none is stored.
        /// </summary>
        private async void UseUserAddressCommandExecute(object obj)
        {
            if (Settings.AddressOfLastPurchase != null)
            {
                var name = Settings.AddressOfLastPurchase.Name;
                var street = Settings.AddressOfLastPurchase.Street;
                var phone = Settings.AddressOfLastPurchase.Phone;
                var homeNumber = Settings.AddressOfLastPurchase.HomeNumber;
                var neighborhood = Settings.AddressOfLastPurchase.Neighborhood;
                var email = Settings.AddressOfLastPurchase.Email;
                var addressReference = Settings.AddressOfLastPurchase.AddressReference;

                // The warning shows only when all five of these are empty; email and reference are
                // not checked. Otherwise all seven values are copied, empty ones included, and
                // those then fail validation.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(street) && string.IsNullOrEmpty(phone) && 
                    string.IsNullOrEmpty(homeNumber) && string.IsNullOrEmpty(neighborhood))
                {
                    popupTitle = "Advertencia";
                    popupContent = "No hay una dirección del usuario guardada previamente.";

                    var popup = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon, "Aceptar");

                    await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                }
                else
                {
                    Name.Value = name;
                    Street.Value = street;
                    Phone.Value = phone;
                    HomeNumber.Value = homeNumber;
                    Neighborhood.Value = neighborhood;
                    Email.Value = email;
                    AddressReference.Value = addressReference;
                }
            }
            else
            {
                popupTitle = "Advertencia";
                popupContent = "No hay una dirección del usuario guardada previamente.";

                var popup = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon, "Aceptar");

                await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
            }
        }

        /// <summary>
        /// Reacts to base class property changes raised after the constructor subscribed.
        /// </summary>
        private void CompleteOrderViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(SelectedFormaEntrega)))
            {
                if (SelectedFormaEntrega != null)
                {
                    // Shipping shows the user address section; every other delivery kind shows
                    // pickup stores. A null selection leaves both flags as they were.
                    if (SelectedFormaEntrega.KindEntrega == KindEntrega.Shipping)
                    {
                        IsVisibleUserAddress = true;
                        IsVisiblePickupStore = false;
                    }
                    else
                    {
                        IsVisiblePickupStore = true;
                        IsVisibleUserAddress = false;
                    }
                }
            }
            if (e.PropertyName.Equals(nameof(TotalPromotions)) || e.PropertyName.Equals(nameof(Subtotal)))
            {
                UpdateTotal();
            }
            // Only switching the invoice on refreshes the prefill button; switching it off leaves
            // the flag as it was.
            if (e.PropertyName.Equals(nameof(IsFacturaRequired)))
            {
                if (IsFacturaRequired)
                {
                    ValidateIfUserCanFillDataFromLastPurchase();
                }
            }
        }

        /// <summary>
        /// Cash hides card types and asks for change; any other kind, including a null value, shows
        /// card types and drops the change request.
        /// </summary>
        private void ValidateFormaPago()
        {
            try
            {
                if (SelectedFormaPago != null)
                {
                    if (SelectedFormaPago?.Value?.KindFormaPago == KindFormaPago.Cash)
                    {
                        IsVisibleTypesOfCards = false;
                        IsChangedRequired = true;
                    }
                    else
                    {
                        IsVisibleTypesOfCards = true;
                        IsChangedRequired = false;
                    }

                    // The change amount is cleared on every payment-method change, so a value
                    // typed for cash does not carry over.
                    ChangedAmount = 0;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Shows the prefill button only when tax data from an earlier invoiced order is stored.
        /// </summary>
        private void ValidateIfUserCanFillDataFromLastPurchase()
        {
            if(Settings.DataTaxOfLastPurchase != null)
            {
                IsVisibleUseTaxDataFromLastPurchaseButton = true;
            }
            else
            {
                IsVisibleUseTaxDataFromLastPurchaseButton = false;
            }
        }

        /// <summary>
        /// Example: Subtotal 51.5 and TotalPromotions 5 give TotalParcial 56.5; the promotion value
        /// is added as is.
        /// </summary>
        private void UpdateTotal()
        {
            TotalParcial = TotalPromotions + Subtotal;
        }

        /// <summary>
        /// Loads the catalog before the stores; the catalog load handles its own errors, so a
        /// catalog failure still lets the stores load.
        /// </summary>
        public override async Task LoadDataAsync()
        {
            try
            {
                await LoadUsoCFDIAsync();

                var stores = await CatalogsHelper.GetAllStores();
                // A null or empty store result keeps whatever PickupStores already held.
                if (stores != null && stores.Any())
                {
                    PickupStores = new ObservableCollection<StoreItem>(stores);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async Task LoadUsoCFDIAsync()
        {
            try
            {
                var cfdiModels = await catalogsService.GetAllCFDIAsync();
                if (cfdiModels != null && cfdiModels.Any())
                {
                    // Copied into a new list so later filtering works on this snapshot; a null or
                    // empty result keeps the previous cache.
                    allCFDIModels = new List<CFDIModel>(cfdiModels);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Splits the cached catalog by its Catalogo column, compared in lower case, and by an "X"
        /// in the Fisica or Moral column. Any tipo persona other than PersonaFisicaName uses the
        /// Moral column. If the cache or selection is missing, both lists stay untouched; an empty
        /// match yields an empty list.
        /// </summary>
        private void FilterCFDIModels()
        {
            try
            {
                if (allCFDIModels != null && allCFDIModels.Any() && SelectedTipoPersona != null && !string.IsNullOrEmpty(SelectedTipoPersona?.Value?.Name))
                {
                    IEnumerable<CFDIModel> usosCFDIList = null;
                    if (SelectedTipoPersona?.Value?.Name == PersonaFisicaName)
                    {
                        usosCFDIList = allCFDIModels.Where(a => a.Catalogo.ToLower() == "uso cfdi" && a.Fisica == "X");
                    }
                    else
                    {
                        usosCFDIList = allCFDIModels.Where(a => a.Catalogo.ToLower() == "uso cfdi" && a.Moral == "X");
                    }
                    if (usosCFDIList != null && usosCFDIList.Any())
                    {
                        UsosCFDI = new ObservableCollection<CFDIModel>(usosCFDIList);
                    }
                    else
                    {
                        UsosCFDI = new ObservableCollection<CFDIModel>();
                    }


                    IEnumerable<CFDIModel> regimenesTributariaList = null;
                    if (SelectedTipoPersona?.Value?.Name == PersonaFisicaName)
                    {
                        regimenesTributariaList = allCFDIModels.Where(a => a.Catalogo.ToLower() == "regtribu.".ToLower() && a.Fisica == "X");
                    }
                    else
                    {
                        regimenesTributariaList = allCFDIModels.Where(a => a.Catalogo.ToLower() == "regtribu.".ToLower() && a.Moral == "X");
                    }
                    if (regimenesTributariaList != null && regimenesTributariaList.Any())
                    {
                        RegimenesTributarios = new ObservableCollection<CFDIModel>(regimenesTributariaList);
                    }
                    else
                    {
                        RegimenesTributarios = new ObservableCollection<CFDIModel>();
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Submit flow: validate, build the request from the form and cart, send it under a loading
        /// dialog, then show a result popup.
        /// </summary>
        private async void ContinueCompleteOrderCommandExecute(object parameter)
        {
            // These fields are required on every order, whatever the delivery, invoice or payment
            // options.
            var toValidate = new List<object>
            {
                Name,
                Phone,
                Email,
                Street,
                HomeNumber,
                Neighborhood,
                AddressReference,
                SelectedFormaPago
            };

            if (IsFacturaRequired)
            {
                toValidate.Add(RazonSocial);
                toValidate.Add(RFC);
                toValidate.Add(RegimenSocietario);
                toValidate.Add(SelectedTipoPersona);
                toValidate.Add(SelectedUsoCFDI);
                toValidate.Add(SelectedRegimenTributario);
            }

            if (IsVisibleTypesOfCards)
            {
                toValidate.Add(SelectedTypeOfCard);
            }

            // Any failing field stops the submit with a single generic warning; nothing is sent.
            if (!ValidationsHelper.ValidateAll(toValidate.ToArray()))
            {
                popupTitle = "Advertencia";
                popupContent = "Se debe de capturar todos los campos requeridos.";

                var popup = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon, "Aceptar");

                await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                return;
            }

            var currentShoppingCar = Settings.CurrentShoppingCar;

            // Delivery is set 90 minutes ahead. At 13:45 HoraEntrega is "15:15"; FechaEntrega is
            // day, month and year joined without separators, eight digits, and at 23:00 both roll
            // to the next day's 00:30.
            var deliveryTime = DateTime.Now.AddMinutes(90);

            // Direccion is built as "Street HomeNumber, Neighborhood", so "Juarez", "12" and
            // "Centro" give "Juarez 12, Centro". Billing fields are mapped even without an
            // invoice; Factura tells the two cases apart with "Si" or "No".
            var zSCPRegistro = new ZSCPRegistro
            {
                ZscpRegistroPedidos = new ZscpRegistroPedidos()
                {
                    IdCliente = Settings.CurrentUser?.Number,
                    Email = Email.Value,
                    Telefono = Phone.Value,
                    Direccion = Street.Value + " " + HomeNumber.Value + ", " + Neighborhood.Value,
                    CodigoPostal = ZipCode,
                    Referencia = AddressReference.Value,

                    MetodoPago = SelectedFormaPago?.Value?.Name,
                    Factura = IsFacturaRequired ? "Si" : "No",
                    TipoPersona = SelectedTipoPersona?.Value?.Name,
                    Rfc = RFC.Value,
                    RazonSocial = RazonSocial.Value,
                    RegimenTrib = SelectedRegimenTributario?.Value?.CompletedDescription,
                    RegimenSoc = RegimenSocietario.Value,
                    UsoCfdi = SelectedUsoCFDI?.Value?.CompletedDescription,

                    Comentarios = OrderComments,

                    HoraEntrega = deliveryTime.ToString("HH:mm"),
                    FechaEntrega = deliveryTime.ToString("dd") + deliveryTime.ToString("MM") + deliveryTime.ToString("yyyy"),
                    NomPersona = Name.Value,
                }
            };
           
            // Starts with an empty array, which is replaced by the mapped cart lines below.
            zSCPRegistro.ZscpRegistroPedidos.Productos = new Productos
            {
                Producton = new Producton[] { }
            };

            var productsInOrder = new List<Producton>();
            // Each cart line becomes one Producton; the unit count is sent as a string and Precio
            // is copied from the line, not from NumericPrice.
            foreach (var item in currentShoppingCar)
            {
                productsInOrder.Add(new Producton
                {
                    Cantidad = item.NumberOfUnities.ToString(),
                    Descripcion = item.Descripcion,
                    Precio = item.Precio,
                    Producto = item.Producto,
                    Unidad = item.Unidad
                });
            }

            zSCPRegistro.ZscpRegistroPedidos.Productos.Producton = productsInOrder.ToArray();

            // The loading dialog stays up until this block ends, including while the result popup
            // is pushed.
            using (UserDialogs.Instance.Loading("Completando orden"))
            {
                var response = await ordersService.RegisterOrderAsync(zSCPRegistro);

                // The tax data is saved only for invoiced orders. The address is saved on every
                // successful call, before the response code is checked.
                if (response.success)
                {
                    //Se registra para saber si el cliente puede llenar los datos de facturación
                    if (IsFacturaRequired)
                    {
                        Settings.DataTaxOfLastPurchase = new UserDataTax
                        {
                            RazonSocial = RazonSocial.Value,
                            UsoCFDICode = SelectedUsoCFDI?.Value?.Codigo,
                            RegimenSocietario = RegimenSocietario.Value,
                            RegimenTributarioCode = SelectedRegimenTributario?.Value?.Codigo,
                            RFC = RFC.Value,
                            TipoPersona = SelectedTipoPersona?.Value?.Name
                        };
                    }

                    Settings.AddressOfLastPurchase = new UserAddress
                    {
                        Name = Name.Value,
                        Phone = Phone.Value,
                        HomeNumber = HomeNumber.Value,
                        Neighborhood = Neighborhood.Value,
                        Street = Street.Value,
                        AddressReference = AddressReference.Value,
                        Email = Email.Value
                    };

                    // The null-conditional chain below turns a missing part of the parsed response
                    // into the warning branch.
                    var jsonReponse = JsonConvert.DeserializeObject<ZSCPResponse>(response.Response);

                    if(jsonReponse?.ZscpRegistroPedidosSet?.ZscpRegistroPedidos?.Code == "01")
                    {
                        // The cart is cleared only in this branch; the other outcomes keep it for
                        // a retry.
                        Settings.CurrentShoppingCar = null;

                        //Se obtiene el número de pedido de la respuesta
                        var number = System.Text.RegularExpressions.Regex.Match(jsonReponse.ZscpRegistroPedidosSet.ZscpRegistroPedidos.Message, @"\d+").Value;

                        var popup = new PurchaseSuccessPopup(number);

                        // Subscribed before the push, so closing the success popup returns
                        // navigation to the root page.
                        popup.Disappearing += async (s, k) =>
                        {
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                        };

                        await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                    }
                    else
                    {
                        popupTitle = "Advertencia";
                        popupContent = "Algo salio mal al realizar tu pedido, intentalo de nuevo mas tarde.";

                        var popup = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon, "Aceptar");

                        await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                    }
                }
                else
                {
                    // A failed call shows the service's Response text when there is one, otherwise
                    // a generic message.
                    if (!string.IsNullOrEmpty(response.Response))
                    {
                        popupTitle = "Advertencia";
                        popupContent = response.Response;

                        var popup = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon, "Aceptar");

                        await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                    }
                    else
                    {
                        popupTitle = "Advertencia";
                        popupContent = "Algo salio mal al crear la orden";

                        var popup = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon, "Aceptar");

                        await Application.Current.MainPage.Navigation.PushPopupAsync(popup);
                    }
                }
            }
        }
    }
}
