/*
 * One image row from JSON; Categoria is free text, not bound to HomeItemType, and Id is numeric.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Home
{
    public class HomeItemImage
    {
        [JsonProperty("INPUT")]
        public string Input { get; set; }

        [JsonProperty("ID")]
        public long Id { get; set; }

        [JsonProperty("CATEGORIA")]
        public string Categoria { get; set; }

        [JsonProperty("URL")]
        public string Url { get; set; }
    }
}
