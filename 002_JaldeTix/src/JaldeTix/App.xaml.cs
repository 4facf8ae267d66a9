/*
 * Sets up the Xamarin.Forms application: the constructor registers service implementations with
 * DependencyService, raises a card-reload setting, and then builds the root navigation page. The
 * registrations run before MainView is constructed, so anything that view resolves while being
 * built is already registered.
 */
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Interfaces;
using JaldeTix.Services;
using JaldeTix.Interfaces;
using Xamarin.Forms;

namespace JaldeTix
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            DependencyService.Register<IJaldetixService, JaldetixService>();
            DependencyService.Register<IDeviceService>();
            // Resolve creates the shared instance now, and the returned object is not kept.
            DependencyService.Resolve<INotificationsService>();
            // This one LoginService object, created at startup, is handed out on every resolve.
            DependencyService.RegisterSingleton(new LoginService() as ILoginService);
            DependencyService.Register<ICatalogsService, CatalogsService>();
            DependencyService.Register<ICouponsService, CouponsService>();
            DependencyService.Register<IUserNotificationsService, UserNotificationsService>();
            DependencyService.Register<IRecipesService, RecipesService>();
            DependencyService.Register<IMaxiTipsService, MaxiTipsService>();
            DependencyService.Register<IHomeItemsImageService, HomeItemsImageService>();
            DependencyService.Register<IStoresService, StoresService>();
            DependencyService.Register<IOrdersService, OrdersService>();
            DependencyService.Register<IGiftCardService, GiftCardService>();

            // This runs on each construction of App, so every launch starts with the flag raised.
            Settings.IsNeedReloadCards = true;

            // BarBackgroundColor is assigned again just below through
            // Application.Current.MainPage, so the later value is the one shown.
            MainPage = new NavigationPage(new MainView())
            {
                BarTextColor = Color.FromHex("#be1246"),
                BarBackgroundColor = Color.White
            };

            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("414042");
        }

        /// <summary>
        /// These hooks add nothing to the base behaviour.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
