/*
 * JSON shape of one order in the order history. It holds the id, the order date as a DateTime, the
 * delivery date and time as text, and a nested product list. PedidoProductos wraps the
 * PRODUCTOS_DETALLE array into PedidoProductoDetalle rows, whose quantity, price and total stay
 * strings. Properties marked JsonIgnore are neither read from nor written to JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaldeTix.Models.Orders
{
    public class PedidoDetalle
    {
        [JsonProperty("ID_PEDIDO")]
        public string IdPedido { get; set; }

        [JsonProperty("FECHA")]
        public DateTime Fecha { get; set; }

        [JsonIgnore]
        public string HoraDisplay => Fecha.ToString("HH:mm");

        [JsonProperty("FECHA_ENTREGA")]
        public string FechaEntrega { get; set; }

        [JsonProperty("HORA_ENTREGA")]
        public string HoraEntrega { get; set; }

        [JsonProperty("PRODUCTOS")]
        public PedidoProductos Productos { get; set; }
    }

    public class PedidoProductos
    {
        [JsonProperty("PRODUCTOS_DETALLE")]
        public List<PedidoProductoDetalle> ProductosDetalle { get; set; }
    }

    public class PedidoProductoDetalle
    {
        [JsonProperty("ITEM")]
        public string Item { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        /// <summary>
        /// Kept as text from the reply, so any arithmetic on quantity, price or total needs parsing
        /// first.
        /// </summary>
        [JsonProperty("CANTIDAD")]
        public string CantidadDisplay { get; set; }

        [JsonProperty("PRECIO")]
        public string PrecioDisplay { get; set; }

        [JsonProperty("TOTAL")]
        public string TotalDisplay { get; set; }

        /// <summary>
        /// IsPar and IsTool are not filled by deserialization and stay false until the app sets
        /// them.
        /// </summary>
        [JsonIgnore]
        public bool IsPar { get; set; }

        [JsonIgnore]
        public bool IsTool { get; set; }
    }
}
