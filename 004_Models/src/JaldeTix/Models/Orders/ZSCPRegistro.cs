/*
 * Top-level JSON envelope that nests one order registration under the ZSCP_REGISTRO_PEDIDOS key.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Orders
{
    public class ZSCPRegistro
    {
        [JsonProperty("ZSCP_REGISTRO_PEDIDOS")]
        public ZscpRegistroPedidos ZscpRegistroPedidos { get; set; }
    }
}
