/*
 * Two delivery kinds; Shipping is the same value as Domicilio, 1.
 */
namespace JaldeTix.Models.Enums
{
    public enum KindEntrega
    {
        Pickup,
        Domicilio,
        Shipping = Domicilio
    }
}
