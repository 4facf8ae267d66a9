/*
 * Reply with a "d" object whose keys match AdditionalUserAdded, except that CODE is numeric here.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Guest
{
    public class GuestsResponse
    {
        [JsonProperty("d")]
        public GuestData GuestData { get; set; }
    }

    public class GuestData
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
        /// A CODE that is not a number fails deserialization; a numeric string such as "1"
        /// converts.
        /// </summary>
        [JsonProperty("CODE")]
        public long Code { get; set; }

        [JsonProperty("MESSAGE")]
        public string Message { get; set; }

        [JsonProperty("INVITADOS")]
        public string Invitados { get; set; }
    }
}
