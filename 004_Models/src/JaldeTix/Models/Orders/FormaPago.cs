/*
 * Payment option pairing a text Name with its KindFormaPago enum value.
 */
using JaldeTix.Models.Enums;

namespace JaldeTix.Models.Orders
{
    public class FormaPago
    {
        public string Name { get; set; }
        public KindFormaPago KindFormaPago { get; set; }
    }
}
