/*
 * Carries a coupons count, set by the constructor and changeable only inside the assembly.
 */
namespace JaldeTix.Payloads
{
    public class CouponsUpdatePayload
    {
        public int CurrentCouponsCount { get; internal set; }

        public CouponsUpdatePayload(int currentCouponsCount)
        {
            CurrentCouponsCount = currentCouponsCount;
        }
    }
}
