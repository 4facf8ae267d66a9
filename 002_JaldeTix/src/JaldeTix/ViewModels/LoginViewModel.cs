/*
 * Drives the login screen for four kinds of user, chosen by two switches: the selected tab and the
 * LoginAsClient flag. Tab 0 uses the employee or client number plus RFC or phone. Tab 1 uses an
 * additional user's phone plus the RFC or principal client. Switching tab or flag clears and
 * revalidates the current tab's pair. The login command validates only that pair and calls the
 * matching service; on success it builds a User, hands it to the login service, marks products for
 * reload, subscribes to notifications and closes the modal page.
 */
using System;
using System.ComponentModel;
using Acr.UserDialogs;
using Flurl.Http;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using JaldeTix.Services;
using JaldeTix.Validations;
using JaldeTix.Validations.Helpers;
using JaldeTix.Validations.Rules;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace JaldeTix.ViewModels
{
    public class LoginViewModel : Infrastructure.ViewModels.LoginViewModel
    {
        #region Services

        /// <summary>
        /// Resolved once in the constructor through the Xamarin.Forms DependencyService; every
        /// login and additionals request goes through it.
        /// </summary>
        private readonly IJaldetixService jaldetixService;

        /// <summary>
        /// Used only after a successful login, to subscribe to notifications just before the modal
        /// page is closed.
        /// </summary>
        private readonly INotificationsService notificationsService;

        #endregion

        #region Constructor

        public LoginViewModel()
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();

            notificationsService = DependencyService.Get<INotificationsService>();

            // Pops the modal page without logging in; each successful login path ends with the
            // same pop.
            GoBackCommand = new Command(async() =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            });

            LoginCommand = new Command(LoginCommandExecute);

            // Each of the four fields gets one non-empty rule and revalidates itself on every
            // PropertyChanged it raises, so its error state follows edits as they happen.
            EmployeeOrClientNumber = new ValidatableObject<string>();
            EmployeeOrClientNumber.Validations.Add(new IsNotNullOrEmptyRule<string>());
            EmployeeOrClientNumber.PropertyChanged += (s, k) => { EmployeeOrClientNumber.Validate(); };

            RFCOrPhone = new ValidatableObject<string>();
            RFCOrPhone.Validations.Add(new IsNotNullOrEmptyRule<string>());
            RFCOrPhone.PropertyChanged += (s, k) => { RFCOrPhone.Validate(); };

            AdditionalPhone = new ValidatableObject<string>();
            AdditionalPhone.Validations.Add(new IsNotNullOrEmptyRule<string>());
            AdditionalPhone.PropertyChanged += (s, k) => { AdditionalPhone.Validate(); };

            RFCOrClientPrincipal = new ValidatableObject<string>();
            RFCOrClientPrincipal.Validations.Add(new IsNotNullOrEmptyRule<string>());
            RFCOrClientPrincipal.PropertyChanged += (s, k) => { RFCOrClientPrincipal.Validate(); };

            // Called only after the rules and handlers above are attached, for all four fields.
            EmployeeOrClientNumber.EnableNotify();
            RFCOrPhone.EnableNotify();
            AdditionalPhone.EnableNotify();
            RFCOrClientPrincipal.EnableNotify();

            // Removing before adding keeps the handler from being attached twice to the view
            // model's own PropertyChanged.
            PropertyChanged -= LoginViewModel_PropertyChanged;
            PropertyChanged += LoginViewModel_PropertyChanged;

            // The handler is already attached here, so any PropertyChanged these setters raise
            // runs ClearForm; the sequence ends in employee mode on tab 1, which sets
            // IsEnabledClientTab to false.
            LoginAsClient = true;
            SelectedTabIndex = 1;
            LoginAsClient = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reacts only to SelectedTabIndex and LoginAsClient changes: it empties the current tab's
        /// fields and enables the client tab only on tab 0, so index 1 gives IsEnabledClientTab
        /// false.
        /// </summary>
        private void LoginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SelectedTabIndex") || e.PropertyName.Equals("LoginAsClient"))
            {
                ClearForm();

                IsEnabledClientTab = SelectedTabIndex == 0;
            }
        }

        /// <summary>
        /// Resets the current tab's pair to empty strings, validates it with notifications off,
        /// then turns them back on; indices other than 0 and 1 change nothing. Errors go to App
        /// Center Crashes and are swallowed.
        /// </summary>
        private void ClearForm()
        {
            try
            {
                if (SelectedTabIndex == 0)
                {
                    EmployeeOrClientNumber.Value = "";
                    RFCOrPhone.Value = "";

                    ValidationsHelper.DisableNotifications(EmployeeOrClientNumber, RFCOrPhone);

                    ValidationsHelper.ValidateAll(EmployeeOrClientNumber, RFCOrPhone);

                    ValidationsHelper.EnableNotifications(EmployeeOrClientNumber, RFCOrPhone);
                }
                else if (SelectedTabIndex == 1)
                {
                    AdditionalPhone.Value = "";
                    RFCOrClientPrincipal.Value = "";

                    ValidationsHelper.DisableNotifications(AdditionalPhone, RFCOrClientPrincipal);

                    ValidationsHelper.ValidateAll(AdditionalPhone, RFCOrClientPrincipal);

                    ValidationsHelper.EnableNotifications(AdditionalPhone, RFCOrClientPrincipal);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Validates the current tab's pair, then picks one of four login paths from LoginAsClient
        /// and whether tab 1 is selected; every combination of the two has a branch.
        /// </summary>
        private async void LoginCommandExecute(object parameter)
        {
            try
            {
                // Stays false for any tab index besides 0 and 1, so the command returns without
                // calling a service.
                var valid = false;

                if (SelectedTabIndex == 0)
                {
                    valid = ValidationsHelper.ValidateAll(EmployeeOrClientNumber, RFCOrPhone);
                }
                else if (SelectedTabIndex == 1)
                {
                    valid = ValidationsHelper.ValidateAll(AdditionalPhone, RFCOrClientPrincipal);
                }

                if (!valid)
                    return;

                var IsLoginAsAdditional = SelectedTabIndex == 1;
                
                // The loading dialog is disposed on every exit from this block, including the
                // returns for codes 21 and 22 and any exception, because the catch handlers sit
                // outside it.
                using (var loading = UserDialogs.Instance.Loading("Cargando...", maskType: MaskType.Clear))
                {
                    if (!LoginAsClient && !IsLoginAsAdditional)
                    {
                        // Both requests are awaited before the result is checked, so guest
                        // additionals are stored even when the login itself does not succeed.
                        var result = await jaldetixService.LoginByEmployeeAsync(EmployeeOrClientNumber.Value, RFCOrPhone.Value);

                        var resultAdditionals = await jaldetixService.LoadAdditionalsAsync(EmployeeOrClientNumber.Value, RFCOrPhone.Value);

                        if (resultAdditionals != null)
                        {
                            Settings.GuestsAdditionals = resultAdditionals.Invitados;
                        }

                        // Only code 01 logs in; a null result or any other code leaves the page
                        // open with no message.
                        if (result != null && result.Result.IdCodigo == "01")
                        {
                            ///∫Entra a JaldeTix como un usuario tipo Empleado
                            var user = new Models.User.User
                            {
                                UserType = Models.Enums.TypeOfUser.Empleado,
                                Name = result.Result.NombreEmpeado,
                                Number = EmployeeOrClientNumber.Value,
                                RFC = RFCOrPhone.Value
                            };

                            loginService.LogIn(user);

                            Settings.IsNeedsReloadProducts = true;

                            // The greeting toast lasts one second and uses the employee name
                            // returned by the service.
                            UserDialogs.Instance.Toast("Hola " + result.Result.NombreEmpeado, TimeSpan.FromMilliseconds(1000));
                            notificationsService.SuscribeNotifications();
                            await Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                    }
                    else if (LoginAsClient && !IsLoginAsAdditional) ///∫Entra a JaldeTix como un usuario tipo Cliente
                    {
                        var result = await jaldetixService.LoginByClientAsync(EmployeeOrClientNumber.Value, RFCOrPhone.Value);

                        // Unlike the employee path, additionals for a client are loaded by number
                        // alone.
                        var resultAdditionals = await jaldetixService.LoadClientAdditionalsAsync(EmployeeOrClientNumber.Value);

                        if (resultAdditionals != null)
                        {
                            Settings.GuestsAdditionals = resultAdditionals.Invitados;
                        }

                        // Codes 21 and 22 alert and return; 20 builds a Cliente user with address
                        // and delivery data from the response; any other code or a null result
                        // leaves the page open without a message.
                        if (result != null && result.LoginClientResult != null)
                        {
                            if (result.LoginClientResult.Code == "21")
                            {
                                UserDialogs.Instance.Alert("", "Número de cliente no encontrado.");
                                return;
                            }
                            else if (result.LoginClientResult.Code == "22")
                            {
                                UserDialogs.Instance.Alert("", "Número telefónico no registrado.");
                                return;
                            }
                            else if (result.LoginClientResult.Code == "20")
                            {
                                var user = new Models.User.User
                                {
                                    UserType = Models.Enums.TypeOfUser.Cliente,
                                    Name = "Cliente " + EmployeeOrClientNumber.Value,
                                    Number = EmployeeOrClientNumber.Value,
                                    RFC = RFCOrPhone.Value,
                                    ZipCode = result.LoginClientResult.InCodigoPostal,
                                    Street = result.LoginClientResult.InCalleNo,
                                    Phone = result.LoginClientResult.NumTel,
                                    DeliveryName = result.LoginClientResult.InNomPersona,
                                };

                                loginService.LogIn(user);

                                Settings.IsNeedsReloadProducts = true;

                                notificationsService.SuscribeNotifications();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                            }
                        }
                    }
                    else if (LoginAsClient && IsLoginAsAdditional) ///∫Entra a JaldeTix como un usuario tipo Adicional(Global)
                    {
                        // Uses the tab 1 fields; on success the user's Name, Number and RFC are
                        // all set to the RFC or principal client value.
                        var result = await jaldetixService.LoginAsAdditionalClientAsync(AdditionalPhone.Value, RFCOrClientPrincipal.Value);

                        if (result != null && result.IsSuccessfull)
                        {
                            var user = new Models.User.User
                            {
                                UserType = Models.Enums.TypeOfUser.Adicional,
                                Name = RFCOrClientPrincipal.Value,
                                Number = RFCOrClientPrincipal.Value,
                                RFC = RFCOrClientPrincipal.Value
                            };

                            loginService.LogIn(user);

                            Settings.IsNeedsReloadProducts = true;

                            // Additional users keep no guest list, so any list stored by an
                            // earlier login is cleared.
                            Settings.GuestsAdditionals = null;

                            notificationsService.SuscribeNotifications();
                            await Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                        else if (result != null && !result.IsSuccessfull)
                        {
                            UserDialogs.Instance.Alert("", result.Message);
                        }
                    }
                    else if (!LoginAsClient && IsLoginAsAdditional) ///∫Entra a JaldeTix como un usuario tipo Adicional(Empleado)
                    {
                        // On success, Name and Number both take the employee id from the
                        // response's AdditionalItem.
                        var result = await jaldetixService.LoginByAdditionalAsync(AdditionalPhone.Value, RFCOrClientPrincipal.Value);

                        if (result != null && result.IsSuccessfull)
                        {
                            var user = new Models.User.User
                            {
                                UserType = Models.Enums.TypeOfUser.AdicionalEmpleado,
                                Name = result.AdditionalItem.IdEmpleado,
                                Number = result.AdditionalItem.IdEmpleado,
                                RFC = RFCOrClientPrincipal.Value,
                            };

                            loginService.LogIn(user);

                            Settings.IsNeedsReloadProducts = true;

                            Settings.GuestsAdditionals = null;

                            notificationsService.SuscribeNotifications();
                            await Application.Current.MainPage.Navigation.PopModalAsync();
                        }
                        else
                        {
                            UserDialogs.Instance.Alert("", result?.Message ?? "Ha ocurrido un error desconocido.");
                        }
                    }
                }
            }
            catch (FlurlHttpException)
            {
                UserDialogs.Instance.Alert("", "Ha ocurrido un error desconocido.");
            }
            catch (Exception)
            {
                UserDialogs.Instance.Alert("", "Ha ocurrido un error desconocido.");
            }
        }

        #endregion
    }
}
