/*
 * Reads a client reply wrapped under a "d" key; the item mixes echoed IN_ keys with result keys.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Client
{
    public class ClientResponse
    {
        [JsonProperty("d")]
        public ClientResponseItem ClientResponseItem { get; set; }
    }

    public class ClientResponseItem
    {
        [JsonProperty("IN_EMAIL")]
        public string InEmail { get; set; }

        [JsonProperty("IN_ID_CLIENTE")]
        public string InIdCliente { get; set; }

        [JsonProperty("IN_ID_TIPO")]
        public string InIdTipo { get; set; }

        [JsonProperty("IN_NUM_TEL")]
        public string InNumTel { get; set; }

        /// <summary>
        /// Result code kept as text; GuestData maps the same key to a long instead.
        /// </summary>
        [JsonProperty("CODE")]
        public string Code { get; set; }

        [JsonProperty("MESSAGE")]
        public string Message { get; set; }

        /// <summary>
        /// Separate from IN_ID_CLIENTE above; the two keys fill different properties, as do NUM_TEL
        /// and IN_NUM_TEL.
        /// </summary>
        [JsonProperty("ID_CLIENTE")]
        public string IdCliente { get; set; }

        [JsonProperty("INVITADOS")]
        public string Invitados { get; set; }

        [JsonProperty("NUM_TEL")]
        public string NumTel { get; set; }
    }
}
