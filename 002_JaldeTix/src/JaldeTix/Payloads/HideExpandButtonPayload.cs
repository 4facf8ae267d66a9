/*
 * Has no state; only its type carries meaning to whoever receives it.
 */
namespace JaldeTix.Payloads
{
    public class HideExpandButtonPayload
    {
        public HideExpandButtonPayload()
        {
        }
    }
}
