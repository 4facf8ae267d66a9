/*
 * One product read from JSON. Its code, description, price and unit stay strings, and two image
 * URLs come with it. Url1 and Url2 are virtual, so a derived class can override them.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Products
{
    public class MaxiProducto
    {
        [JsonProperty("PRODUCTO")]
        public string Producto { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        [JsonProperty("PRECIO")]
        public string Precio { get; set; }

        [JsonProperty("UNIDAD")]
        public string Unidad { get; set; }

        [JsonProperty("URL1")]
        public virtual string Url1 { get; set; }

        [JsonProperty("URL2")]
        public virtual string Url2 { get; set; }
    }
}
