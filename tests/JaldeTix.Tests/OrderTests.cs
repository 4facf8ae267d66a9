using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static JaldeTix.Tests.ShoppingTests;

namespace JaldeTix.Tests
{
    /// <summary>Completing an order and the order history (issue 10), driven on the device in a time zone inside the delivery hours.</summary>
    public class OrderTests
    {
        [Fact]
        public void AnOrderIsRegisteredShownByNumberEmptiesTheCartAndAppearsInTheHistory()
        {
            // Orders are only taken within the delivery hours, so the device runs in a time zone
            // where the current time falls inside them.
            var inside = InsideOrderHours();
            if (inside == null) return; // no time zone has the delivery hours right now: this path cannot be reached
            using var phone = Start(inside);
            var screen = Do(phone, LogIn.Concat(Zone("06700")), new[] { "tap Aceptar" }.Concat(TwoKilosOfLeg).Append("tap Continuar").ToArray());
            Assert.Contains("== Completar pedido ==", screen);
            // 2 kg of leg at $94.50 a kilo.
            Assert.Contains("$189.00", screen);

            // nothing filled in: the message, and nothing is sent
            screen = Do(phone, "tap Realizar pedido");
            Assert.Contains(Required, screen);
            Assert.Contains("Campo requerido", screen);
            // The client's registered orders must still be empty after the rejected attempt.
            Assert.Empty(OrdersOf(phone, "4000100234"));

            screen = Do(phone, new[] { "tap Aceptar" }.Concat(Delivery), "pick Seleccione una opción Efectivo", "tap Realizar pedido");
            Assert.Contains("<Código postal: 06700>", screen);
            // The number shown to the user must be the ID_PEDIDO the order was registered with.
            var number = Regex.Match(screen, @"Tu pedido con el número: (\d+) ha quedado").Groups[1].Value;
            var order = Assert.Single(OrdersOf(phone, "4000100234"));
            Assert.Equal(number, (string)order["ID_PEDIDO"]);
            // The quantity is sent as text with its unit.
            Assert.Equal("2 KG", (string)order["PRODUCTOS"]["PRODUCTOS_DETALLE"][0]["CANTIDAD"]);

            // closing goes back to the start, with the cart empty
            screen = Do(phone, "tap Cerrar");
            Assert.Contains("tabs: Home | Tarjeta | [Productos]", screen);
            // No count is shown next to the cart icon.
            Assert.DoesNotMatch(@"\(cart\)\s+\d", screen);
            Assert.Contains("Carrito vacio", Do(phone, "tap (cart)"));

            screen = Do(phone, "tap Pedidos");
            Assert.Contains("== Historial de ordenes ==", screen);
            Assert.Contains("• Pedido: / " + number + " / Fecha: / ", screen);
            Assert.Contains("/ 1 / Pierna de cerdo / 2 KG / $94.50 / $189.00", screen);
            Assert.DoesNotContain("CompleteOrder", phone.Errors);
            Assert.DoesNotContain("OrdersHistory", phone.Errors);
        }

        [Fact]
        public void AnOrderByCardWithInvoiceUsesTheCfdiCatalogsAndTheNextOrderOffersItsData()
        {
            var inside = InsideOrderHours();
            if (inside == null) return; // no time zone has the delivery hours right now: this path cannot be reached
            using var phone = Start(inside);
            Do(phone, LogIn.Concat(Zone("06700")), new[] { "tap Aceptar" }.Concat(TwoKilosOfLeg).Append("tap Continuar").Concat(Delivery).ToArray());

            // card needs its type
            var screen = Do(phone, "pick Seleccione una opción Tarjeta", "tap Realizar pedido");
            Assert.Contains(Required, screen);
            Assert.Empty(OrdersOf(phone, "4000100234"));

            // the invoice: the tax regimes and CFDI uses of the API's catalog that fit the kind of person
            screen = Do(phone, "tap Aceptar", "pick Tipo de tarjeta Credito", "tap (off)", "pick Tipo de persona Moral", "tap Realizar pedido");
            Assert.Contains(Required, screen);
            Assert.Contains("<Tipo de persona: Moral>", screen);
            Do(phone, "tap Aceptar");
            // With Moral picked, 605 and D01 are not among the choices, and the pick fails with
            // this message.
            Assert.Contains("Régimen tributario has no item 605", phone.Do("pick Régimen tributario 605"));
            Assert.Contains("Uso de CFDI has no item D01", phone.Do("pick Uso de CFDI D01"));
            screen = Do(phone, "type RFC JAL010101AB1", "type Razón social Taquería El Güero SA de CV", "pick Régimen tributario 601",
                "type Régimen societario SA de CV", "pick Uso de CFDI G03", "tap Realizar pedido");
            Assert.Contains("Tu pedido con el número:", screen);
            Assert.Single(OrdersOf(phone, "4000100234"));
            var tax = JObject.Parse(Pref(phone, "DataTaxOfLastPurchase"));
            // Codes are stored, not the labels shown in the pickers.
            Assert.Equal(new[] { "JAL010101AB1", "601", "G03" }, new[] { "RFC", "RegimenTributarioCode", "UsoCFDICode" }.Select(k => (string)tax[k]));

            // the next order offers the last address and tax data
            screen = Do(phone, new[] { "tap Cerrar" }.Concat(TwoKilosOfLeg), "tap Continuar", "tap Usar mis datos anteriores", "tap (off)", "tap Usar datos de mi última compra");
            foreach (var field in new[] { "<Nombre de quien recibe: Ana López>", "<Teléfono: 5512345678>", "<Correo electrónico: ana@example.com>", "<Tipo de persona: Moral>",
                "<RFC: JAL010101AB1>", "<Razón social: Taquería El Güero SA de CV>", "<Régimen tributario: 601 - General de Ley Personas Morales>",
                "<Régimen societario: SA de CV>", "<Uso de CFDI: G03 - Gastos en general>" })
                Assert.Contains(field, screen);
            // The address fields are only filled in once home delivery is picked.
            screen = Do(phone, "pick Seleccione una opción Domicilio");
            Assert.Contains("<Calle: Durango>", screen);
            Assert.Contains("<Referencias del domicilio: Portón negro>", screen);
        }
    }
}
