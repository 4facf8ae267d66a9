/*
 * Login payload; FIELD and VALUE are typed object and take any JSON token, while the rest are
 * strings.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Login
{
    public class LoginResult
    {
        [JsonProperty("FIELD")]
        public object Field { get; set; }

        [JsonProperty("VALUE")]
        public object Value { get; set; }

        [JsonProperty("ID_EMPLEADO")]
        public string IdEmpleado { get; set; }

        [JsonProperty("RFC")]
        public string Rfc { get; set; }

        [JsonProperty("ID_CODIGO")]
        public string IdCodigo { get; set; }

        /// <summary>
        /// Bound to the key exactly as spelled, NOMBRE_EMPEADO.
        /// </summary>
        [JsonProperty("NOMBRE_EMPEADO")]
        public string NombreEmpeado { get; set; }
    }
}
