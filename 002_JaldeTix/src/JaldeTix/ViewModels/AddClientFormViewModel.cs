/*
 * Collects a prospective business client's details in a form and submits them as a ClientCreation
 * request. The constructor wraps each required input in a ValidatableObject with its rules and
 * revalidates it on every property change; changes to the zip code or to the "already a client"
 * choice also reset the fields that depend on them. ValidateZipCodeCommand looks up the zip code
 * through the stores service, fills state, city, neighborhoods and the store list for that state,
 * and shows the address fields. SendRequestCommand validates everything, requires a valid zip code
 * and a state filled by that lookup, sends the request, and shows the server's message in a popup,
 * navigating back once a successful result is dismissed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JaldeTix.Helpers;
using JaldeTix.Interfaces;
using JaldeTix.Models.Client;
using JaldeTix.Models.Location;
using JaldeTix.Popups;
using JaldeTix.Validations;
using JaldeTix.Validations.Helpers;
using JaldeTix.Validations.Rules;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Microsoft.AppCenter.Crashes;
using System.Collections.ObjectModel;
using Acr.UserDialogs;

namespace JaldeTix.ViewModels
{
    /// <summary>
    /// City, State, Stores, SelectedStore, Neighborhoods, IsVisibleAddressFields and the other
    /// bound values are not declared here, so they come from the inherited base view model.
    /// </summary>
    public class AddClientFormViewModel : Infrastructure.ViewModels.AddClientFormViewModel
    {
        #region Fields
        /// <summary>
        /// Both services are resolved once, when the view model is created, from the Xamarin.Forms
        /// DependencyService.
        /// </summary>
        readonly IJaldetixService jaldetixService = DependencyService.Get<IJaldetixService>();
        readonly IStoresService storesService = DependencyService.Get<IStoresService>();
        #endregion
        #region Private Fields
        /// <summary>
        /// These hold the text of the most recent warning popup and are reassigned before each use.
        /// </summary>
        string popupTitle = "";
        string popupContent = "";
        #endregion

        #region Constructors
        /// <summary>
        /// The order of steps matters. Commands are created first, then every validatable field and
        /// its handler, and notifications are enabled last. The Zipcode handler reads
        /// SelectedNeighborhood, which is only assigned further down.
        /// </summary>
        public AddClientFormViewModel()
        {
            SendRequestCommand = new Command(SendRequestCommandExecute);
            ValidateZipCodeCommand = new Command(ValidateZipCodeCommandExecute);

            BusinessName = new ValidatableObject<string>();
            BusinessName.Validations.Add(new IsNotNullOrEmptyRule<string>());
            BusinessName.PropertyChanged += (s, k) => BusinessName.Validate();

            Zipcode = new ValidatableObject<string>();
            Zipcode.Validations.Add(new IsNotNullOrEmptyRule<string>());
            Zipcode.Validations.Add(new ZipcodeRule<string>());
            Zipcode.PropertyChanged += (s, k) =>
            {
                Zipcode.Validate();
                // A zip code that is empty or not exactly five characters hides the address fields
                // and clears City and the neighborhood. For example, "0640" resets them, while
                // "06400" leaves them unchanged. A five-character value does not start a lookup by
                // itself; ValidateZipCodeCommand does that. State is not cleared here.
                if (string.IsNullOrEmpty(Zipcode.Value) || (!string.IsNullOrEmpty(Zipcode.Value) && Zipcode.Value.Length != 5))
                {
                    IsVisibleAddressFields = false;
                    City = null;
                    SelectedNeighborhood.Value = null;
                }
            };

            BusinessEmail = new ValidatableObject<string>();
            BusinessEmail.Validations.Add(new IsNotNullOrEmptyRule<string>());
            BusinessEmail.Validations.Add(new EmailRule<string>());
            BusinessEmail.PropertyChanged += (s, k) => BusinessEmail.Validate();

            BusinessPhone = new ValidatableObject<string>();
            BusinessPhone.Validations.Add(new IsNotNullOrEmptyRule<string>());
            // Replaces the phone rule's default message with the ten-digit hint shown to the user.
            BusinessPhone.Validations.Add(new PhoneRule<string> { ValidationMessage = "Número de teléfono a 10 dígitos" });
            BusinessPhone.PropertyChanged += (s, k) => BusinessPhone.Validate();

            SelectedTypeOfBusiness = new ValidatableObject<BaseItem>();
            SelectedTypeOfBusiness.Validations.Add(new NullRule<BaseItem>());
            SelectedTypeOfBusiness.PropertyChanged += (s, k) => SelectedTypeOfBusiness.Validate();

            StreetNumber = new ValidatableObject<string>();
            StreetNumber.Validations.Add(new IsNotNullOrEmptyRule<string>());
            StreetNumber.PropertyChanged += (s, k) => StreetNumber.Validate();

            SelectedConsumibleKGs = new ValidatableObject<BaseItem>();
            SelectedConsumibleKGs.Validations.Add(new NullRule<BaseItem>());
            SelectedConsumibleKGs.PropertyChanged += (s, k) => SelectedConsumibleKGs.Validate();

            SelectedTypeOfProduct = new ValidatableObject<BaseItem>();
            SelectedTypeOfProduct.Validations.Add(new NullRule<BaseItem>());
            SelectedTypeOfProduct.PropertyChanged += (s, k) => SelectedTypeOfProduct.Validate();

            SelectedTypeOfFrecuency = new ValidatableObject<BaseItem>();
            SelectedTypeOfFrecuency.Validations.Add(new NullRule<BaseItem>());
            SelectedTypeOfFrecuency.PropertyChanged += (s, k) => SelectedTypeOfFrecuency.Validate();

            SelectedIsJaldeTixClient = new ValidatableObject<BaseItem>();
            SelectedIsJaldeTixClient.Validations.Add(new NullRule<BaseItem>());
            SelectedIsJaldeTixClient.PropertyChanged += (s, k) =>
            {
                SelectedIsJaldeTixClient.Validate();
                // Clears the store and the typed provider on every change so a value chosen under
                // the previous answer does not carry over into InProveedorAct or InSucursal.
                SelectedStore = null;
                CurrentProteinProvider = "";
                // An Id of 1 marks an existing client. Any other non-null selection marks a
                // non-client. A null selection leaves both flags as they were.
                if (SelectedIsJaldeTixClient != null && SelectedIsJaldeTixClient.Value != null && SelectedIsJaldeTixClient.Value.Id == 1)
                {
                    IsClient = true;
                    NoClient = false;
                }
                else if (SelectedIsJaldeTixClient != null && SelectedIsJaldeTixClient.Value != null)
                {
                    NoClient = true;
                    IsClient = false;
                }
            };

            SelectedNeighborhood = new ValidatableObject<string>();
            SelectedNeighborhood.Validations.Add(new NullRule<string>());
            SelectedNeighborhood.PropertyChanged += (s, k) => SelectedNeighborhood.Validate();

            BusinessEmail.EnableNotify();
            BusinessPhone.EnableNotify();
            BusinessName.EnableNotify();
            Zipcode.EnableNotify();
            SelectedTypeOfBusiness.EnableNotify();
            StreetNumber.EnableNotify();
            SelectedConsumibleKGs.EnableNotify();
            SelectedTypeOfProduct.EnableNotify();
            SelectedTypeOfFrecuency.EnableNotify();
            SelectedIsJaldeTixClient.EnableNotify();
            SelectedNeighborhood.EnableNotify();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Keeps only digit characters, so "(55) 1234-5678" becomes "5512345678". Null or empty
        /// input is returned unchanged.
        /// </summary>
        private string GetCleanPhoneNumber(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                return phone;
            }

            return new string(phone.Where(char.IsDigit).ToList().ToArray());
        }

        async void SendRequestCommandExecute(object obj)
        {
            try
            {
                // ValidateAll runs the rules of every listed field, so all invalid fields get
                // flagged at once, and combines the results into isOk.
                var isOk = ValidationsHelper.ValidateAll(
                BusinessName,
                SelectedTypeOfBusiness,
                BusinessPhone,
                BusinessEmail,
                StreetNumber,
                Zipcode,
                SelectedTypeOfProduct,
                SelectedConsumibleKGs,
                SelectedTypeOfFrecuency,
                SelectedIsJaldeTixClient,
                SelectedNeighborhood,
                StreetNumber
                );

                // The zip code is checked apart from the combined result so that this specific
                // message wins even when other fields are also invalid, and the method stops
                // before any request.
                if (!Zipcode.IsValid)
                {
                    popupTitle = "";
                    popupContent = "Aún no has validado tu código postal o es invalido.";
                    var messageDialog = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon);
                    await App.Current.MainPage.Navigation.PushPopupAsync(messageDialog);
                    return;
                }

                // State is only filled by a successful zip code lookup. An empty State means the
                // lookup never ran or found nothing, so the form is treated as incomplete.
                if (isOk && string.IsNullOrEmpty(State))
                {
                    isOk = false;
                }

                if (isOk)
                {
                    ClientResponseModel response = null;
                    // The loading dialog is disposed when the using block ends, so it closes
                    // before any result popup is pushed.
                    using (IProgressDialog progressDialog = UserDialogs.Instance.Loading("Enviando...", null, null, true))
                    {
                        // The required selections are dereferenced directly through .Value.Id,
                        // relying on their NullRule having passed in isOk. Optional selections use
                        // ?. and become null when unset. A typed provider takes priority over the
                        // selected store's name for InProveedorAct.
                        var clientCreation = new ClientCreation
                        {
                            InCalleNo = StreetNumber.Value,
                            InCiudad = City,
                            InCodigoPostal = Zipcode?.Value,
                            InColonia = SelectedNeighborhood.Value,
                            InEntregaDom = SelectedHasDeliveryService?.Id.ToString(),
                            InEstado = State,
                            InFrecuencia = SelectedTypeOfFrecuency.Value.Id.ToString(),
                            InHorario = SelectedTypeOfSchedule?.Id.ToString(),
                            InNomNegocio = BusinessName?.Value,
                            InTipoNegocio = SelectedTypeOfBusiness.Value?.Id.ToString(),
                            InTipoEst = SelectedTypeOfStablishment?.Id.ToString(),
                            InNomPersona = $"{Name} {LastName}",
                            InConsumo = SelectedConsumibleKGs.Value.Id.ToString(),
                            InProveedorAct = string.IsNullOrEmpty(CurrentProteinProvider) ? SelectedStore?.StoreName : CurrentProteinProvider,
                            InComensales = SelectedHasDinningRoom?.Id.ToString(),
                            InNumPersona = GetCleanPhoneNumber(ClientPhone),
                            InNumTel = GetCleanPhoneNumber(BusinessPhone.Value),
                            InProductos = SelectedTypeOfProduct.Value.Id.ToString(),
                            InEmail = BusinessEmail?.Value,
                            InIdTipo = "01",
                            InYaCliente = SelectedIsJaldeTixClient.Value.Id.ToString(),
                            InSucNegocio = Branches,
                            InSucursal = SelectedStore?.StoreName
                        };

                        response = await jaldetixService.SendNewClientAsync(clientCreation);
                    }

                    if (response != null)
                    {
                        // This handler is attached to Disappearing, so the page is popped only
                        // after the user dismisses the message, and only when the response reports
                        // success. Failure messages from the server are shown the same way but
                        // leave the form open.
                        EventHandler internalEvent = async (s, k) =>
                        {
                            if (response.IsSuccessfull)
                            {
                                await App.Current.MainPage.Navigation.PopAsync();
                            }
                        };

                        var icon = new FontImageSource();
                        icon.FontFamily = "FontAwesomeSolid";
                        icon.Glyph = "\uf058";
                        icon.Color = Color.FromHex("be1246");

                        var dialog = new MessageDialogPopup("", response.Message, icon);
                        dialog.Disappearing += internalEvent;
                        await App.Current.MainPage.Navigation.PushPopupAsync(dialog);
                    }
                    else
                    {
                        var icon = new FontImageSource();
                        icon.FontFamily = "FontAwesomeSolid";
                        icon.Glyph = "\uf071";
                        icon.Color = Color.FromHex("be1246");

                        var dialog = new MessageDialogPopup("Advertencia", "Algo salio mal al registrarse.", icon);
                        await App.Current.MainPage.Navigation.PushPopupAsync(dialog);
                    }
                }
                else
                {
                    // Reached when any rule failed or State is empty.
                    popupTitle = "";
                    popupContent = "Se debe de capturar todos los campos requeridos.";
                    var messageDialog = new MessageDialogPopup(popupTitle, popupContent, Statics.warningIcon);
                    await App.Current.MainPage.Navigation.PushPopupAsync(messageDialog);
                }
            }
            catch (Exception ex)
            {
                var icon = new FontImageSource();
                icon.FontFamily = "FontAwesomeSolid";
                icon.Glyph = "\uf071";
                icon.Color = Color.FromHex("be1246");

                var dialog = new MessageDialogPopup("Advertencia", "Algo salio mal al registrarse.", icon);
                await App.Current.MainPage.Navigation.PushPopupAsync(dialog);
            }
        }

        /// <summary>
        /// Drives the address part of the form from the zip code. Its results feed State, City and
        /// SelectedNeighborhood, which SendRequestCommandExecute later requires.
        /// </summary>
        private async void ValidateZipCodeCommandExecute(object obj)
        {
            try
            {
                // An empty zip code returns without a lookup and leaves earlier results in place.
                // Length is not checked here.
                if (string.IsNullOrEmpty(Zipcode.Value))
                {
                    return;
                }

                using (IProgressDialog progressDialog = UserDialogs.Instance.Loading("Validando", null, null, true))
                {
                    LocationItem data = await storesService.GetLocationByZipCodeAsync(Zipcode.Value);
                    if (data != null)
                    {
                        State = data.Estado;

                        // Falls back to Municipio when the lookup returns no Ciudad.
                        if (string.IsNullOrEmpty(data.Ciudad))
                        {
                            City = data.Municipio;
                        }
                        else
                        {
                            City = data.Ciudad;
                        }

                        if (data.Asentamiento != null && data.Asentamiento.Any())
                        {
                            // Neighborhoods are sorted alphabetically, and the first one is
                            // preselected so SelectedNeighborhood passes its NullRule without user
                            // action. An empty result leaves the previous selection untouched.
                            Neighborhoods = new ObservableCollection<string>(data.Asentamiento.OrderBy(a => a));
                            SelectedNeighborhood.Value = Neighborhoods.FirstOrDefault();
                        }
                        else
                        {
                            Neighborhoods = new ObservableCollection<string>();
                        }

                        // Custom code replacement from API name to stores' API
                        if (!string.IsNullOrEmpty(State))
                        {
                            var stateName = State;
                            // Only this one state name is shortened before the store lookup. The
                            // State property keeps the full name, and that full name is what the
                            // request sends as InEstado.
                            if (stateName == "Veracruz de Ignacio de la Llave")
                            {
                                stateName = "Veracruz";
                            }
                            IEnumerable<StoreItem> storesList = await CatalogsHelper.GetStoresByStateName(stateName);

                            // When stores exist, none is preselected. Otherwise a single
                            // placeholder item is created and selected, so its name flows into
                            // InSucursal and, with no typed provider, into InProveedorAct.
                            if (storesList != null && storesList.Any())
                            {
                                Stores = new ObservableCollection<StoreItem>(storesList);
                            }
                            else
                            {
                                Stores = new ObservableCollection<StoreItem>
                                {
                                    new StoreItem { StoreName = "Sin expendios disponibles"}
                                };
                                SelectedStore = Stores.FirstOrDefault();
                            }
                        }

                        // The address fields become visible only after a lookup that returned
                        // data. An empty State skips the store lookup but still reaches this line.
                        IsVisibleAddressFields = true;
                    }
                    else
                    {
                        // A null lookup result clears the derived address values, so the State
                        // check in SendRequestCommandExecute blocks submission.
                        IsVisibleAddressFields = false;
                        City = "";
                        State = "";
                        Neighborhoods = new ObservableCollection<string>();
                        SelectedNeighborhood.Value = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure, the derived address values are reset and the existing store list
                // is cleared in place. The exception is then reported to App Center Crashes.
                City = "";
                State = "";
                Neighborhoods = new ObservableCollection<string>();
                SelectedNeighborhood.Value = null;
                IsVisibleAddressFields = false;
                Stores?.Clear();
                Crashes.TrackError(ex);
            }
        }
        #endregion
        #region Commands

        /// <summary>
        /// Both commands are assigned in the constructor and point at the private handlers above.
        /// </summary>
        public ICommand SendRequestCommand { get; set; }
        public ICommand ValidateZipCodeCommand { get; set; }
        #endregion
    }
}
