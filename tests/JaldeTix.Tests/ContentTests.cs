/*
 * Tests here check the app's content screens by driving a Phone from the guest state or after
 * logging in as the seeded employee or client, and assert on screen text, preferences and error
 * output. Line compares where texts appear, to check list order. AddNotification reaches into the
 * running ApiServer's private fields by reflection to add a notification mid-test.
 * CouponRulesTests instead calls the app's classes in process. It sets the shared
 * Settings.CurrentUser and resets it afterwards, inside an xUnit collection whose tests do not run
 * in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using JaldeTix.Helpers;
using JaldeTix.Models.Coupons;
using JaldeTix.Models.Enums;
using JaldeTix.Models.User;
using StandIn.Api;
using Xunit;

namespace JaldeTix.Tests
{
    /// <summary>Issue 11: home, promotions, coupons, notifications, stores, recipes, tips, settings and push, from the device.</summary>
    public class ContentTests
    {
        /// <summary>
        /// Constants so they can be used as InlineData arguments, which attributes require.
        /// </summary>
        const string Employee = "employee", Client = "client";

        /// <summary>
        /// Unlike the card tests, the popup is closed without checking for it. The optional
        /// environment reaches the Phone, for example to set the device location.
        /// </summary>
        static Phone Start(string user = null, IDictionary<string, string> environment = null)
        {
            var phone = new Phone(environment: environment);
            phone.Do("tap Cerrar"); // the ESPECIAL popup the home shows at start
            if (user != null) LogIn(phone, user);
            return phone;
        }

        /// <summary>Logs in the seed employee or client from the Card tab and goes back Home; returns what the log-in showed.</summary>
        static string LogIn(Phone phone, string user)
        {
            // Employee and client log-ins differ only in their commands. Both start from the
            // Tarjeta tab.
            var commands = user == Employee
                ? new[] { "tap Tarjeta", "tap Iniciar sesión", "type Número de empleado 12345", "type RFC GOMJ800101AB1", "tap next" }
                : new[] { "tap Tarjeta", "tap Iniciar sesión", "tap Soy cliente", "type Número de cliente 4000100234", "type Teléfono 5512345678", "tap next" };
            // After the loop, shown holds the screen of the last log-in command. The final tap
            // Home is not returned, so callers can still check the push tags that the log-in
            // showed.
            var shown = phone.Do(commands[0]);
            foreach (var c in commands.Skip(1)) shown = phone.Do(c);
            phone.Do("tap Home");
            return shown;
        }

        /// <summary>
        /// Index of the first screen line containing the text, or -1 when none does. Checks that
        /// compare two indexes therefore also confirm the expected text is present where needed, as
        /// the refresh test does with &gt;= 0.
        /// </summary>
        static int Line(string screen, string text) => screen.Split('\n').ToList().FindIndex(l => l.Contains(text));

        [Fact]
        public void HomeShowsTheSpecialPopupAndTheProductsTileSwitchesToTheProductsTab()
        {
            using var phone = new Phone();
            Assert.Contains("== popup SpecialImagesPopup ==", phone.Screen);
            Assert.Contains("(image especial)", phone.Screen);
            // After closing, no popup of any kind may remain.
            Assert.DoesNotContain("popup", phone.Do("tap Cerrar"));
            Assert.Contains("tabs: Home | Tarjeta | [Productos] | Promociones | Tiendas", phone.Do("tap productos"));
            Assert.Contains("(image cerdo)", phone.Screen);
        }

        [Fact]
        public void RecipesTileOpensTheRecipesTheirDetailAndTheYouTubeChannel()
        {
            using var phone = Start();
            Assert.Contains("• (image receta-tacos) / Tacos de pierna adobada", phone.Do("tap recetas"));
            Assert.Contains("Caldo de pollo casero", phone.Screen);
            Assert.Contains("phone: link https://www.youtube.com/", phone.Do("tap ¿Más recetas?"));
            phone.Do("tap Tacos de pierna adobada");
            foreach (var text in new[] { "Ingredientes", "3 chiles guajillo", "Preparación", "Marina la pierna 2 horas en el adobo." })
                Assert.Contains(text, phone.Screen);
        }

        [Fact]
        public void TipsTileOpensTheMaxiTipsAndATipsDetail()
        {
            using var phone = Start();
            Assert.Contains("== Maxi Tips ==", phone.Do("tap tips"));
            // Counts the tip cards by their image prefix: exactly three.
            Assert.Equal(3, Regex.Matches(phone.Screen, "• \\(image tip-").Count);
            Assert.Contains("Dora la pieza a fuego alto por todos lados antes de meterla al horno.", phone.Do("tap Sella antes de hornear"));
        }

        [Fact]
        public void GuestPromotionsAreTheMostradorOnesAndOneIsSharedAsAFile()
        {
            using var phone = Start();
            var screen = phone.Do("tap Promociones");
            foreach (var promo in new[] { "promo-fin-de-semana", "promo-canal", "promo-cerdo" }) Assert.Contains("• (image " + promo + ")", screen);
            Assert.DoesNotContain("promo-empleado-res", screen);
            Assert.DoesNotContain("promo-cliente-pollo", screen);
            Assert.Contains("(image promo-cerdo)", phone.Do("tap promo-cerdo"));
            // The shared file path is taken from the phone's share line. It must exist and be
            // non-empty, and the screen is passed as the failure message.
            var shared = Regex.Match(phone.Do("tap Compartir"), "phone: share (.+)").Groups[1].Value.Trim();
            Assert.True(File.Exists(shared) && new FileInfo(shared).Length > 0, phone.Screen);
            phone.Do("back");
            // Logging in switches the promotions to the employee segment, and the log-out below
            // brings back the guest list.
            LogIn(phone, Employee); // the list follows the signed-in user's segment, and the guest's again after the log-out
            Assert.Contains("(image promo-empleado-res)", phone.Do("tap Promociones"));
            phone.Do("tap Home");
            phone.Do("tap gear");
            phone.Do("tap Cerrar sesión");
            Assert.DoesNotContain("promo-empleado-res", phone.Do("tap Promociones"));
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Fact]
        public void GuestCouponsAreTheGuestSegmentsAndADetailShowsItsEan13()
        {
            using var phone = Start();
            // The guest's coupon badge shows one coupon.
            Assert.Matches(@"\(ticket\)\s+1\s", phone.Screen); // the badge
            var screen = phone.Do("tap ticket");
            Assert.Contains("15% en tu primera compra", screen);
            Assert.DoesNotContain("Alitas", screen); // expired
            Assert.DoesNotContain("hamburguesas", screen); // employees' segment
            Assert.Contains("7501999900027", phone.Do("tap 15% en tu primera compra"));
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Fact]
        public void EmployeeCouponsAddTheirOwnAndTheGiftCardsWhoseDetailKeepsItsNumber()
        {
            using var phone = Start(Employee);
            // The employee sees four on the badge: their own coupons plus the gift cards.
            Assert.Matches(@"\(ticket\)\s+4\s", phone.Screen);
            var screen = phone.Do("tap ticket");
            foreach (var text in new[] { "2x1 en hamburguesas de res", "Cumpleaños: 1 kg de bistec gratis", "Tarjetas de regalo", "Tarjeta de regalo $300", "Tarjeta de regalo fin de año $500" })
                Assert.Contains(text, screen);
            Assert.DoesNotContain("15% en tu primera compra", screen);
            screen = phone.Do("tap Tarjeta de regalo $300");
            // A gift card's number is shown on its own line exactly as stored.
            Assert.Matches(@"\n\s*GC0000012345\s*\n", screen); // no check digit on a gift card
            phone.Do("back");
            Assert.Contains("7501000123452", phone.Do("tap Cumpleaños")); // the employee's own coupon, EAN-13
        }

        [Theory]
        [InlineData(Employee, "Empleados: tus kilos", "Clientes:")]
        [InlineData(Client, "Tienes un cupón nuevo", "Empleados:")]
        public void NotificationsAreThoseOfTheUsersTypeAndTheGeneralOnesNewestFirst(string user, string own, string others)
        {
            using var phone = Start(user);
            var screen = phone.Do("tap bell");
            Assert.Contains(own, screen);
            Assert.DoesNotContain(others, screen);
            Assert.DoesNotContain("Regístrate", screen); // the unregistered users' one
            // The notification with consecutive 7 sits above the user's own one.
            Assert.True(Line(screen, "Nuevas sucursales") < Line(screen, own), screen); // consecutive 7 first
        }

        [Fact]
        public void GuestNotificationsReloadWhenPulledToRefresh()
        {
            using var phone = Start();
            var screen = phone.Do("tap bell");
            Assert.True(Line(screen, "Nuevas sucursales") < Line(screen, "Regístrate y recibe cupones"), screen);
            Assert.DoesNotContain("Empleados:", screen);
            // Consecutive "8" is higher than 7, so after the refresh the new message must come
            // first.
            AddNotification(phone.Api, "GENERAL", "8", "Hoy abrimos hasta las 22:00.");
            screen = phone.Do("refresh");
            Assert.True(Line(screen, "Hoy abrimos hasta las 22:00.") >= 0 && Line(screen, "Hoy abrimos") < Line(screen, "Nuevas sucursales"), screen);
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Fact]
        public void StoresShowPinsDetailsDirectionsCallAndAPlaceSearch()
        {
            // The device location comes from this environment variable, so the map centres there
            // and distances are measured from it.
            using var phone = Start(environment: new Dictionary<string, string> { ["JALDETIX_LOCATION"] = "19.42,-99.16" });
            var screen = phone.Do("tap Tiendas");
            Assert.Contains("map at 19.42,-99.16", screen);
            // Six store pins are drawn, but only one store counts as near this location.
            Assert.Equal(6, Regex.Matches(screen, "pin: Sucursal").Count);
            Assert.Contains("Se han encontrado 1 sucursales cerca de ti.", screen);
            screen = phone.Do("tap Sucursal Roma");
            foreach (var text in new[] { "Av. Álvaro Obregón 151, Roma Norte", "5552641010", "Lun-Vie", "8:00 a 20:00", "9:00 a 15:00", "0.31KM" })
                Assert.Contains(text, screen);
            Assert.Contains("phone: map 19.418,-99.162", phone.Do("tap ¿Cómo llegar?"));
            Assert.Contains("phone: call 5552641010", phone.Do("tap 5552641010"));
            phone.Do("tap Regresar");
            Assert.Contains("5555343030", phone.Do("tap Sucursal Del Valle")); // stored as 19.3740,-99.1700: the pin still finds its store
            phone.Do("tap Regresar");
            phone.Do("tap ¿Buscar en otra ubicación?");
            // The place search lists matching places with their area. Choosing one recentres the
            // map and recounts the nearby stores.
            screen = phone.Do("type Buscar parque");
            Assert.Contains("Hipódromo Condesa, Ciudad de México", screen);
            Assert.Contains("Parque Juárez", screen);
            screen = phone.Do("tap Parque México");
            Assert.Contains("map at 19.4118,-99.1697", screen);
            Assert.Contains("Se han encontrado 1 sucursales cerca de Parque México.", screen);
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Fact]
        public void SettingsOpenTheTextsSendACommentAndLogOutToTheGuestCard()
        {
            using var phone = Start();
            Assert.Contains("push tags: ClienteEMPLEADOS, ClienteTODOS", LogIn(phone, Employee));
            // The settings screen shows the version and build.
            Assert.Contains("Versión 1.0 (1)", phone.Do("tap gear"));
            foreach (var (item, title) in new[] { ("Términos y condiciones", "TÉRMINOS Y CONDICIONES"), ("Aviso de privacidad", "AVISO DE PRIVACIDAD"), ("Preguntas frecuentes", "PREGUNTAS FRECUENTES") })
            {
                Assert.Contains(title, phone.Do("tap " + item));
                // No HTML character reference such as &amp; or &#233; may remain in the rendered
                // text.
                Assert.DoesNotMatch("&#?\\w+;", phone.Screen); // the HTML texts' character references are decoded
                phone.Do("back");
            }
            var email = phone.Do("tap Enviar un comentario");
            Assert.Contains("phone: email atencion.clientes@tienda.example: Comentarios App Demo", email);
            Assert.Contains("JaldeTix - Version 1.0 - Build 1", email); // the manifest's label, versionName and versionCode
            // A logged-in user has additionals stored. The log-out must clear them, as asserted at
            // the end.
            Assert.NotNull(phone.Preferences["GuestsAdditionals"]);
            // Logging out switches the push tags back to the guest ones.
            Assert.Contains("push tags: ClienteINVITADOS, Android", phone.Do("tap Cerrar sesión"));
            var screen = phone.Do("tap Tarjeta");
            Assert.Contains("• (image maLogoBig) / Invitado", screen);
            Assert.Contains("[Iniciar sesión]", screen);
            var settings = phone.Preferences;
            // After the log-out the preferences hold the text "False" and "null", not empty
            // values.
            Assert.Equal("False", (string)settings["IsLogginIn"]);
            Assert.Equal("null", (string)settings["CurrentUser"]);
            Assert.Equal("null", (string)settings["CurrentShoppingCar"]);
            Assert.Null(settings["GuestsAdditionals"]);
        }

        [Fact]
        public void AtStartTheAppSubscribesTheGuestTagsAndAPushShowsAnAlertAndANotification()
        {
            using var phone = new Phone();
            // The guest tags are subscribed at start, before any log-in, and the last tag has a
            // device suffix.
            Assert.Contains("push tags: ClienteINVITADOS, ClienteTODOS, Android-", phone.Screen);
            phone.Do("tap Cerrar");
            // The push command's text is split at the bar into title and body for the alert and
            // the notification.
            var screen = phone.Do("push Oferta | Pierna al 20%");
            Assert.Contains("dialog: Oferta: Pierna al 20% [Ok]", screen);
            Assert.Contains("phone: notification Oferta | Pierna al 20%", screen);
            // Answering Ok closes the alert and leaves no dialog.
            Assert.DoesNotContain("dialog:", phone.Do("answer Ok"));
        }

        static void AddNotification(ApiServer api, string type, string consecutive, string message)
        {
            // Reads the private "store" field and its "seed" JSON by reflection. If either field
            // is renamed, GetField returns null and the following GetValue throws.
            var store = typeof(ApiServer).GetField("store", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(api);
            var seed = (JsonObject)store.GetType().GetField("seed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store);
            // The test relies on the server reading this seed on later requests, so the added
            // notification shows up on the next refresh.
            seed["notifications"].AsArray().Add(new JsonObject { ["TIPO"] = type, ["ID_CLIENTE"] = "", ["CONSECUTIVO"] = consecutive, ["MENSAJE"] = message });
        }
    }

    /// <summary>The rules the coupons rest on, on the app's own classes.</summary>
    [Collection("App in process")]
    public class CouponRulesTests
    {
        [Theory]
        [InlineData(null, null, "INVITADOS0000")]
        [InlineData(TypeOfUser.Client, "4000100234", "0004000100234")]
        [InlineData(TypeOfUser.ClientAdditional, "4000100234", "0004000100234")]
        [InlineData(TypeOfUser.Employee, "12345", "EMPLEADOS0000")]
        [InlineData(TypeOfUser.EmployeeAdditional, "12345", "EMPLEADOS0000")]
        public void CouponsAreAskedForThePaddedClientIdOrTheSegment(TypeOfUser? type, string number, string expected)
        {
            // Prepare runs before Settings is touched. The finally clears the user so no other
            // test in the collection inherits it.
            AppInProcess.Prepare();
            Settings.CurrentUser = type == null ? null : new User { UserType = type.Value, Number = number };
            // Clients are padded with zeros to 13 characters, so 4000100234 becomes 0004000100234.
            // Additionals use the principal's number or segment. Guests and employees get
            // 13-character segment codes.
            try { Assert.Equal(expected, CouponsHelper.GetUserIdOrSegmentForCoupons()); }
            finally { Settings.CurrentUser = null; }
        }

        [Theory]
        [InlineData("750199990002", false, "7501999900027")]
        [InlineData("400638133393", false, "4006381333931")]
        [InlineData("750100012345", false, "7501000123452")]
        [InlineData("GC0000012345", true, "GC0000012345")]
        public void ACouponsBarcodeIsItsEan13WithTheCheckDigitAndAGiftCardsItsNumber(string consecutive, bool giftCard, string expected)
        {
            var detail = new ViewModels.CouponDetailsViewModel { CurrentCoupon = new CouponModel { Consecutivo = consecutive, IsGiftCard = giftCard } };
            // Blocks on the load so the barcode property is set before it is read.
            detail.LoadDataAsync().Wait();
            Assert.Equal(expected, detail.BarcodeWithCheckDigit);
        }
    }
}
