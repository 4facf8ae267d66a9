/*
 * Maps a JSON body whose payload sits under a "d" key onto KGData, which keeps every quantity as a
 * string.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Card
{
    public class KgRequest
    {
        [JsonProperty("d")]
        public KGData KGData { get; set; }
    }

    public class KGData
    {
        [JsonProperty("FIELD")]
        public object Field { get; set; }

        [JsonProperty("VALUE")]
        public object Value { get; set; }

        [JsonProperty("ID_EMPLEADO")]
        public string IdEmpleado { get; set; }

        [JsonProperty("KG_DISPONIBLES")]
        public string KgDisponibles { get; set; }

        /// <summary>
        /// The KILOS key, not KG_DISPONIBLES, fills this property.
        /// </summary>
        [JsonProperty("KILOS")]
        public string KgDisponiblesClient { get; set; }

        [JsonProperty("META")]
        public string Meta { get; set; }
    }
}
