/*
 * Two shapes of postal-code lookup result read from JSON; LocationItem is the payload of
 * LocationResponse, while MXLocationItem has its own camelCase keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JaldeTix.Models.Location
{
    public class LocationItem
    {
        [JsonProperty("cp")]
        public string Cp { get; set; }

        /// <summary>
        /// The only list field here; a missing key leaves it null, and it may hold any number of
        /// entries.
        /// </summary>
        [JsonProperty("asentamiento")]
        public List<string> Asentamiento { get; set; }

        [JsonProperty("tipo_asentamiento")]
        public string TipoAsentamiento { get; set; }

        [JsonProperty("municipio")]
        public string Municipio { get; set; }

        [JsonProperty("estado")]
        public string Estado { get; set; }

        [JsonProperty("ciudad")]
        public string Ciudad { get; set; }

        [JsonProperty("pais")]
        public string Pais { get; set; }
    }

    public class MXLocationItem
    {
        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("neighborhood")]
        public string Neighborhood { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("town")]
        public string Town { get; set; }

        [JsonProperty("idTown")]
        public string IdTown { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        /// <summary>
        /// Coordinates arrive as strings, so callers must parse them before any numeric use.
        /// </summary>
        [JsonProperty("lat")]
        public string Lat { get; set; }

        [JsonProperty("lon")]
        public string Lon { get; set; }
    }
}
