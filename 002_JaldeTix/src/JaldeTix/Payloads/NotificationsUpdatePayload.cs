/*
 * Carries no data; an instance signals by its type alone.
 */
namespace JaldeTix.Payloads
{
    public class NotificationsUpdatePayload
    {
        public NotificationsUpdatePayload()
        {
        }
    }
}
