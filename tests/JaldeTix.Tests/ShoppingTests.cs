/*
 * Drives the device through text commands (tap, type, pick, back) and asserts on the screen text,
 * on preferences.json and on the orders the ApiServer holds. The command arrays and helpers are
 * internal so other test classes can replay the same scripts. Start opens a Phone and dismisses
 * the popup shown at launch. Do fails on the first reply containing a line that begins with "! ".
 * The delivery-hour test picks a TZ through TimeZoneWhere, so its result does not depend on the
 * time the suite runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using StandIn.Api;
using Xunit;

namespace JaldeTix.Tests
{
    /// <summary>Delivery zone, products and cart (issue 10), driven on the device; the helpers serve OrderTests too.</summary>
    public class ShoppingTests
    {
        /// <summary>
        /// Each script assumes the screen the previous command left. For example, TwoKilosOfLeg
        /// taps plus twice on the product detail, which raises the quantity to 2.000, the value
        /// checked in the cart test.
        /// </summary>
        internal static readonly string[] LogIn = { "tap Tarjeta", "tap Iniciar sesión", "tap Soy cliente", "type Número de cliente 4000100234", "type Teléfono 5512345678", "tap next" };
        internal static readonly string[] TwoKilosOfLeg = { "tap (image cerdo)", "tap Pierna De Cerdo", "tap plus", "tap plus", "tap Agregar al carrito" };
        internal static readonly string[] Delivery =
        {
            "pick Seleccione una opción Domicilio", "type Nombre de quien recibe Ana López", "type Teléfono 5512345678", "type Correo electrónico ana@example.com",
            "type Calle Durango", "type Número 120", "type Colonia Roma Norte", "type Referencias del domicilio Portón negro",
        };
        internal const string Required = "Se debe de capturar todos los campos requeridos.";

        /// <summary>
        /// Ends on Guardar, which leaves the app's coverage message open, so callers follow it with
        /// "tap Aceptar".
        /// </summary>
        internal static string[] Zone(string zip) => new[] { "tap Productos", "tap tu estado", "pick Selecciona tu zona CDMX", "type Código postal " + zip, "tap Guardar" };

        internal static Phone Start(string timeZone = null, ApiServer api = null, string folder = null)
        {
            // TZ is set only when a zone is given; otherwise the device inherits the test
            // process's time zone.
            var phone = new Phone(api, folder, timeZone == null ? null : new Dictionary<string, string> { ["TZ"] = timeZone });
            // Sent through Do, so a launch that shows no Cerrar fails the test here.
            Do(phone, "tap Cerrar"); // the special offer the Home tab opens
            return phone;
        }

        /// <summary>Runs the commands, failing on the first the device cannot do.</summary>
        internal static string Do(Phone phone, params string[] commands)
        {
            foreach (var command in commands)
                Assert.False(Regex.IsMatch(phone.Do(command), "(?m)^! "), phone.Screen);
            return phone.Screen;
        }

        /// <summary>
        /// Lets a script be extended in place, for example Zone("06700") followed by "tap Aceptar".
        /// </summary>
        internal static string Do(Phone phone, IEnumerable<string> first, params string[] then) => Do(phone, first.Concat(then).ToArray());

        /// <summary>
        /// The explicit string cast turns a JSON boolean into "True" or "False", which the tests
        /// compare as text. A missing key gives null.
        /// </summary>
        internal static string Pref(Phone phone, string key) => (string)phone.Preferences[key];

        internal static JArray OrdersOf(Phone phone, string client)
        {
            using var http = new HttpClient();
            // Reads the list under d.results of the server's order query for one client number.
            // The call blocks on .Result.
            return (JArray)JObject.Parse(http.GetStringAsync(phone.Api.Url + "sap/orders?number=" + client).Result)["d"]["results"];
        }

        /// <summary>An "Etc/GMT±N" zone (the sign is inverted: Etc/GMT+1 is UTC-1) whose local time now fits, or null.</summary>
        static string TimeZoneWhere(Func<DateTime, bool> fits)
        {
            // UtcNow is read once, so every candidate offset is tested against the same instant.
            var utc = DateTime.UtcNow;
            // Tries offsets from UTC-12 to UTC+14 in order and returns the first local time that
            // fits. For example, offset +5 is named Etc/GMT-5 and offset -6 is named Etc/GMT+6.
            for (var hours = -12; hours <= 14; hours++)
                if (fits(utc.AddHours(hours)))
                    return hours == 0 ? "Etc/GMT" : "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours);
            return null;
        }

        // Monday–Saturday 07:00–13:30 with a margin for the test to run; outside: well away from the hours and from midnight.
        internal static string InsideOrderHours() => TimeZoneWhere(t => t.DayOfWeek != DayOfWeek.Sunday && t.TimeOfDay >= TimeSpan.FromHours(7) && t.TimeOfDay <= new TimeSpan(13, 15, 0));
        /// <summary>
        /// 15:00–23:00 lies outside the hours on every day, so the day is not checked. The 27
        /// offsets cover more than a full day, so some offset always lands in this window.
        /// </summary>
        internal static string OutsideOrderHours() => TimeZoneWhere(t => t.TimeOfDay >= TimeSpan.FromHours(15) && t.TimeOfDay <= TimeSpan.FromHours(23));

        [Fact]
        public void ChoosingTheZoneChecksTheZipCodeCoverageAndKeepsItInSettings()
        {
            using var phone = Start();
            // Opening a category before any zone is saved shows this message instead of the list.
            Assert.Contains("Se necesita establecer un estado antes de ver los productos.", Do(phone, "tap Productos", "tap (image cerdo)"));

            // After saving, the zone selector is opened again to check that the form still shows
            // the values just entered.
            var screen = Do(phone, new[] { "tap Aceptar" }.Concat(Zone("01000")), "tap Aceptar", "tap tu estado");
            Assert.Contains("<Selecciona tu zona: CDMX>", screen);
            Assert.Contains("<Código postal: 01000>", screen);
            screen = Do(phone, "tap Guardar");
            Assert.Contains("aún no tiene cobertura para el servicio a domicilio", screen);
            // The uncovered zip code is still saved, and both shopping flags are stored as False.
            Assert.Equal(new[] { "CDMX", "01000", "False", "False" },
                new[] { "CurrentZone", "CurrentZipCode", "IsEnabledShopping", "IsAvailableShoppingCart" }.Select(k => Pref(phone, k)));

            // not covered: the products show, with the warning, and cannot be bought
            screen = Do(phone, "tap Aceptar", "tap (image cerdo)");
            Assert.Contains("Pierna De Cerdo", screen);
            Assert.Contains("solo podrás ver los productos pero no podrás comprarlos", screen);
            Do(phone, "tap Aceptar");
            // Calls phone.Do directly because a refusal is expected here; the wrapper Do would
            // fail on it.
            Assert.Contains("nothing on the screen is called Pierna De Cerdo", phone.Do("tap Pierna De Cerdo")); // the tiles are disabled

            screen = Do(phone, new[] { "back" }, Zone("06700"));
            Assert.Contains("Código postal valido", screen);
            Assert.Contains("Tu código postal tiene cobertura", screen);
            // Saving a covered zip code over the old one turns both flags to True.
            Assert.Equal(new[] { "CDMX", "06700", "True", "True" },
                new[] { "CurrentZone", "CurrentZipCode", "IsEnabledShopping", "IsAvailableShoppingCart" }.Select(k => Pref(phone, k)));
        }

        [Fact]
        public void EachCategoryTileListsItsProductsWithTheZonePricesAndTheImpulseProducts()
        {
            using var phone = Start();
            Do(phone, Zone("06700"), "tap Aceptar");
            var expected = new Dictionary<string, string[]>
            {
                ["selectos"] = new[] { "== Cortes Selectos ==", "Rib Eye Selecto", "$489.00 kg", "New York Selecto", "$459.00 kg" },
                ["cerdo"] = new[] { "== Cerdo ==", "Pierna De Cerdo", "$94.50 kg", "Costilla De Cerdo", "$109.00 kg" },
                ["pollo"] = new[] { "== Pollo ==", "Pechuga De Pollo Sin Hueso", "$112.00 kg", "Pierna Y Muslo De Pollo", "$64.90 kg" },
                ["res"] = new[] { "== Res ==", "Bistec De Res", "$179.00 kg", "Molida De Res", "$139.90 kg" },
                ["listos"] = new[] { "== Listos para cocinar ==", "Hamburguesa De Res (4 Pzas)", "$79.00 pza", "Alitas Adobadas", "$125.00 kg" },
            };
            // Each tile opens its list, and back returns to the tile grid before the next tile is
            // tapped.
            foreach (var tile in expected)
            {
                var screen = Do(phone, "tap (image " + tile.Key + ")");
                foreach (var text in tile.Value) Assert.Contains(text, screen);
                Assert.Contains("También te podría interesar", screen);
                Assert.Contains("• (image imp-tortillas) / Tortillas De Maíz 1 Kg / $24.00 pza", screen);
                Assert.Contains("Carbón 3 Kg / $89.00 pza", screen);
                Do(phone, "back");
            }
            Assert.DoesNotContain("Chuleta", Do(phone, "tap (image cerdo)")); // not sold in CDMX
            // Standard error holds the whole session, so this checks that no exception text was
            // logged by any tile.
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Fact]
        public void ProductDetailAddsToTheCartWhereLinesMergeChangeAndGoAndTheBadgeCounts()
        {
            using var phone = Start();
            Do(phone, Zone("06700"), "tap Aceptar");
            var screen = Do(phone, "tap (image cerdo)", "tap Pierna De Cerdo", "tap plus", "tap plus");
            Assert.Contains("== Pierna de cerdo ==", screen);
            Assert.Contains("$94.50 kg", screen);
            // Removes carriage returns so the "\n" in the expected text also matches where
            // AppendLine writes "\r\n".
            Assert.Contains("[minus]\n  2.000\n  [plus]", screen.Replace("\r", ""));

            screen = Do(phone, "tap Agregar al carrito");
            Assert.Contains("== Carrito ==", screen);
            Assert.Contains("• Pierna De Cerdo / $94.50 kg / [minus] / 2.000 / [plus] / Remover", screen);
            // 2 kg × $94.50 = $189.00.
            Assert.Contains("$189.00", screen);

            // the tile's cart icon adds one more step of the same product: one line
            screen = Do(phone, "back", "back", "tap Agregar");
            Assert.Single(Regex.Matches(screen, "Pierna De Cerdo"));
            Assert.Contains("2.500", screen);
            Assert.Contains("$236.25", screen);

            // an impulse product, through its detail
            screen = Do(phone, "back", "tap Tortillas De Maíz 1 Kg", "tap plus", "tap Agregar al carrito");
            Assert.Contains("• Tortillas De Maíz 1 Kg / $24.00 pza / [minus] / 2 / [plus] / Remover", screen);
            // $236.25 + 2 × $24.00 = $284.25.
            Assert.Contains("$284.25", screen);

            // 3 × $94.50 = $283.50, plus $48.00 for the tortillas, gives $331.50.
            Assert.Contains("$331.50", Do(phone, "tap plus")); // the first line to 3 kg
            screen = Do(phone, "tap Remover");
            Assert.DoesNotContain("Pierna De Cerdo", screen);
            Assert.Contains("$48.00", screen);
            // The cart is stored as a JSON string inside the preferences, so it is parsed again;
            // one line is left.
            Assert.Single(JArray.Parse(Pref(phone, "CurrentShoppingCar")));

            // the toolbar shows the count and opens the same cart
            screen = Do(phone, "back", "back", "back");
            // The toolbar shows "(cart)" followed by the number of lines in the cart.
            Assert.Matches(@"\(cart\)\s+1\s", screen);
            screen = Do(phone, "tap (cart)");
            Assert.Contains("• Tortillas De Maíz 1 Kg / $24.00 pza / [minus] / 2 / [plus] / Remover", screen);
            Assert.DoesNotContain("toolbar: [Pedidos]", screen); // only with a session
        }

        [Fact]
        public void ContinueRefusesUnderTwoKilosThirtyKilosOrMoreAndOutsideTheDeliveryHours()
        {
            // A zone outside the delivery hours. The server is created here so both Phone runs
            // below share it, and the folder is kept so the second run loads the first run's
            // preferences.
            var outside = OutsideOrderHours();
            using var api = ApiServer.Start();
            string folder;
            using (var phone = Start(outside, api))
            {
                folder = phone.Folder;
                var screen = Do(phone, Zone("06700"), "tap Aceptar", "tap (image cerdo)", "tap Agregar", "tap Continuar");
                Assert.Contains("La compra mínima es a partir de 2 kg.", screen);
                // One Agregar gives 0.5 kg; three plus taps add 1.5 kg, reaching the 2.000
                // minimum. The next refusal therefore comes from the hours check.
                screen = Do(phone, "tap Aceptar", "tap plus", "tap plus", "tap plus", "tap Continuar");
                Assert.Contains("2.000", screen);
                Assert.Contains("nuestros horarios de Servicio a Domicilio son de lunes a sabado de 7:00am a 1:30pm", screen);
                Assert.Contains("== Carrito ==", Do(phone, "tap Aceptar"));
            }

            // the same phone later, its cart grown to 30 kg
            var file = Path.Combine(folder, "preferences.json");
            var preferences = JObject.Parse(File.ReadAllText(file));
            // The cart is a JSON string nested in the preferences file, so it is parsed, edited
            // and written back as a string while no device process is running.
            var cart = JArray.Parse((string)preferences["CurrentShoppingCar"]);
            cart[0]["NumberOfUnities"] = 30.0;
            preferences["CurrentShoppingCar"] = cart.ToString();
            File.WriteAllText(file, preferences.ToString());
            // A new process on the same folder and server loads the edited 30 kg cart.
            using (var phone = Start(outside, api, folder))
            {
                var screen = Do(phone, "tap Productos", "tap (cart)", "tap Continuar");
                Assert.Contains("30.000", screen);
                // Exactly 30.000 is refused, so the limit excludes 30 kg itself.
                Assert.Contains("Pedidos mayores a 30 kg se realizan directamente en tienda.", screen);
            }
        }
    }
}
