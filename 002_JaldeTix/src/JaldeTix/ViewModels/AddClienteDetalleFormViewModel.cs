/*
 * Backs a client registration form. The constructor sets up five validatable fields, and each one
 * re-validates whenever it changes. The send command checks all five fields, builds a client
 * record and posts it through the service resolved from DependencyService. A validation failure, a
 * null result or any thrown exception each ends in a warning popup. A non-null result shows its
 * own message, and closing that popup leaves the page only if the result reports success.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using JaldeTix.Infrastructure.Commands;
using JaldeTix.Interfaces;
using JaldeTix.Models.Client;
using JaldeTix.Popups;
using JaldeTix.Validations;
using JaldeTix.Validations.Helpers;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class AddClienteDetalleFormViewModel : JaldeTix.Infrastructure.ViewModels.AddClienteDetalleFormViewModel
    {
        #region Fields

        readonly IJaldetixService jaldetixService;

        /// <summary>
        /// Only the validation-failure branch uses these two fields, and it overwrites them on each
        /// attempt.
        /// </summary>
        string popupTitle = "";
        string popupContent = "";

        #endregion

        #region Constructors

        public AddClienteDetalleFormViewModel()
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();
            this.SendRequestCommand = new Command(SendRequestCommandExecute);
            this.Name = new ValidatableObject<string>();
            this.Name.Validations.Add(new Validations.Rules.IsNotNullOrEmptyRule<string>());
            // Re-validating on every property change keeps each field's error state in step with
            // what the user types.
            this.Name.PropertyChanged += (s, k) => this.Name.Validate();

            this.LastName = new ValidatableObject<string>();
            this.LastName.Validations.Add(new Validations.Rules.IsNotNullOrEmptyRule<string>());
            this.LastName.PropertyChanged += (s, k) => this.LastName.Validate();

            this.Zipcode = new ValidatableObject<string>();
            this.Zipcode.Validations.Add(new Validations.Rules.IsNotNullOrEmptyRule<string>());
            // Zipcode and Email each carry two rules in the same list, so both rules are checked.
            this.Zipcode.Validations.Add(new Validations.Rules.ZipcodeRule<string>());
            this.Zipcode.PropertyChanged += (s, k) => this.Zipcode.Validate();

            this.Email = new ValidatableObject<string>();
            this.Email.Validations.Add(new Validations.Rules.IsNotNullOrEmptyRule<string>());
            this.Email.Validations.Add(new Validations.Rules.EmailRule<string>());
            this.Email.PropertyChanged += (s, k) => this.Email.Validate();

            this.ClientPhone = new ValidatableObject<string>();
            this.ClientPhone.Validations.Add(new Validations.Rules.IsNotNullOrEmptyRule<string>());
            this.ClientPhone.PropertyChanged += (s, k) => this.ClientPhone.Validate();

            this.Name.EnableNotify();
            this.LastName.EnableNotify();
            this.Email.EnableNotify();
            this.ClientPhone.EnableNotify();
            this.Zipcode.EnableNotify();
        }

        #endregion

        private async void SendRequestCommandExecute(object parameter)
        {
            try
            {
                // All five fields are passed together. If the helper returns false, the popup is
                // shown and the method returns before anything is sent.
                if (!ValidationsHelper.ValidateAll(Name,  ClientPhone, LastName, Email, Zipcode))
                {
                    popupTitle = "";
                    popupContent = "Se debe de capturar todos los campos requeridos.";
                    var btnOneAlert = new MessageDialogPopup(popupTitle, popupContent, Helpers.Statics.warningIcon , "Aceptar");
                    await App.Current.MainPage.Navigation.PushPopupAsync(btnOneAlert);
                    return;
                }

                ClientResponseModel result = null;

                // The using block disposes the loading dialog when the block ends, even if
                // SendNewClientAsync throws. So the spinner is gone before any result or error
                // popup appears.
                using (UserDialogs.Instance.Loading("Enviando...", null, null, true))
                {              
                    // The full name is built as Name, a space, then LastName, so "Ana" and "Ruiz"
                    // become "Ana Ruiz". If LastName is null, the name keeps a trailing space:
                    // "Ana ". InIdTipo is always "01".
                    var clientInfo = new ClientCreation()
                    {
                        InCodigoPostal = this.Zipcode?.Value,
                        InNomPersona = this.Name?.Value +" "+ this.LastName?.Value,
                        InNumTel = GetCleanPhoneNumber(this.ClientPhone?.Value),
                        InEmail = this.Email?.Value,
                        InIdTipo = "01"
                        
                    };
                    result = await jaldetixService.SendNewClientAsync(clientInfo);                    
                }

                if(result != null)
                {
                    var alertIcon = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = '\uf058'.ToString(), Color = Color.FromHex("be1246") };
                    var confirmPopup = new MessageDialogPopup("", result.Message, alertIcon, "Aceptar");
                    // This handler runs when the user dismisses the popup. The page is popped only
                    // then, and only if the response reports success.
                    confirmPopup.Disappearing += async (s,k) => {
                        if(result.IsSuccessfull)
                        {
                            await App.Current.MainPage.Navigation.PopAsync();
                        }
                    };
                                    
                    await App.Current.MainPage.Navigation.PushPopupAsync(confirmPopup);
                }
                else
                {
                    var alertIcon = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = '\uf071'.ToString(), Color = Color.FromHex("be1246") };
                    var btnOneAlert = new MessageDialogPopup("Advertencia", "Algo salio mal al registrarse.", alertIcon, "Aceptar");
                    await App.Current.MainPage.Navigation.PushPopupAsync(btnOneAlert);
                }
            }
            catch(Exception exception)
            {

                // Exceptions from validation, the service call or popup navigation all end here
                // and show the same message as a null result.
                var alertIcon = new FontImageSource { FontFamily = "FontAwesomeSolid", Glyph = '\uf071'.ToString(), Color = Color.FromHex("be1246") };
                var btnOneAlert = new MessageDialogPopup("Advertencia", "Algo salio mal al registrarse.", alertIcon, "Aceptar");
                await App.Current.MainPage.Navigation.PushPopupAsync(btnOneAlert);
            }
        }
        /// <summary>
        /// Null or empty input is returned as it is. Any other input keeps only the characters for
        /// which char.IsDigit is true, so "(555) 123-4567" becomes "5551234567". Non-ASCII Unicode
        /// decimal digits also pass this test.
        /// </summary>
        string GetCleanPhoneNumber(string phone)
        {
            if (string.IsNullOrEmpty(phone))
            {
                return phone;
            }

            return new string(phone.Where(a => char.IsDigit(a)).ToList().ToArray());
        }

    }
}
