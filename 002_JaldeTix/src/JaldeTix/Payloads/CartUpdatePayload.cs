/*
 * Carries a cart count, set by the constructor and changeable only inside the assembly.
 */
namespace JaldeTix.Payloads
{
    public class CartUpdatePayload
    {
        public int CurrentCartCount { get; internal set; }

        public CartUpdatePayload(int currentCartCount)
        {
            CurrentCartCount = currentCartCount;
        }
    }
}
