/*
 * Order registration record mapped to upper-case JSON keys. It carries the customer id and
 * contact, delivery address, zip code and reference, payment method, and invoice data: person
 * type, RFC, business name, tax and company regimes, and CFDI use. It also holds comments,
 * delivery date and time, recipient name and the product list. Every field except Productos is a
 * string, so dates, times and flags go out in whatever text form the caller sets.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Orders
{
    public class ZscpRegistroPedidos
    {
        [JsonProperty("ID_CLIENTE")]
        public string IdCliente { get; set; }

        [JsonProperty("EMAIL")]
        public string Email { get; set; }

        [JsonProperty("TELEFONO")]
        public string Telefono { get; set; }

        [JsonProperty("DIRECCION")]
        public string Direccion { get; set; }

        [JsonProperty("CODIGO_POSTAL")]
        public string CodigoPostal { get; set; }

        [JsonProperty("REFERENCIA")]
        public string Referencia { get; set; }

        [JsonProperty("METODO_PAGO")]
        public string MetodoPago { get; set; }

        [JsonProperty("FACTURA")]
        public string Factura { get; set; }

        [JsonProperty("TIPO_PERSONA")]
        public string TipoPersona { get; set; }

        [JsonProperty("RFC")]
        public string Rfc { get; set; }

        [JsonProperty("RAZON_SOCIAL")]
        public string RazonSocial { get; set; }

        [JsonProperty("REGIMEN_TRIB")]
        public string RegimenTrib { get; set; }

        [JsonProperty("REGIMEN_SOC")]
        public string RegimenSoc { get; set; }

        [JsonProperty("USO_CFDI")]
        public string UsoCfdi { get; set; }

        [JsonProperty("COMENTARIOS")]
        public string Comentarios { get; set; }

        [JsonProperty("HORA_ENTREGA")]
        public string HoraEntrega { get; set; }

        [JsonProperty("FECHA_ENTREGA")]
        public string FechaEntrega { get; set; }

        [JsonProperty("NOM_PERSONA")]
        public string NomPersona { get; set; }

        [JsonProperty("PRODUCTOS")]
        public Productos Productos { get; set; }

        /// <summary>
        /// CODE and MESSAGE are mapped like the other keys; left unset they serialize as null
        /// unless the serializer settings drop nulls.
        /// </summary>
        [JsonProperty("CODE")]
        public string Code { get; set; }

        [JsonProperty("MESSAGE")]
        public string Message { get; set; }
    }
}
