/*
 * Flat JSON body for creating a client: each property is a string bound to an IN_-prefixed key, so
 * numeric-looking values such as postal code or phone keep leading zeros and are sent exactly as
 * set. With default Newtonsoft settings an unset property is still written, as null. The keys
 * IN_EMAIL, IN_ID_CLIENTE, IN_ID_TIPO and IN_NUM_TEL also appear in ClientResponseItem.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Client
{
    public class ClientCreation
    {
        [JsonProperty("IN_EMAIL")]
        public string InEmail { get; set; }

        [JsonProperty("IN_ID_CLIENTE")]
        public string InIdCliente { get; set; }

        [JsonProperty("IN_ID_TIPO")]
        public string InIdTipo { get; set; }

        [JsonProperty("IN_NUM_TEL")]
        public string InNumTel { get; set; }

        [JsonProperty("IN_CALLE_NO")]
        public string InCalleNo { get; set; }

        [JsonProperty("IN_CIUDAD")]
        public string InCiudad { get; set; }

        [JsonProperty("IN_CODIGO_POSTAL")]
        public string InCodigoPostal { get; set; }

        [JsonProperty("IN_COLONIA")]
        public string InColonia { get; set; }

        [JsonProperty("IN_ESTADO")]
        public string InEstado { get; set; }

        /// <summary>
        /// Counts such as this one travel as text, and nothing here checks that they are numeric.
        /// </summary>
        [JsonProperty("IN_COMENSALES")]
        public string InComensales { get; set; }

        [JsonProperty("IN_CONSUMO")]
        public string InConsumo { get; set; }

        [JsonProperty("IN_ENTREGA_DOM")]
        public string InEntregaDom { get; set; }

        [JsonProperty("IN_FRECUENCIA")]
        public string InFrecuencia { get; set; }

        [JsonProperty("IN_HORARIO")]
        public string InHorario { get; set; }

        [JsonProperty("IN_NOM_NEGOCIO")]
        public string InNomNegocio { get; set; }

        [JsonProperty("IN_NOM_PERSONA")]
        public string InNomPersona { get; set; }

        [JsonProperty("IN_NUM_PERSONA")]
        public string InNumPersona { get; set; }

        [JsonProperty("IN_PRODUCTOS")]
        public string InProductos { get; set; }

        [JsonProperty("IN_PROVEEDOR_ACT")]
        public string InProveedorAct { get; set; }

        [JsonProperty("IN_RFC")]
        public string InRfc { get; set; }

        [JsonProperty("IN_SUCURSAL")]
        public string InSucursal { get; set; }

        [JsonProperty("IN_TIPO_EST")]
        public string InTipoEst { get; set; }

        [JsonProperty("IN_TIPO_NEGOCIO")]
        public string InTipoNegocio { get; set; }

        [JsonProperty("IN_SUC_NEGOCIO")]
        public string InSucNegocio { get; set; }

        /// <summary>
        /// Also a string rather than a bool, so the exact text sent is whatever the caller puts
        /// here.
        /// </summary>
        [JsonProperty("IN_YA_CLIENTE")]
        public string InYaCliente { get; set; }
    }
}
