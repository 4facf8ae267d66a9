/*
 * Reads a user's order history from sap/orders and posts new orders to the same address. The
 * history is reshaped for a table: each order's product rows get alternating IsPar flags, and a
 * column-title row is inserted first. Registering an order decides success by HTTP status and, on
 * failure, pulls a reason out of the error body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http;
using JaldeTix.Interfaces;
using JaldeTix.Models.Orders;
using Newtonsoft.Json.Linq;

namespace JaldeTix.Services
{
    public class OrdersService : IOrdersService
    {
        public async Task<IEnumerable<PedidoDetalle>> GetOrdersHistoryByUserNumberAsync(string userNumber)
        {
            var orders = (await SapApi.ListAsync<PedidoDetalle>(SapApi.Url("sap", "orders").SetQueryParam("number", userNumber))).ToList();
            foreach (var order in orders.Where(o => o.Productos?.ProductosDetalle != null))
            {
                var rows = order.Productos.ProductosDetalle;
                // IsPar is true at odd indexes, so rows 0, 1, 2 get false, true, false. The flags
                // are set before the title row is inserted, so that row does not shift the
                // alternation.
                for (var i = 0; i < rows.Count; i++)
                    rows[i].IsPar = i % 2 == 1;
                rows.Insert(0, new PedidoProductoDetalle { Item = "#", Descripcion = "Producto", CantidadDisplay = "Cant.", PrecioDisplay = "Precio", TotalDisplay = "Total", IsTool = true });
            }
            return orders;
        }

        /// <summary>success: the order was taken and Response is the back end's JSON; otherwise Response is the reason given.</summary>
        public async Task<(bool success, string Response)> RegisterOrderAsync(ZSCPRegistro order)
        {
            // AllowAnyHttpStatus stops Flurl from throwing on a 4xx or 5xx reply, so the body can
            // be read in every case.
            var response = await SapApi.Url("sap", "orders").AllowAnyHttpStatus().PostJsonAsync(order);
            var body = await response.GetStringAsync();
            if (response.StatusCode >= 200 && response.StatusCode < 300)
                return (true, body);
            string reason = null;
            // For a body shaped like {"error":{"message":{"value":…}}}, that value is the reason.
            // A body that is not JSON object text is caught, and if no reason is found the raw
            // body is returned.
            try { reason = (string)JObject.Parse(body).SelectToken("error.message.value"); } catch (Newtonsoft.Json.JsonException) { }
            return (false, reason ?? body);
        }
    }
}
