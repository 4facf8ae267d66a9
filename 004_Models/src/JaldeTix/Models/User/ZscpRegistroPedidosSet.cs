/*
 * Wraps one ZscpRegistroPedidos under ZSCP_REGISTRO_PEDIDOS, the same JSON shape as ZSCPRegistro.
 */
using JaldeTix.Models.Orders;
using Newtonsoft.Json;

namespace JaldeTix.Models.User
{
    public class ZscpRegistroPedidosSet
    {
        [JsonProperty("ZSCP_REGISTRO_PEDIDOS")]
        public ZscpRegistroPedidos ZscpRegistroPedidos { get; set; }
    }
}
