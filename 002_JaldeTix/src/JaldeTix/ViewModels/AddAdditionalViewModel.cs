/*
 * Loads the phone's contacts, filters them by search text, and registers the chosen ones as
 * additional users through IJaldetixService, then opens an SMS composer addressed to them.
 * LoadDataAsync fills the private AllContacts list and the bound MyContacts collection, and the
 * PropertyChanged handler rebuilds MyContacts from AllContacts whenever SearchText changes.
 * SendInvitationsCommand reads the base class's SelectedContacts and takes one of two paths: a
 * single contact gets a phone length check, a personal confirmation and a service call that
 * depends on the current user's type, while several contacts are registered one after another
 * until the first failure. Every successful path sets Settings.IsNeedReloadCards, pops the current
 * page and then opens the SMS composer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaldeTix.Infrastructure.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;
using JaldeTix.Helpers;
using JaldeTix.Interfaces;
using JaldeTix.Models.Guest;
using JaldeTix.Models.User;
using Contact = JaldeTix.Models.User.Contact;

namespace JaldeTix.ViewModels
{
    public class AddAdditionalViewModel : JaldeTix.Infrastructure.ViewModels.AddAdditionalViewModel
    {
        /// <summary>
        /// Resolved once in the constructor through DependencyService and used for every
        /// registration call.
        /// </summary>
        private IJaldetixService jaldetixService;
        public AddAdditionalViewModel()
        {
            jaldetixService = DependencyService.Get<IJaldetixService>();

            // The command runs the invitation flow asynchronously; exceptions from it are caught
            // inside SendInvitationsCommandExecuteAsync rather than surfacing through the command.
            SendInvitationsCommand = new Command(async (obj) => { await SendInvitationsCommandExecuteAsync(obj); });
            PropertyChanged -= AddAdditionalViewModel_PropertyChanged;
            PropertyChanged += AddAdditionalViewModel_PropertyChanged;
        }

        private async Task SendInvitationsCommandExecuteAsync(object obj)
        {
            try
            {
                string phonenumber;

                // A null or empty selection ends the command silently, with no dialog.
                if (SelectedContacts == null || (SelectedContacts != null && !SelectedContacts.Any()))
                {
                    return;
                }

                if (SelectedContacts.Count == 1)
                {

                    var contact = SelectedContacts.FirstOrDefault();
                    phonenumber = JaldeTix.Helpers.UtilitiesHelper.GetPhoneNumberWhitoutChars(contact.PhoneNumber);

                    // Only the helper's cleaned value is checked and shown in the prompt; the
                    // service calls and the SMS recipient use the contact's original PhoneNumber
                    // string.
                    if (phonenumber.Length != 10)
                    {
                        await UserDialogs.Instance.AlertAsync($"El número de teléfono debe de tener 10 dígitos.", "Advertencia", "Aceptar");
                        return;
                    }

                    var response = await UserDialogs.Instance.ConfirmAsync($"¿Quieres compartir tu beneficio con {contact.Name} con número de teléfono {JaldeTix.Helpers.UtilitiesHelper.FormatPhoneNumber(phonenumber)}?", "Advertencia", "Si", "No");

                    if (response)
                    {
                        AdditionalUserAdded responseAdditionalAdded = null;
                        // The loading dialog closes when this using block ends, so the
                        // Maxigasolinera result below is handled after the dialog is gone, while
                        // the MaxiTienda branch pops the page and opens the SMS composer with the
                        // dialog still shown until its return.
                        using (var progress = UserDialogs.Instance.Loading("Invitando usuario...", null, null, true, null))
                        {
                            // If the user type matches neither branch, responseAdditionalAdded
                            // stays null and the flow falls through to the generic unknown-error
                            // alert.
                            if (Settings.CurrentUser?.UserType == Models.Enums.TypeOfUser.Maxigasolinera)
                            {
                                responseAdditionalAdded = await jaldetixService.RegisterAdditionalUserAsync(Settings.CurrentUser?.Number, contact.PhoneNumber, contact.Name, Settings.CurrentUser?.RFC);
                            }
                            else if(Settings.CurrentUser?.UserType == Models.Enums.TypeOfUser.MaxiTienda)
                            {
                                // This branch passes RFC before name and phone, unlike
                                // RegisterAdditionalUserAsync, and judges success by IsSuccessfull
                                // instead of a response code.
                                var responseRegisterAdditionalUser = await jaldetixService.RegisterAdditionalClientUserAsync(Settings.CurrentUser?.Number, Settings.CurrentUser?.RFC, contact.Name, contact.PhoneNumber);

                                if(responseRegisterAdditionalUser.IsSuccessfull)
                                {
                                    UserDialogs.Instance.Toast(responseRegisterAdditionalUser.Message, TimeSpan.FromMilliseconds(1000));
                                    Settings.IsNeedReloadCards = true;
                                    await Application.Current.MainPage.Navigation.PopAsync();
                                    await Task.Delay(500);
                                    // This invitation text carries the user's Number, whereas the
                                    // other success paths send the RFC.
                                    await Xamarin.Essentials.Sms.ComposeAsync(new Xamarin.Essentials.SmsMessage($"Se te ha invitado a usar tu descuento de Abarrotes Sol, puedes entrar usando mi número de cliente {Settings.CurrentUser?.Number} y tu número de teléfono.", contact.PhoneNumber));
                                }
                                else
                                {
                                    await UserDialogs.Instance.AlertAsync(responseRegisterAdditionalUser.Message, "Advertencia", "Aceptar");
                                }

                                // Returning here skips the code "13" checks below, which apply
                                // only to the RegisterAdditionalUserAsync result.
                                return;
                            }
                        }

                        // Only the response code "13" counts as success; any other non-null
                        // response shows its Message, or a generic alert when Message is null or
                        // empty.
                        if (responseAdditionalAdded != null && responseAdditionalAdded.Code == "13")
                        {
                            UserDialogs.Instance.Toast(responseAdditionalAdded.Message, TimeSpan.FromMilliseconds(1000d));
                            Settings.IsNeedReloadCards = true;
                            // The page is popped before the composer opens, and Task.Delay(500)
                            // puts a half-second pause between the two.
                            await Application.Current.MainPage.Navigation.PopAsync();
                            await Task.Delay(500);
                            await Xamarin.Essentials.Sms.ComposeAsync(new Xamarin.Essentials.SmsMessage($"Se te ha invitado a usar tu descuento de Abarrotes Sol, puedes entrar usando mi RFC {Settings.CurrentUser?.RFC} y tu número de teléfono.", contact.PhoneNumber));
                        }
                        else if(responseAdditionalAdded != null)
                        {
                            if(!string.IsNullOrEmpty(responseAdditionalAdded.Message))
                            {
                                await UserDialogs.Instance.AlertAsync(responseAdditionalAdded.Message, "Advertencia", "Aceptar");
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync("Ha ocurrido un error desconocido", "Advertencia", "Aceptar");
                            }
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync("Ha ocurrido un error desconocido", "Advertencia", "Aceptar");
                        }
                    }

                    contact = null;

                }
                else
                {
                    // Several contacts get one combined confirmation with no per-contact phone
                    // length check, and each one is registered through RegisterAdditionalUserAsync
                    // whatever the user type.
                    var response = await UserDialogs.Instance.ConfirmAsync($"¿Quieres compartir tu beneficio con los contactos seleccionados?", "Advertencia", "Si", "No");
                    if (response)
                    {
                        var isSuccessful = true;
                        // Sized for every selected contact but filled from index 0 only on
                        // success; with three selected and the first two succeeding, it holds two
                        // numbers and one null slot.
                        var textMessage = new string[SelectedContacts.Count];
                        var countNumbers = 0;
                        using (var progress = UserDialogs.Instance.Loading("Invitando usuario...", null, null, true, null))
                        {
                            foreach (var contact in SelectedContacts)
                            {
                                // After the first failure isSuccessful is false, so the next
                                // iteration breaks; with contacts A, B, C and B failing, C is
                                // never sent.
                                if (isSuccessful)
                                {
                                    var responseAdditionalAdded = await jaldetixService.RegisterAdditionalUserAsync(Settings.CurrentUser?.Number, contact.PhoneNumber, contact.Name, Settings.CurrentUser?.RFC);

                                    if (responseAdditionalAdded != null && responseAdditionalAdded.Code == "13")
                                    {
                                        UserDialogs.Instance.Toast(responseAdditionalAdded.Message, TimeSpan.FromMilliseconds(1000d));
                                        await Task.Delay(500);
                                        textMessage[countNumbers] = contact.PhoneNumber;
                                        countNumbers++;
                                    }
                                    else if (responseAdditionalAdded != null)
                                    {
                                        if (!string.IsNullOrEmpty(responseAdditionalAdded.Message))
                                        {
                                            await UserDialogs.Instance.AlertAsync(responseAdditionalAdded.Message, "Advertencia", "Aceptar");
                                            isSuccessful = false;
                                        }
                                        else
                                        {
                                            isSuccessful = false;
                                            await UserDialogs.Instance.AlertAsync("Ha ocurrido un error desconocido", "Advertencia", "Aceptar");
                                        }
                                    }
                                    else
                                    {
                                        isSuccessful = false;
                                        await UserDialogs.Instance.AlertAsync("Ha ocurrido un error desconocido", "Advertencia", "Aceptar");
                                    }
                                }
                                else
                                {
                                    break;
                                }

                            }
                        }
                        // Reached whether or not the loop stopped early, so the page is popped and
                        // the composer opens with whatever numbers were collected.
                        Settings.IsNeedReloadCards = true;
                        await Application.Current.MainPage.Navigation.PopAsync();
                        await Task.Delay(500);
                        await Xamarin.Essentials.Sms.ComposeAsync(new Xamarin.Essentials.SmsMessage($"Se te ha invitado a usar tu descuento de Abarrotes Sol, puedes entrar usando mi RFC {Settings.CurrentUser?.RFC} y tu número de teléfono.", textMessage));
                        textMessage = null;
                    }
                }
            }
            catch (FeatureNotSupportedException)
            {

            }
            catch (Exception ex)
            {
                await UserDialogs.Instance.AlertAsync("Ha ocurrido un error desconocido", "Advertencia", "Aceptar");
            }
           
        }


        /// <summary>
        /// Rebuilds the visible list only for SearchText changes; other property notifications fall
        /// through untouched.
        /// </summary>
        void AddAdditionalViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName.Equals("SearchText"))
                {
                    // Before LoadDataAsync has filled AllContacts, typing does nothing and
                    // MyContacts keeps its current contents.
                    if (AllContacts == null || (AllContacts != null && !AllContacts.Any()))
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(SearchText))
                    {
                        // An empty search restores every contact, sorted by name.
                        MyContacts = new ObservableCollection<Contact>(AllContacts.OrderBy(a=> a.Name));
                    }
                    else
                    {

                        // Matching is a case-insensitive substring test on Name; searching "ana"
                        // over "Ana", "Juan" and "Mariana" keeps "Ana" and "Mariana".
                        var list = AllContacts.Where(a => a.Name.ToLower().Contains(SearchText.ToLower()));

                        if (list == null)
                        {
                            MyContacts?.Clear();
                        }
                        else
                        {

                            MyContacts = new ObservableCollection<Contact>(list.OrderBy(a => a.Name));
                        }
                    }

                    // IsHavingSearchingResults is set true when the filtered list is null or empty
                    // and false when it has entries.
                    if (MyContacts != null && MyContacts.Any())
                    {
                        IsHavingSearchingResults = false;
                    }
                    else
                    {
                        IsHavingSearchingResults = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors here are only reported to App Center Crashes; the user sees no message.
                Crashes.TrackError(ex);
            }
        }


        /// <summary>
        /// Private source list for search filtering; null until LoadDataAsync assigns it, and a
        /// sorted List after a successful load.
        /// </summary>
        IEnumerable<Contact> AllContacts { set; get; }

        public async Task LoadDataAsync()
        {
            try
            {
                // A using declaration, so the loading dialog stays up until the method exits,
                // after MyContacts is assigned.
                using var progress = UserDialogs.Instance.Loading("Cargando contactos...", null, null, true, null);

                // The permission check and request are marshalled to the main thread; contacts are
                // read afterwards even if the request is not granted.
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (await Permissions.CheckStatusAsync<Permissions.ContactsRead>() != PermissionStatus.Granted)
                    {
                        await PermissionsHelper.RequestAsyncFixed<Permissions.ContactsRead>();
                    }
                });

                var allContacts = await Contacts.GetAllAsync();

                if (allContacts != null)
                {

                    // MyContacts is reset to an empty collection before filtering, so an early
                    // return below leaves an empty list rather than stale contacts.
                    MyContacts = new ObservableCollection<Contact>();

                    // SelectMany yields one entry per phone number, so a contact with two numbers
                    // appears twice under the same name; contacts with a null or empty DisplayName
                    // are dropped.
                    AllContacts = allContacts.SelectMany(contact => contact.Phones, (contact, numbers) => new { contact, numbers }).Where(a => !string.IsNullOrEmpty(a.contact.DisplayName)).Select(a => new JaldeTix.Models.User.Contact
                    {
                        Name = a.contact.DisplayName,
                        PhoneNumber = a.numbers.PhoneNumber
                    });

                    // At this point AllContacts is still a deferred query; Any() enumerates it
                    // once and the later ToList() enumerates it again.
                    if (AllContacts == null || (AllContacts != null && !AllContacts.Any()))
                    {
                        return;
                    }

                    // Materializing the sorted result means later searches filter a fixed list
                    // instead of re-running the contact projection.
                    AllContacts = AllContacts.OrderBy(a => a.Name).ToList();

                    MyContacts = new ObservableCollection<Contact>(AllContacts);

                }

            }
            catch (Exception ex)
            {
                // Failures, including errors from reading contacts, are tracked through App Center
                // Crashes with no dialog shown.
                Crashes.TrackError(ex);
            }
        }
    }
}
