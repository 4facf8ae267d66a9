using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Interfaces;
using JaldeTix.Interfaces;
using JaldeTix.Models.Enums;
using JaldeTix.Payloads;
using JaldeTix.Views;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix
{
    //Clase utilizada para cambiar de view en base a lo que se le pase por el mensaging center
    internal class SelectedItemChanged
    {
        public SelectedItemChanged(SelectedItem item)
        {
            CurrentView = item;
        }

        public SelectedItem CurrentView { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainView : TabbedPage
    {
        #region  Services
        private readonly ILoginService loginService;
        private readonly IDeviceService deviceService;
        private readonly ICouponsService couponsService;
        private readonly IUserNotificationsService userNotificationsService;
        private readonly INotificationsService notificationsService;
        private readonly IGiftCardService giftCardService;
        /// <summary>
        /// Guards OnAppearing so the initial login and the first loads run only once per page
        /// instance, though the page can appear many times.
        /// </summary>
        private bool firstLogin = true;
        #endregion

        public MainView()
        {
            InitializeComponent();
            loginService = DependencyService.Get<ILoginService>();
            // The handler is attached before InitialLogin runs in OnAppearing. InitialLogin always
            // raises OnLoginChanged, so the first appearance loads tab bar data through this
            // handler as well as directly.
            loginService.OnLoginChanged += LoginService_OnLoginChanged;
            deviceService = DependencyService.Get<IDeviceService>();
            couponsService = DependencyService.Get<ICouponsService>();
            giftCardService = DependencyService.Get<IGiftCardService>();
            notificationsService = DependencyService.Get<INotificationsService>();
            userNotificationsService = DependencyService.Get<IUserNotificationsService>();
            // Senders must use the "HomeItem" message name and the HomeItem type, or this
            // subscription never fires.
            MessagingCenter.Subscribe<Models.Home.HomeItem>(this, "HomeItem", (homeItem) => homeItemChanged(homeItem));
        }

        /// <summary>
        /// Flags promotions for reload, since the user type that selects them may have changed.
        /// Exceptions cannot escape this async void handler because LoadTabBarDataAsync catches its
        /// own.
        /// </summary>
        private async void LoginService_OnLoginChanged(object sender, Interfaces.LoginChangedEventArgs e)
        {
            Settings.IsNeedsReloadPromotions = true;
            await LoadTabBarDataAsync();
        }

        /// <summary>
        /// Método para saber el HomeItem que se paso a traves del MessagingCenter
        /// </summary>
        /// <param name="homeItem"></param>
        void homeItemChanged(Models.Home.HomeItem homeItem)
        {
            if (homeItem == null)
                return;

            if (homeItem.TypeOfHomeItem == HomeItemType.Products)
            {
                // Switches to the products tab. If no child is a ProductsPage, FirstOrDefault
                // yields null.
                this.SelectedItem = Children.Where(a => a.GetType() == typeof(ProductsPage)).FirstOrDefault();
                this.SelectedItem = null;
            }
        }

        /// <summary>
        /// Método para modificar el elemento de la barra de navegación para las vistas de contenido
        /// </summary>
        /// <returns>The navigation view.</returns>
        View GetNavigationView()
        {
            // Requires CurrentPage to have a title view set. The view gets the page's binding
            // context so its bindings resolve against the same view model.
            var view = NavigationPage.GetTitleView(CurrentPage);
            view.BindingContext = CurrentPage.BindingContext;
            return view;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (firstLogin)
            {
                // Runs before the loads so Settings.CurrentUser reflects the restored session when
                // coupons are queried.
                loginService.InitialLogin();
                firstLogin = false;
                await LoadTabBarDataAsync();
                await LoadZipCodesAsync();
            }
        }

        /// <summary>
        /// Método para suscribir el dispositivo a notificaciones push.
        /// El dispositivo solo se se sucribe a las notificaciones cuando no es usuario registrado.
        /// </summary>
        void SuscribeUnregisterNotifications()
        {
            try
            {
                // Only devices without a stored user are subscribed; registered users are skipped.
                if (Settings.CurrentUser == null)
                {
                    notificationsService.SuscribeNotifications();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so changing tabs never fails because of the
                // subscription.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Método para obtener los códigos postales disponibles para que el pedido a domicilio se puede realizar
        /// </summary>
        /// <returns>The delivery available.</returns>
        async Task LoadZipCodesAsync()
        {
            try
            {
                // Queries only when the cache is null or empty. A non-empty list, once stored, is
                // kept and never reloaded here.
                if (CatalogsHelper.ValidZipCodes == null || (CatalogsHelper.ValidZipCodes != null && !CatalogsHelper.ValidZipCodes.Any()))
                {
                    var zipCodes = await DependencyService.Get<IStoresService>().GetDeliveryAvailabilityZipCodesAsync();

                    // A null or empty response leaves the cache as it was, so the next call tries
                    // again.
                    if (zipCodes != null && zipCodes.Any())
                    {
                        CatalogsHelper.ValidZipCodes = new List<Models.Stores.CodigosPostales>(zipCodes);
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Método para obtener cupones y notificaciones para la tab bar
        /// </summary>
        async Task LoadTabBarDataAsync()
        {
            try
            {
                // Collects coupons from every source; the badge shows the total count. For
                // example, 3 client coupons, 2 employee coupons and 1 gift card give a badge of 6.
                // Items returned by more than one source are counted each time.
                List<Models.Coupons.CouponModel> coupons = new List<Models.Coupons.CouponModel>();

                #region Coupons
                //Id para extraer los cupones de un usuario registrado
                string idClient = CouponsHelper.GetUserIdOrSegmentForCoupons();
                // Runs for every user, with or without a session.
                var couponsClient = await couponsService.GetCouponsByIdClientAsync(idClient);

                if (couponsClient != null)
                {
                    coupons.AddRange(couponsClient);
                }
                // En el caso de que se el empleado haga el logIn por cartón y numero de empleado se utiliza el numero de empleado para guardarlo en la BD
                //ya que el empleado no tiene id
                if (Settings.CurrentUser != null)
                {
                    // Employee and EmployeeCard users also get employee coupons plus personal and
                    // general employee gift cards.
                    if (Settings.CurrentUser.UserType == Models.Enums.TypeOfUser.Employee || Settings.CurrentUser.UserType == Models.Enums.TypeOfUser.EmployeeCard)
                    {
                        string userNumber = CouponsHelper.FillUserIdWithThirteenDigits(Settings.CurrentUser.Number);

                        // An empty number skips all three employee queries.
                        if (!string.IsNullOrEmpty(userNumber))
                        {
                            var couponsEmployeeIdCode = await couponsService.GetEmployeeSpecificCouponsAsync(userNumber);

                            // A null result from one source is skipped so the others still count.
                            if (couponsEmployeeIdCode != null)
                            {
                                coupons.AddRange(couponsEmployeeIdCode);
                            }

                            //Cupones de tarjeta digital asociados a empleados
                            var employeeCards = await giftCardService.GetGiftCardsByEmployeeId(userNumber);

                            if (employeeCards != null)
                            {
                                coupons.AddRange(employeeCards);
                            }

                            //Cupones de tarjeta digital generales para empleados
                            var generalCardsforemploye = await giftCardService.GetGiftCardsForEmployes();

                            if (generalCardsforemploye != null)
                            {
                                coupons.AddRange(generalCardsforemploye);
                            }
                        }
                    }

                }

                #endregion
                
                if (Settings.CurrentUser != null)
                {
                    // Only Client and ClientCard users get client gift cards. Every other type
                    // receives only the first query above.
                    if (Settings.CurrentUser.UserType == TypeOfUser.Client || Settings.CurrentUser.UserType == TypeOfUser.ClientCard)
                    {

                        string userNumber = CouponsHelper.FillUserIdWithThirteenDigits(Settings.CurrentUser.Number);

                        if (!string.IsNullOrEmpty(userNumber))
                        {
                            var clientCards = await giftCardService.GetGiftCardsByClientId(userNumber);

                            if (clientCards != null)
                            {
                                coupons.AddRange(clientCards);
                            }
                        }

                    }
                }

                //Envío de petición para modificar el Badge del tab del cupon
                MessagingCenter.Send(new CouponsUpdatePayload(coupons.Count()), "CouponsUpdatePayload");

                #region Notificaciones disponibles para usuarios registrados
                // The payload carries no data; receivers load notifications themselves.
                MessagingCenter.Send(new NotificationsUpdatePayload(), "NotificationsUpdatePayload");
                #endregion
            }
            catch (Exception ex)
            {
                // Any failing query ends the method before the badge message is sent, so the badge
                // keeps its previous value.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Stores uses a light status bar; every other tab uses a dark one. Type checks are exact,
        /// so subclasses do not match.
        /// </summary>
        private void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // deviceService is only assigned after InitializeComponent, so this covers page
            // changes raised before the constructor finishes.
            if (CurrentPage != null && deviceService != null)
            {
                if (CurrentPage.GetType() == typeof(StoresView))
                {
                    deviceService.ChangeDeviceStatusBarColor(OSAppTheme.Light);
                }
                else
                {
                    deviceService.ChangeDeviceStatusBarColor(OSAppTheme.Dark);
                }

                if (CurrentPage.GetType() == typeof(HomeView))
                {
                    MessagingCenter.Send(new SelectedItemChanged(JaldeTix.SelectedItem.Home), "SelectedItemChanged");

                }
                else if (CurrentPage.GetType() == typeof(ProductsPage))
                {
                    // Opening the products tab is what subscribes users without a session to push
                    // notifications.
                    SuscribeUnregisterNotifications();
                }
                else if (CurrentPage.GetType() == typeof(StoresView))
                {
                    MessagingCenter.Send(new SelectedItemChanged(JaldeTix.SelectedItem.Stores), "SelectedItemChanged");
                }
            }

        }
    }
}
