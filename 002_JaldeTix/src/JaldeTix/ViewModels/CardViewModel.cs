/*
 * Runs the card screen for the signed-in user: it builds the list of cards (the user's own card
 * plus any saved guests), picks the current card, and fills in the week label, validity text and
 * remaining kilograms. LoadDataAsync is the main entry: it rebuilds cards only when
 * Settings.IsNeedReloadCards is set, then calls SetValidityDate and starts LoadRemainingDataAsync
 * without waiting for it. The user type in Settings.CurrentUser picks the barcode format, card
 * type and add-button limit. Commands open other views, and deleting a guest calls the service and
 * then reloads through LoadDataAsync. When signed out, the list holds a single Recommended
 * placeholder card.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using JaldeTix.Components;
using JaldeTix.Extensions;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Interfaces;
using JaldeTix.Models.Card;
using JaldeTix.Models.Enums;
using JaldeTix.Models.Guest;
using JaldeTix.Models.User;
using JaldeTix.Payloads;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;
using JaldeTix.Infrastructure.ViewModels;
using JaldeTix.Interfaces;
using Rg.Plugins.Popup.Services;
using System.Collections.ObjectModel;
using JaldeTix.Models;

namespace JaldeTix.ViewModels
{
    public class CardViewModel : Infrastructure.ViewModels.CardViewModel
    {
        /// <summary>
        /// Resolved once in the constructor through DependencyService; used for guest removal,
        /// guest loading and kilogram queries.
        /// </summary>
        IJaldetixService jaldetixService;

        public CardViewModel()
        {
            // Removing the handler before adding it means it is attached only once.
            PropertyChanged -= CardViewModel_PropertyChanged;
            PropertyChanged += CardViewModel_PropertyChanged;
            jaldetixService = DependencyService.Get<IJaldetixService>();

            OpenSettingsCommand = new Command(OpenSettingsCommandExecute);
            LoginWithEmployeeNumberCommand = new Command(LoginWithEmployeeNumberCommandExecute);
            DeleteAdditionalCommand = new Command(DeleteAdditionalCommandExecute);
            AddFamilyMemberCommand = new Command(AddFamilyMemberCommandExecute);
            RegisterClientCommand = new Command(RegisterClientCommandExecute);
            RegisterClientDetalleCommand = new Command(RegisterClientDetalleCommandExecute);
            ShowNotificationsCommand = new Command(ShowNotificationsCommandExecute);
            // CardComponent sends a bool on this channel to show or hide the expand button; the
            // handler below resets it to false on every card change.
            MessagingCenter.Subscribe<CardComponent, bool>(this, Constants.ShowExpandButton, (sender, parameter) =>
            {
                IsExpandCardButtonVisible = parameter;
            });

            DateTimeFormatInfo dfi = DateTimeFormatInfo.CurrentInfo;
            System.Globalization.Calendar cal = dfi.Calendar;

            // Uses the current culture's week rule and first day of the week, so the same date can
            // give different week numbers on devices with different cultures.
            WeekOfYear = $"Semana {cal.GetWeekOfYear(DateTime.Now.Date, dfi.CalendarWeekRule, dfi.FirstDayOfWeek)}";

            // Runs on the main thread and is not awaited, so the constructor returns before the
            // permission check finishes.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await CheckTransparencyStatusAsync();
            });
        }

        private async void RegisterClientDetalleCommandExecute(object obj)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new AddClienteDetalleFormView());
        }

        async Task CheckTransparencyStatusAsync()
        {
            try
            {
                // Only iOS is checked; on any other platform the method does nothing.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    // Waits three seconds before checking the tracking permission.
                    await Task.Delay(3000);

                    IAppTrackingTransparencyPermission appTrackingTransparencyPermission =
                        DependencyService.Get<IAppTrackingTransparencyPermission>();

                    PermissionStatus permissionStatus = await appTrackingTransparencyPermission.CheckStatusAsync();

                    // If permission is already granted, StartAppCenter is called directly;
                    // otherwise RequestAsync gets StartAppCenter as its callback.
                    if (permissionStatus == PermissionStatus.Granted)
                    {
                        StartAppCenter(permissionStatus);
                    }
                    else
                    {
                        appTrackingTransparencyPermission.RequestAsync(StartAppCenter);
                    }
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        void StartAppCenter(PermissionStatus permission)
        {
        }

        private async void DeleteAdditionalCommandExecute(object parameter)
        {
            try
            {
                // Deletes only when the selected card is actually in the current list, so a stale
                // selection is ignored.
                if (CurrentCardItem != null &&
                    CardsAndAdditionals != null &&
                    CardsAndAdditionals.Any() &&
                    CardsAndAdditionals.Contains(CurrentCardItem))
                {
                    if (await UserDialogs.Instance.ConfirmAsync("¿Está seguro que desea eliminar el invitado seleccionado?", "Advertencia", "Si", "No"))
                    {
                        using (UserDialogs.Instance.Loading("Eliminando..."))
                        {
                            var response = await jaldetixService.UnregisterAdditionalUserAsync(Settings.CurrentUser?.Number, CurrentCardItem.Phone);
                            // Only a response of type AdditionalUserAdded with Code "30" counts as
                            // success; it shows the server's message, or a default one if the
                            // message is empty.
                            if (response is AdditionalUserAdded additionalResponse &&
                                additionalResponse.Code == "30")
                            {
                                if (!string.IsNullOrEmpty(additionalResponse.Message))
                                    UserDialogs.Instance.Alert(additionalResponse.Message, "Advertencia", "Aceptar");
                                else
                                    UserDialogs.Instance.Alert("Se ha eliminado el invitado", "Advertencia", "Aceptar");
                            }
                            else
                            {
                                UserDialogs.Instance.Alert("Ha ocurrido un error al borrar el invitado", "Advertencia", "Aceptar");
                            }
                            // Reloads in both the success and the error case, so the list always
                            // matches the server's guest list after an attempt.
                            Settings.IsNeedReloadCards = true;
                            await LoadDataAsync();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        /// <summary>
        /// Recalculates the add and delete buttons each time the selected card changes.
        /// </summary>
        private void CardViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(CurrentCardItem)))
            {
                if (Settings.CurrentUser?.UserType == TypeOfUser.EmployeeWithWhatsApp)
                {
                    // The add button hides once the list reaches the limit for the user type:
                    // MAX_EMPLOYEE_CLIENTS_COUNT for employees and
                    // MAX_CLIENTS_COUNT_MINUS_PRINCIPAL for clients with WhatsApp. Other user
                    // types keep their current value.
                    if (CardsAndAdditionals.Count >= Constants.MAX_EMPLOYEE_CLIENTS_COUNT)
                        IsVisibleAddButton = false;
                    else
                        IsVisibleAddButton = true;
                }
                else if (Settings.CurrentUser?.UserType == TypeOfUser.ClientWithWhatsApp)
                {
                    if (CardsAndAdditionals.Count >= Constants.MAX_CLIENTS_COUNT_MINUS_PRINCIPAL)
                        IsVisibleAddButton = false;
                    else
                        IsVisibleAddButton = true;
                }

                // The count check above runs even when no card is selected; only the
                // guest-specific rules below need a card.
                if (CurrentCardItem == null)
                    return;

                // A guest card never shows the add button and is the only kind that shows delete.
                if (CurrentCardItem.IsAdditional)
                {
                    IsVisibleAddButton = false;
                    IsVisibleDeleteAdditional = true;
                }
                else
                {
                    IsVisibleDeleteAdditional = false;
                }

                // Esto es para que cada que cambie de tarjeta, esconda el boton de expandir
                // y no siga aplicando la transparencia a las tarjetas
                if (IsExpandCardButtonVisible)
                    MessagingCenter.Send(new HideExpandButtonPayload(), Constants.HideBarCode);

                // Reset after the message so the next card starts with the expand button hidden.
                IsExpandCardButtonVisible = false;
            }
        }

        private async void LoginWithEmployeeNumberCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new LoginView());
        }

        private async void OpenSettingsCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new SettingsView());
        }

        private async void ShowNotificationsCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new NotificationsView());
        }

        private async void RegisterClientCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new AddClientFormView());
        }

        private async void AddFamilyMemberCommandExecute(object parameter)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new AddAdditionalView());
        }

        /// <summary>
        /// Builds the card list when signed in, or a single placeholder card when signed out. Any
        /// exception is sent to Crashes and leaves the list as it was at that point.
        /// </summary>
        public async Task LoadDataAsync()
        {
            try
            {
                if (CardsAndAdditionals == null)
                    CardsAndAdditionals = new ObservableCollection<CardItem>();

                // A Recommended card means the list still holds the signed-out placeholder.
                var currentRecommendedCard = CardsAndAdditionals.Where(a => a.CardType == TypeOfCard.Recommended).FirstOrDefault();

                if (Settings.IsLogginIn)
                {
                    var cards = new ObservableCollection<CardItem>();

                    // If the placeholder is still there after signing in, a rebuild is forced so
                    // it is replaced by the real cards.
                    if (currentRecommendedCard != null)
                        Settings.IsNeedReloadCards = true;

                    if (Settings.IsNeedReloadCards)
                    {
                        if (Settings.CurrentUser?.UserType == TypeOfUser.EmployeeWithWhatsApp ||
                            Settings.CurrentUser?.UserType == TypeOfUser.ClientWithWhatsApp)
                        {
                            // Example: user number "123" is padded to "00123", giving
                            // "9900000012301".
                            CurrentEmployeeNumber = $"990000{Settings.CurrentUser?.Number.PadLeft(5, '0')}01";
                            Settings.CurrentBarCodeNumber = CurrentEmployeeNumber;
                        }
                        else if (Settings.CurrentUser?.UserType == TypeOfUser.EmployeeNoWhatsApp ||
                                 Settings.CurrentUser?.UserType == TypeOfUser.ClientNoWhatsApp)
                        {
                            // Example: number "123" gives "33123"; there is no padding in this
                            // format.
                            CurrentEmployeeNumber = $"33{Settings.CurrentUser?.Number}";
                            Settings.CurrentBarCodeNumber = CurrentEmployeeNumber;
                        }


                        // Decir si la persona logueada es cliente o no
                        IsClient = Settings.CurrentUser?.UserType == TypeOfUser.EmployeeNoWhatsApp ||
                                   Settings.CurrentUser?.UserType == TypeOfUser.ClientNoWhatsApp;

                        CurrentUserName = Settings.CurrentUser?.Name;

                        IsExpandCardButtonVisible = false;

                        if (Settings.CurrentUser?.UserType == TypeOfUser.EmployeeWithWhatsApp ||
                            Settings.CurrentUser?.UserType == TypeOfUser.ClientWithWhatsApp)
                        {
                            // Guests are fetched only for WhatsApp users. If the call returns
                            // null, the previously stored GuestsAdditionals are kept and used
                            // below.
                            var additionals = await jaldetixService.LoadAdditionalsAsync(Settings.CurrentUser?.Number, Settings.CurrentUser?.RFC);
                            if (additionals != null)
                            {
                                Settings.GuestsAdditionals = additionals.Invitados;
                            }
                        }

                        CardsAndAdditionals?.Clear();

                        bool HasBarCode = true;
                        TypeOfCard currentTypeOfCard = TypeOfCard.Principal;

                        // WhatsApp users get a card without a barcode. IsClient is always false in
                        // this branch, so their card type is always Principal.
                        if (Settings.CurrentUser?.UserType == TypeOfUser.EmployeeWithWhatsApp ||
                            Settings.CurrentUser?.UserType == TypeOfUser.ClientWithWhatsApp)
                        {
                            HasBarCode = false;
                            currentTypeOfCard = IsClient ? TypeOfCard.ClientReference : TypeOfCard.Principal;
                        }
                        else
                        {
                            HasBarCode = true;
                            // Other users get a barcode card; only TypeOfUser.Client gets
                            // ClientReference, and every other type gets Employee.
                            currentTypeOfCard = Settings.CurrentUser.UserType ==  TypeOfUser.Client? TypeOfCard.ClientReference : TypeOfCard.Employee;
                        }

                        var cardPrincipal = new CardItem
                        {
                            EmployeeNumber = CurrentEmployeeNumber,
                            Name = CurrentUserName,
                            HasBarCode = HasBarCode,
                            IsAdditional = false,
                            CardType = currentTypeOfCard
                        };

                        cards.Add(cardPrincipal);

                        var additionalCards = GetAdditionalCards();
                        if (additionalCards != null && additionalCards.Any())
                        {
                            foreach (CardItem cardItem in additionalCards)
                            {
                                // Every guest card is shown as ClientReference, whatever type
                                // GetAdditionalCards gave it.
                                cardItem.CardType = TypeOfCard.ClientReference;
                                cards.Add(cardItem);
                            }
                        }

                        // The count includes the principal card. Example: with a limit of 3, one
                        // principal and two guests hide the add button. This code only ever hides
                        // it; the selection-change handler is what can show it again.
                        if (Settings.CurrentUser?.UserType == TypeOfUser.EmployeeWithWhatsApp)
                        {
                            if (cards.Count >= Constants.MAX_EMPLOYEE_CLIENTS_COUNT)
                                IsVisibleAddButton = false;
                        }
                        else if (Settings.CurrentUser?.UserType == TypeOfUser.ClientWithWhatsApp)
                        {
                            if (cards.Count >= Constants.MAX_CLIENTS_COUNT_MINUS_PRINCIPAL)
                                IsVisibleAddButton = false;
                        }

                        // A new collection is assigned instead of filling the existing one, so
                        // bindings get a single replacement.
                        CardsAndAdditionals = new ObservableCollection<CardItem>(cards);

                        if (CardsAndAdditionals != null && CardsAndAdditionals.Any())
                        {
                            // Selects the user's own card, which is always first, so the handler
                            // above recalculates the buttons.
                            CurrentCardItem = CardsAndAdditionals.Where(a => a.IsAdditional == false).FirstOrDefault();
                        }

                        // Cleared so later calls skip the rebuild until a deletion or placeholder
                        // sets it again.
                        Settings.IsNeedReloadCards = false;
                        IsExpandCardButtonVisible = false;
                    }

                    // Runs on every signed-in load, even when the cards were not rebuilt, so the
                    // dates stay current.
                    SetValidityDate();

                    //Cargar datos adicionales en hilo paralelo
                    _ = LoadRemainingDataAsync();

                    cards = null;
                }
                else
                {
                    // The placeholder is added only once; repeated signed-out loads leave it in
                    // place.
                    if (currentRecommendedCard == null)
                    {
                        CardsAndAdditionals.Clear();

                        currentRecommendedCard = new CardItem
                        {
                            CardType = TypeOfCard.Recommended,
                            HasBarCode = false
                        };

                        CardsAndAdditionals.Add(currentRecommendedCard);
                    }
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        /// <summary>
        /// Shows a blocking loading dialog while it fetches the remaining kilograms; the dialog
        /// closes when the using block ends, even after an error.
        /// </summary>
        async Task LoadRemainingDataAsync()
        {
            try
            {
                using (var progress = UserDialogs.Instance.Loading("Cargando...", maskType: MaskType.Black))
                {
                    if (Settings.CurrentUser?.UserType == TypeOfUser.ClientWithWhatsApp ||
                        Settings.CurrentUser?.UserType == TypeOfUser.EmployeeWithWhatsApp)
                    {
                        var kgRequest = await jaldetixService.GetRemainingKGAsync(Settings.CurrentUser?.Number);
                        if (kgRequest?.KGData != null)
                            Kilograms = $"{kgRequest?.KGData.KgDisponibles} KG";
                    }
                    else if (Settings.CurrentUser?.UserType == TypeOfUser.ClientNoWhatsApp ||
                        Settings.CurrentUser?.UserType == TypeOfUser.EmployeeNoWhatsApp)
                    {
                        var kgRequest = await jaldetixService.GetRemainingClientKGAsync(Settings.CurrentUser?.Number);
                        if (kgRequest?.KGData != null)
                            Kilograms = $"{kgRequest?.KGData.KgDisponiblesClient}/{kgRequest?.KGData.Meta} KG";
                    }
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        void SetValidityDate()
        {
            try
            {
                int days;

                // Non-clients get the next Sunday's date. Clients get a Monday-to-Sunday range for
                // the current week.
                if (!IsClient)
                {
                    // Example: on a Wednesday the offset is 4, giving the coming Sunday; on a
                    // Sunday it is 7, giving the following Sunday.
                    days = CalculateOffset(DateTime.Now.DayOfWeek, DayOfWeek.Sunday);
                    ValidityDate = $"Vigencia {DateTime.Now.AddDays(days).ToString("dd/MM/yyyy")}";
                }
                else
                {
                    DateTime today = DateTime.Today;
                    int dayOfWeek = (int)today.DayOfWeek;
                    // Example: on Wednesday (3), -3+1 = -2 days gives Monday. On Sunday (0) it
                    // gives the next day, so the step below moves back seven days to the Monday
                    // before.
                    DateTime monday = today.AddDays(-dayOfWeek + 1); // Calcula el lunes
                    if (dayOfWeek == 0) // Es domingo
                    {
                        monday = monday.AddDays(-7); // Retrocede una semana adicional
                    }
                    List<DateTime> weekDates = Enumerable.Range(0, 7).Select(days => monday.AddDays(days)).ToList();

                    // The month name comes from the last day (Sunday) in es-MX, so a week crossing
                    // a month boundary shows the later month, e.g. "Del 29 al 04 de" followed by
                    // the later month's name.
                    ValidityDate = $"Del {weekDates.FirstOrDefault().ToString("dd")} al {weekDates.LastOrDefault().ToString("dd")} de {weekDates.LastOrDefault().ToString("MMMM", new CultureInfo("es-MX"))}";
                }
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }

        /// <summary>
        /// Parses Settings.GuestsAdditionals: entries separated by '|', each split on '$'. The
        /// first piece is the phone and the last piece is the name. Example: "123$$Nombre" gives
        /// phone "123" and name "Nombre". Empty entries, and entries whose last piece is empty, are
        /// skipped. If the string is empty, the result is an empty list, never null.
        /// </summary>
        List<CardItem> GetAdditionalCards()
        {
            var additionalCards = new List<CardItem>();
            if (!string.IsNullOrEmpty(Settings.GuestsAdditionals))
            {
                foreach (var root in Settings.GuestsAdditionals.Split('|'))
                {
                    if (!string.IsNullOrEmpty(root))
                    {
                        var additional = root.Split(new char[] { '$', '$' });
                        if (additional != null &&
                            (additional != null && !string.IsNullOrEmpty(additional.Last())))
                        {
                            var additionalCardItem = new CardItem
                            {
                                Name = additional.Last(),
                                Phone = additional.FirstOrDefault(),
                                HasBarCode = false,
                                IsAdditional = true
                            };

                            additionalCards.Add(additionalCardItem);
                        }
                    }
                }
            }

            return additionalCards;
        }

        /// <summary>
        /// Returns the number of days, from 1 to 7, to the next desired weekday, never 0. Example:
        /// current Friday (5), desired Sunday (0): (7-5+0)%7 = 2.
        /// </summary>
        int CalculateOffset(DayOfWeek current, DayOfWeek desired)
        {
            int daysToNextDesired = (7 - (int)current + (int)desired) % 7;

            // Same weekday counts as a full week ahead rather than today.
            if (daysToNextDesired == 0)
                return 7;

            return daysToNextDesired;
        }
    }
}
