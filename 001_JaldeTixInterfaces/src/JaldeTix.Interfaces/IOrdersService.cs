/*
 * Contract for an order history by user number and for registering a new order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JaldeTix.Models.Orders;

namespace JaldeTix.Interfaces
{
    public interface IOrdersService
    {
        Task<IEnumerable<PedidoDetalle>> GetOrdersHistoryByUserNumberAsync(string userNumber);
        /// <summary>
        /// The result tuple pairs a success flag with the response text.
        /// </summary>
        Task<(bool success, string Response)> RegisterOrderAsync(ZSCPRegistro order);
    }
}
