/*
 * One coupon read from JSON, with ignored helper properties that build display text.
 */
using System;
using Newtonsoft.Json;

namespace JaldeTix.Models.Coupons
{
    public class CouponModel
    {
        [JsonProperty("ID_CLIENTE")]
        public string IdCliente { get; set; }

        [JsonProperty("CONSECUTIVO")]
        public string Consecutivo { get; set; }

        [JsonProperty("DESCRIPCION")]
        public string Descripcion { get; set; }

        [JsonProperty("VIGENCIA")]
        public DateTimeOffset Vigencia { get; set; }

        [JsonProperty("ZONA")]
        public string Zona { get; set; }

        [JsonProperty("URL")]
        public string Url { get; set; }

        /// <summary>
        /// True only when Url is non-null and non-empty.
        /// </summary>
        [JsonIgnore]
        public bool IsVisibleDefaultImage => !string.IsNullOrEmpty(Url);

        /// <summary>
        /// Formats the clock time in Vigencia's own offset: day 5 renders as "05", and the month
        /// name follows the current culture.
        /// </summary>
        [JsonIgnore]
        public string VigenciaFormated
        {
            get
            {
                return string.Concat("Válido al ", Vigencia.ToString("dd"), " de ", Vigencia.ToString("MMMM"), " de ", Vigencia.ToString("yyyy"));
            }
        }

        [JsonIgnore]
        public string ZonaFormated
        {
            get
            {
                // Null or empty Zona yields an empty string, so no note shows.
                if (string.IsNullOrEmpty(Zona)) return "";
                return "**Solo aplica a clientes de " + Zona;
            }
        }

        /// <summary>
        /// Never read from JSON; set by app code.
        /// </summary>
        [JsonIgnore]
        public bool IsGiftCard { get; set; }
    }
}
