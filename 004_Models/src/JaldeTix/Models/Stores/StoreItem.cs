/*
 * One store read from JSON. It holds name, state, address, phone, coordinates and the three
 * schedule strings HorarioLV, HorarioSab and HorarioDom, all as text. The JsonIgnore flags are
 * computed and tell whether each schedule has non-blank text, and whether any does.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Stores
{
    public class StoreItem
    {
        [JsonProperty("BRANCHNAME")]
        public string Branchname { get; set; }

        [JsonProperty("STATE")]
        public string State { get; set; }

        [JsonProperty("ADDRESS")]
        public string Address { get; set; }

        [JsonProperty("PHONE")]
        public string Phone { get; set; }

        /// <summary>
        /// Coordinates arrive as text; parsing "19.43" under a culture with a comma decimal
        /// separator gives a wrong number, so invariant culture matters.
        /// </summary>
        [JsonProperty("LATITUD")]
        public string Latitud { get; set; }

        [JsonProperty("LONGITUD")]
        public string Longitud { get; set; }

        [JsonProperty("HORARIO_LV")]
        public string HorarioLV { get; set; }

        [JsonProperty("HORARIO_SAB")]
        public string HorarioSab { get; set; }

        [JsonProperty("HORARIO_DOM")]
        public string HorarioDom { get; set; }

        [JsonIgnore]
        public bool IsVisibleScheduleLV => !string.IsNullOrWhiteSpace(HorarioLV);

        [JsonIgnore]
        public bool IsVisibleScheduleSab => !string.IsNullOrWhiteSpace(HorarioSab);

        [JsonIgnore]
        public bool IsVisibleScheduleDom => !string.IsNullOrWhiteSpace(HorarioDom);

        /// <summary>
        /// False only when all three schedules are null, empty or whitespace; a single non-blank
        /// HorarioSab makes it true.
        /// </summary>
        [JsonIgnore]
        public bool IsVisibleAnySchedule => IsVisibleScheduleLV || IsVisibleScheduleSab || IsVisibleScheduleDom;
    }
}
