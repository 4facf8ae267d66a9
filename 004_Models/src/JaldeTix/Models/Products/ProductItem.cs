/*
 * Promotion read from JSON: a URL and its TypePromotionEnum value from TIPO_PROMOCION.
 */
using JaldeTix.Models.Enums;
using Newtonsoft.Json;

namespace JaldeTix.Models
{
    public class ProductItem
    {
        [JsonProperty("URL")]
        public string Url { get; set; }

        [JsonProperty("TIPO_PROMOCION")]
        public TypePromotionEnum TypePromotion { get; set; }
    }
}
