/*
 * One zip code read from the CP key, kept as text so leading zeros survive.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Stores
{
    public class CodigosPostales
    {
        [JsonProperty("CP")]
        public string Cp { get; set; }
    }
}
