/*
 * JSON shape of an order's product list. Productos wraps the PRODUCTON array, and each Producton
 * carries quantity, description, price, product and unit as strings.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Orders
{
    public class Productos
    {
        [JsonProperty("PRODUCTON")]
        public Producton[] Producton { get; set; }
    }

    public class Producton
    {
        [JsonProperty("CANTIDAD")]
        public string Cantidad { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        [JsonProperty("PRECIO")]
        public string Precio { get; set; }

        [JsonProperty("PRODUCTO")]
        public string Producto { get; set; }

        [JsonProperty("UNIDAD")]
        public string Unidad { get; set; }
    }
}
