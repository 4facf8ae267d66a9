/*
 * Result record for an added additional user, every field as a string; ClientResponseModel carries
 * it as AdditionalItem.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Guest
{
    public class AdditionalUserAdded
    {
        [JsonProperty("ID_TIPO")]
        public string IdTipo { get; set; }

        [JsonProperty("ID_EMPLEADO")]
        public string IdEmpleado { get; set; }

        [JsonProperty("NUM_TEL")]
        public string NumTel { get; set; }

        [JsonProperty("RFC")]
        public string Rfc { get; set; }

        /// <summary>
        /// CODE stays text here, while GuestData reads the same key as a long.
        /// </summary>
        [JsonProperty("CODE")]
        public string Code { get; set; }

        [JsonProperty("MESSAGE")]
        public string Message { get; set; }

        [JsonProperty("INVITADOS")]
        public string Invitados { get; set; }
    }
}
