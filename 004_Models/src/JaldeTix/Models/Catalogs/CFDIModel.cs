/*
 * Maps one catalog row from JSON, every field as a string, plus a display text built from it.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Catalogs
{
    public class CFDIModel
    {
        [JsonProperty("INPUT")]
        public string Input { get; set; }

        [JsonProperty("CATALOGO")]
        public string Catalogo { get; set; }

        [JsonProperty("CODIGO")]
        public string Codigo { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        [JsonProperty("FISICA")]
        public string Fisica { get; set; }

        [JsonProperty("MORAL")]
        public string Moral { get; set; }

        /// <summary>
        /// Not serialized; Codigo "601" with Descripcion "X" gives "601 - X", and null parts become
        /// empty, leaving " - ".
        /// </summary>
        [JsonIgnore]
        public string CompletedDescription => $"{Codigo} - {Descripcion}";
    }
}
