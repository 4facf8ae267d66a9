/*
 * One tip read from JSON. Its title, description, body text and image each map from an upper-case
 * key and are kept as strings.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.MaxiTips
{
    public class MaxiTip
    {
        [JsonProperty("TITULO")]
        public string Titulo { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        [JsonProperty("TEXTO")]
        public string Texto { get; set; }

        [JsonProperty("IMAGEN")]
        public string Imagen { get; set; }
    }
}
