/*
 * Delivery option pairing a text Kind with its KindEntrega enum value.
 */
using JaldeTix.Models.Enums;

namespace JaldeTix.Models.Orders
{
    public class FormaEntrega
    {
        public string Kind { get; set; }
        public KindEntrega KindEntrega { get; set; }
    }
}
