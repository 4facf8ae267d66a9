/*
 * These tests drive the app through a Phone with text commands such as "tap", "type", "pick",
 * "answer" and "swipe", then assert on the rendered screen text, the stored Preferences and the
 * Errors log. Each test builds its own Phone in a using block, so no state carries over between
 * tests. Open and the log-in helpers bring the app to a known starting point. Run replays a
 * command list in order. One test also posts straight to the API behind the phone to change its
 * data before driving the screens again.
 */
using System.Net.Http;
using System.Text;
using Xunit;

namespace JaldeTix.Tests
{
    /// <summary>Issue 9: log-in, my card, additionals, client registration and ordering by WhatsApp, through the device.</summary>
    public class CardAndLoginTests
    {
        /// <summary>
        /// Checks the screen before tapping, so the close command is sent only while the
        /// special-images popup is up. Then it switches to the Tarjeta tab, where every test here
        /// starts.
        /// </summary>
        static Phone Open()
        {
            var phone = new Phone();
            if (phone.Screen.Contains("popup SpecialImagesPopup")) phone.Do("tap Cerrar");
            phone.Do("tap Tarjeta");
            return phone;
        }

        /// <summary>
        /// Only the screen after the last command is returned and earlier screens are discarded, so
        /// callers assert on the final state. With no commands it returns the current screen
        /// unchanged.
        /// </summary>
        static string Run(Phone phone, params string[] commands)
        {
            foreach (var c in commands) phone.Do(c);
            return phone.Screen;
        }

        /// <summary>
        /// Employee path: the employee number and RFC are typed before choosing "Soy empleado". The
        /// result is the screen shown after "next", which is the card on success.
        /// </summary>
        static string LogInEmployee(Phone phone) =>
            Run(phone, "tap Iniciar sesión", "type Número de empleado 12345", "type RFC GOMJ800101AB1", "tap Soy empleado", "tap next");

        /// <summary>
        /// The defaults are the client that most tests log in as. The Theory below overrides them
        /// with an unknown number or an unregistered phone.
        /// </summary>
        static string LogInClient(Phone phone, string number = "4000100234", string tel = "5512345678") =>
            Run(phone, "tap Iniciar sesión", "tap Soy cliente", "type Número de cliente " + number, "type Teléfono " + tel, "tap next");

        /// <summary>
        /// Normalises the stored user to "" when there is none. A missing value fails the "is
        /// string" test, and after a log-out the preference holds the literal text "null", as a
        /// later settings test asserts. Refusal checks can therefore compare against "".
        /// </summary>
        static string User(Phone phone) => (string)phone.Preferences["CurrentUser"] is string u && u != "null" ? u : "";

        [Fact]
        public void AnEmployeeLogsInAndTheCardTabShowsTheCardTheAdditionalsAndTheKilos()
        {
            using var phone = Open();
            var screen = LogInEmployee(phone);
            Assert.Contains("== Tarjeta ==", screen);
            Assert.Contains("JUAN GÓMEZ MARTÍNEZ / Titular", screen);
            Assert.Contains("Pedro Gómez / Adicional", screen);
            Assert.Contains("12.5 KG", screen);
            Assert.Contains("[Agregar a un adicional]", screen);
            Assert.DoesNotContain("[Iniciar sesión]", screen);
            Assert.Contains("push tags: ClienteEMPLEADOS, ClienteTODOS", screen);
            Assert.Contains("\"UserType\":2", User(phone));
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Theory]
        [InlineData("4000100234", "5512345678", null)]
        [InlineData("999999", "5512345678", "dialog: Número de cliente no encontrado.")]
        [InlineData("4000100234", "5500000000", "dialog: Número telefónico no registrado.")]
        public void AClientLogsInWithNumberAndPhoneAndEachCodeEndsAsTheViewModelSays(string number, string tel, string refusal)
        {
            using var phone = Open();
            var screen = LogInClient(phone, number, tel);
            // A null refusal marks the row that succeeds. Refused rows must show the dialog, stay
            // on LoginView and store no user, then return before the card assertions.
            if (refusal != null)
            {
                Assert.Contains(refusal, screen);
                Assert.Contains("== LoginView ==", screen);
                Assert.Equal("", User(phone));
                return;
            }
            Assert.Contains("Cliente 4000100234 / Titular", screen);
            Assert.Contains("Lucía Ramírez / Adicional", screen);   // the client's additionals, reloaded by the card
            Assert.Contains("65 KG", screen);                        // remaining kilos from the API
            Assert.Contains("push tags: Cliente4000100234, ClienteTODOS", screen);
            Assert.Contains("\"UserType\":1", User(phone));
            Assert.DoesNotContain("Exception", phone.Errors);
        }

        [Theory]
        [InlineData("Soy cliente", "Número de cliente titular 4000100234", null)]
        [InlineData("Soy cliente", "Número de cliente titular 4000100567", "dialog: El número de cliente no corresponde al invitado.")]
        [InlineData("Soy empleado", "RFC titular LOPM851215QW3", "dialog: El RFC no corresponde al invitado.")]
        public void AnAdditionalLogsInWithThePrincipalOrSeesTheRefusal(string kind, string principal, string refusal)
        {
            using var phone = Open();
            // The additional's phone depends on the principal's kind. The client-side rows and the
            // employee-side row each use the phone of an additional registered under that kind of
            // principal.
            var tel = kind == "Soy cliente" ? "5511112222" : "5587654321";
            var screen = Run(phone, "tap Iniciar sesión", "tap Adicional", "tap " + kind, "type Teléfono " + tel, "type " + principal, "tap next");
            if (refusal != null)
            {
                Assert.Contains(refusal, screen);
                Assert.Equal("", User(phone));
                return;
            }
            Assert.Contains("4000100234 / Titular", screen);
            Assert.Contains("Kilogramos consumidos", screen);
            Assert.Contains("35/100 KG", screen);
            Assert.Contains("\"UserType\":3", User(phone));
        }

        [Fact]
        public void AnEmptyFieldStopsTheLogInWithItsMessage()
        {
            using var phone = Open();
            // Only the employee number is filled, so the RFC field gets the warning. The pattern
            // allows any whitespace between the field, the warning icon and the text.
            var screen = Run(phone, "tap Iniciar sesión", "type Número de empleado 12345", "tap next");
            Assert.Contains("== LoginView ==", screen);
            Assert.Matches(@"<RFC: >\s+\(warning\)\s+Campo requerido", screen);
            Assert.Equal("", User(phone));
        }

        [Fact]
        public void TheCardFlipsToTheBarcodeAndExpandingItRaisesTheBrightnessUntilClosed()
        {
            using var phone = Open();
            // No kind is tapped here, yet the "RFC titular" field is typed, so that field is on
            // the form before any kind is chosen. The log-in also stores the barcode number
            // checked next.
            Assert.Contains("7.5/20 KG", Run(phone, "tap Iniciar sesión", "tap Adicional", "type Teléfono 5587654321", "type RFC titular GOMJ800101AB1", "tap next")); // the kilos the code asks for
            Assert.Equal("3312345", (string)phone.Preferences["CurrentBarCodeNumber"]);
            Assert.Contains("• (image) / (image colaborator_card_image) / 12345 / Titular", phone.Do("tap Titular")); // the barcode made by DeviceService
            // "expand" toggles: the first tap raises brightness to 1 and shows the remaining-kilos
            // line, and the second tap restores 0.5 and hides it again.
            var expanded = phone.Do("tap expand");
            Assert.Contains("brightness: 1", expanded);
            Assert.Contains("Restantes con descuento", expanded);
            var closed = phone.Do("tap expand");
            Assert.Contains("brightness: 0.5", closed);
            Assert.DoesNotContain("Restantes con descuento", closed);
            // Errors and screen are joined so the image failure is caught wherever it is reported.
            Assert.DoesNotContain("Failed to update image", phone.Errors + phone.Screen);
        }

        [Fact]
        public void AClientAddsAnAdditionalFromTheContactsTheSmsGoesOutAndTheCardShowsIt()
        {
            using var phone = Open();
            LogInClient(phone);
            // Typing "ana" filters the contacts before the one to invite is picked.
            var screen = Run(phone, "tap Agregar a un adicional", "type Buscar contactos ana", "tap Ana Torres", "tap Enviar invitación");
            Assert.Contains("dialog: Advertencia: ¿Quieres compartir tu beneficio con Ana Torres con número de teléfono (552) 345-6789?", screen);
            // Confirming sends the SMS to the bare digits of the number the dialog formatted. For
            // example, (552) 345-6789 is sent as 5523456789.
            screen = phone.Do("answer Si");
            Assert.Contains("== Tarjeta ==", screen);
            Assert.Contains("phone: sms 5523456789: Se te ha invitado a usar tu descuento de Abarrotes Sol, puedes entrar usando mi número de cliente 4000100234", screen);
            Assert.Contains("Ana Torres / Adicional", screen);   // reloaded from the API, which kept her
        }

        [Fact]
        public void AnAdditionalAlreadyRegisteredIsRefusedAndTheLimitHidesTheAddButton()
        {
            using var phone = Open();
            LogInEmployee(phone);
            // Lucía Ramírez is already an additional, the client's additional shown in the log-in
            // test, so this invitation is refused after confirmation.
            var screen = Run(phone, "tap Agregar a un adicional", "tap Lucía Ramírez", "tap Enviar invitación", "answer Si");
            Assert.Contains("dialog: Advertencia: Ese número ya está registrado como invitado.", screen);
            // Dismissing the refusal and going back leaves the card below the limit, so the add
            // button is still shown.
            Assert.Contains("[Agregar a un adicional]", Run(phone, "answer Aceptar", "back"));
            // Three additionals are posted straight to the API for employee 12345. Wait() blocks
            // until each post completes, so the card reload below sees them. With Pedro Gómez
            // already there, that makes four.
            using var http = new HttpClient();
            foreach (var tel in new[] { "5523456789", "5534567890", "5545678901" })
                http.PostAsync(phone.Api.Url + "sap/employees/12345/additionals",
                    new StringContent("{\"NUM_TEL\":\"" + tel + "\",\"NOMBRE\":\"Invitado " + tel + "\",\"RFC\":\"GOMJ800101AB1\"}", Encoding.UTF8, "application/json")).Wait();
            // Sofía Vargas is the fifth additional. Once the card reloads at the limit, the add
            // button is gone.
            screen = Run(phone, "tap Agregar a un adicional", "tap Sofía Vargas", "tap Enviar invitación", "answer Si");
            Assert.Contains("Sofía Vargas / Adicional", screen);   // principal + 5 = Constants.MAX_EMPLOYEE_CLIENTS_COUNT
            Assert.DoesNotContain("[Agregar a un adicional]", screen);
        }

        [Fact]
        public void RemovingAnAdditionalAsksFirstAndTheCardNoLongerShowsIt()
        {
            using var phone = Open();
            LogInEmployee(phone);
            // Swiping the additional exposes the remove action. The first "No" must leave him on
            // the card before the removal is repeated and confirmed.
            var screen = Run(phone, "swipe Pedro Gómez", "tap Eliminar adicional");
            Assert.Contains("dialog: Advertencia: ¿Está seguro que desea eliminar el invitado seleccionado? [Si] [No]", screen);
            Assert.Contains("Pedro Gómez / Adicional", phone.Do("answer No"));
            screen = Run(phone, "tap Eliminar adicional", "answer Si");
            Assert.Contains("dialog: Advertencia: Se eliminó a Pedro Gómez de tus invitados.", screen);   // code 30
            Assert.DoesNotContain("Pedro Gómez / Adicional", screen);
        }

        /// <summary>
        /// Shared business-registration commands. The zip code is validated before the pickers are
        /// filled, and the store picker is left unset, so each test chooses or breaks fields
        /// afterwards.
        /// </summary>
        static readonly string[] BusinessForm =
        {
            "tap Quiero ser cliente de negocio", "type Nombre(s) Mario", "type Apellido(s) Pérez", "type Teléfono del cliente 5599887766",
            "type Nombre del negocio Taquería Mario", "type Número de sucursales del negocio 2", "type Teléfono del negocio 5599887700",
            "type Correo electrónico mario@correo.mx", "type Calle y número Calle 3 No. 10", "type Código postal 72000", "tap Validar código postal",
            "pick Tipo de negocio Taquería", "pick Seleccione una opción Menor a 30 KG", "pick Seleccione una opción Cerdo",
            "pick Seleccione una opción Diario", "pick Seleccione una opción Si",
        };

        [Fact]
        public void ABusinessClientRegistersTheZipCodeFillsTheAddressAndTheStoresFollowTheState()
        {
            using var phone = Open();
            var screen = Run(phone, BusinessForm);
            Assert.Contains("<Estado: Puebla>", screen);
            Assert.Contains("<Ciudad: Heroica Puebla de Zaragoza>", screen);
            Assert.Contains(": Centro>", screen);
            // The store list follows the state the zip code filled in, so a store outside it is
            // reported as not being an item of the picker.
            Assert.Contains("has no item Sucursal Roma", phone.Do("pick Seleccione una opción Sucursal Roma"));
            Run(phone, "pick Seleccione una opción Sucursal Puebla Centro");
            screen = phone.Do("tap Enviar solicitud");
            Assert.Contains("Registro exitoso. Tu número de cliente es 4000100568.", screen);
            Assert.Contains("== Tarjeta ==", phone.Do("tap Aceptar"));
        }

        [Fact]
        public void TheBusinessFormShowsTheMessagesOfAnInvalidEmailPhoneAndZipCode()
        {
            using var phone = Open();
            Run(phone, BusinessForm);
            // Valid values are overwritten with invalid ones after the full form, so each warning
            // appears on its own field and the address fields vanish.
            var screen = Run(phone, "type Correo electrónico mario@", "type Teléfono del negocio 55998", "type Código postal 7200");
            Assert.Matches(@"<Correo electrónico: mario@>\s+\(warning\)\s+Email no valido", screen);
            Assert.Matches(@"<Teléfono del negocio: 55998>\s+\(warning\)\s+Número de teléfono a 10 dígitos", screen);
            Assert.Contains("Código postal invalido", screen);
            Assert.DoesNotContain("<Estado:", screen);
            // The unvalidated zip code is reported first. After revalidating it, the invalid email
            // and phone still block the request with the general required-fields message.
            Assert.Contains("Aún no has validado tu código postal o es invalido.", phone.Do("tap Enviar solicitud"));
            Run(phone, "tap Aceptar", "type Código postal 72000", "tap Validar código postal");
            Assert.Contains("Se debe de capturar todos los campos requeridos.", phone.Do("tap Enviar solicitud"));
            Assert.Contains("== Registro de cliente ==", phone.Do("tap Aceptar"));
        }

        [Fact]
        public void AClientRegistersWithTheShortFormAfterItsMessagesAreMet()
        {
            using var phone = Open();
            // The short form is submitted with bad email and zip code, so both field warnings and
            // the required-fields dialog appear at once.
            var screen = Run(phone, "tap Quiero ser cliente", "type Nombre(s) Laura", "type Apellido(s) Ruiz", "type Teléfono del cliente 5577001122",
                "type Correo electrónico laura@", "type Código postal 7200", "tap Enviar solicitud");
            Assert.Contains("Email no valido", screen);
            Assert.Contains("Código postal invalido", screen);
            Assert.Contains("Se debe de capturar todos los campos requeridos.", screen);
            screen = Run(phone, "tap Aceptar", "type Correo electrónico laura@correo.mx", "type Código postal 72000", "tap Enviar solicitud");
            Assert.Contains("Registro exitoso. Tu número de cliente es 4000100568.", screen);
            Assert.Contains("== Tarjeta ==", phone.Do("tap Aceptar"));
            // Logging in with the newly issued number and the phone entered at registration shows
            // that the API kept the new client.
            Assert.Contains("Cliente 4000100568 / Titular", LogInClient(phone, "4000100568", "5577001122"));   // the API kept her
        }

        [Fact]
        public void OrderingByWhatsAppAsksFirstAndOnAcceptHandsTheLinkToThePhone()
        {
            using var phone = Open();
            var screen = phone.Do("tap ¡Haz tu pedido!");
            Assert.Contains("== popup ConfirmMessageDialogPopup ==", screen);
            // Declining the confirmation must not hand any link to the phone.
            Assert.DoesNotContain("phone: link", phone.Do("tap No"));
            phone.Do("tap ¡Haz tu pedido!");
            // The message in the link is URL-encoded, with spaces as %20 and the comma as %2C.
            Assert.Contains("phone: link https://wa.me/5215552641010?text=Hola%2C%20quiero%20hacer%20un%20pedido%20a%20domicilio", phone.Do("tap Si"));
        }
    }
}
