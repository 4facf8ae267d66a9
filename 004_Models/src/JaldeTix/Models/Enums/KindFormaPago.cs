/*
 * Payment kinds; an unset value is Tarjeta, 0, and Cash equals Efectivo.
 */
namespace JaldeTix.Models.Enums
{
    public enum KindFormaPago
    {
        Tarjeta,
        Efectivo,
        Cash = Efectivo
    }
}
