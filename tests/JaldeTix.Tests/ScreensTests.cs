/*
 * Builds every page, popup and control inside the test process and checks that each one is created
 * and, for ContentPage and ContentView, that its Content is set. The app's classes read
 * process-wide state, so Prepare sets the phone folder and the API URL as environment variables
 * once, before any App exists. Each theory case then installs an App as Application.Current if
 * none is there and calls its screen's factory. The collection definition stops these cases from
 * running in parallel, because they share that state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaldeTix.Components;
using JaldeTix.Controls;
using JaldeTix.Controls.CardBotomContentView;
using JaldeTix.Controls.Stepper;
using JaldeTix.Controls.Toolbar;
using JaldeTix.Helpers;
using JaldeTix.Models;
using JaldeTix.Models.Coupons;
using JaldeTix.Models.Enums;
using JaldeTix.Models.MaxiTips;
using JaldeTix.Models.Recipes;
using JaldeTix.Popups;
using JaldeTix.Views;
using Xamarin.Forms;
using Xunit;

namespace JaldeTix.Tests
{
    /// <summary>Tests that run the app's own classes in this process: they share Application.Current, the DependencyService and Settings, so they run one at a time.</summary>
    [CollectionDefinition("App in process", DisableParallelization = true)]
    public class AppInProcess
    {
        /// <summary>
        /// Serializes Prepare across threads. The api field doubles as the flag that setup has
        /// already been done.
        /// </summary>
        static readonly object gate = new object();
        static StandIn.Api.ApiServer api;

        /// <summary>The phone's files in a temp folder (Settings reads preferences from there) and an API stand-in for the services.</summary>
        public static void Prepare()
        {
            lock (gate)
            {
                // Environment variables are process-wide, so the folder and server are created
                // once for the whole run; later calls return here.
                if (api != null) return;
                // Both variables are set before the test builds an App, so the app's first read of
                // them already sees the temp folder and the server URL.
                Environment.SetEnvironmentVariable("JALDETIX_PHONE_DIR", Directory.CreateTempSubdirectory("jaldetix-inproc").FullName);
                api = StandIn.Api.ApiServer.Start();
                Environment.SetEnvironmentVariable("JALDETIX_API_URL", api.Url);
            }
        }
    }

    /// <summary>
    /// Joins the collection defined above, so these cases run serially with any other class in the
    /// same collection.
    /// </summary>
    [Collection("App in process")]
    public class ScreensTests
    {
        // Every page, popup and control the app opens, made as the app makes them.
        static readonly Dictionary<string, Func<object>> screens = new Dictionary<string, Func<object>>
        {
            ["MainView"] = () => new MainView(),
            ["HomeView"] = () => new HomeView(),
            ["CardView"] = () => new CardView(),
            ["ProductsPage"] = () => new ProductsPage(),
            ["PromotionsView"] = () => new PromotionsView(),
            ["StoresView"] = () => new StoresView(),
            ["LoginView"] = () => new LoginView(),
            ["SettingsView"] = () => new SettingsView(),
            ["NotificationsView"] = () => new NotificationsView(),
            ["CouponsView"] = () => new CouponsView(),
            ["CouponDetailsPage"] = () => new CouponDetailsPage(new CouponModel { Consecutivo = "750199990002", Descripcion = "15%" }, ImageSource.FromFile("barcode")),
            ["ProductsListPage"] = () => new ProductsListPage(ProductType.Pork),
            ["ProductDetailsPage"] = () => new ProductDetailsPage(new Infrastructure.Models.MaxiProducto()),
            ["ProductsShoppingCarPage"] = () => new ProductsShoppingCarPage(null, null),
            ["CompleteOrderPage"] = () => { Settings.CurrentShoppingCar = new List<Infrastructure.Models.MaxiProducto> { new Infrastructure.Models.MaxiProducto() }; return new CompleteOrderPage(); }, // opened with a cart
            ["OrdersHistoryPage"] = () => new OrdersHistoryPage(),
            ["ProductDetailsView"] = () => new ProductDetailsView(new ProductItem { Url = "http://127.0.0.1/images/promo.png" }),
            ["RecipesPage"] = () => new RecipesPage(),
            ["RecipeDetailsPage"] = () => new RecipeDetailsPage(new RecetaItem()),
            ["MaxiTipsPage"] = () => new MaxiTipsPage(),
            ["MaxiTipsDetailsPage"] = () => new MaxiTipsDetailsPage(new MaxiTip()),
            ["AddAdditionalView"] = () => new AddAdditionalView(),
            ["AddClientFormView"] = () => new AddClientFormView(),
            ["AddClienteDetalleFormView"] = () => new AddClienteDetalleFormView(),
            ["FAQsView"] = () => new FAQsView(),
            ["PrivacyPolicyView"] = () => new PrivacyPolicyView(),
            ["TermsConditionsView"] = () => new TermsConditionsView(),
            ["MessageDialogPopup"] = () => new MessageDialogPopup("Advertencia", "Mensaje", Statics.warningIcon, "Aceptar"),
            ["ConfirmMessageDialogPopup"] = () => new ConfirmMessageDialogPopup("Título", "Mensaje", Statics.warningIcon),
            ["ConfirmMessageDialogPopup (CardView)"] = () => new ConfirmMessageDialogPopup(message: "Pedido", additionalInformation: "WhatsApp", imageSource: new FontImageSource(), positiveAnswer: "Sí", negativeAnwser: "No"),
            ["PurchaseSuccessPopup"] = () => new PurchaseSuccessPopup("4500001234"),
            ["ZoneSelectorPopup"] = () => new ZoneSelectorPopup { BindingContext = new ViewModels.ProductsViewModel() },
            ["SpecialImagesPopup"] = () => new SpecialImagesPopup("http://127.0.0.1/images/especial.png"),
            ["CardComponent"] = () => new CardComponent(),
            ["EmptyCardComponent"] = () => new EmptyCardComponent(),
            ["GuestCardComponent"] = () => new GuestCardComponent(),
            ["CardBottomContentLoggedUserView"] = () => new CardBottomContentLoggedUserView(),
            ["CardBotomContentWithoutUserView"] = () => new CardBotomContentWithoutUserView(),
            ["ToolbarControl"] = () => new ToolbarControl(),
            ["ToolbarExpandCardControl"] = () => new ToolbarExpandCardControl(),
            ["StepperControl"] = () => new StepperControl(),
            ["CustomSegmentedControl"] = () => new CustomSegmentedControl(),
            ["CustomEntry"] = () => new CustomEntry(),
            ["CustomPicker"] = () => new CustomPicker(),
            ["JaldeTixAutoSuggestBox"] = () => new JaldeTixAutoSuggestBox(),
            ["SettingItemControl"] = () => new SettingItemControl(),
        };

        /// <summary>
        /// Only the key is passed as theory data, so each case shows under the screen's name. The
        /// factory is looked up inside the test, so the object is built after Prepare and App setup
        /// rather than during discovery.
        /// </summary>
        public static IEnumerable<object[]> Screens => screens.Keys.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(Screens))]
        public void EveryScreenLoadsItsXamlAndResources(string screen)
        {
            // Must come first, because the App and the screens read the environment variables
            // Prepare sets.
            AppInProcess.Prepare();
            // The App is created once and then reused by later cases, so every screen is built
            // with the same Application.Current in place.
            if (!(Application.Current is App)) Application.Current = new App();
            // Some factories change shared state as they build: CompleteOrderPage's writes
            // Settings.CurrentShoppingCar, and that value stays in place for the cases that run
            // after it.
            var made = screens[screen]();
            Assert.NotNull(made);
            // Objects that are neither ContentPage nor ContentView, such as the popups if they
            // derive from neither, pass as long as they are not null.
            if (made is ContentPage page) Assert.NotNull(page.Content);
            if (made is ContentView view) Assert.NotNull(view.Content);
        }
    }
}
