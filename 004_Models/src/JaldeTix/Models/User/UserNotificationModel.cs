/*
 * Notification read from JSON: CONSECUTIVO as a long, so values beyond int range fit, and the
 * message text.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.User
{
    public class UserNotificationModel
    {
        [JsonProperty("CONSECUTIVO")]
        public long Consecutivo { get; set; }

        [JsonProperty("MENSAJE")]
        public string Mensaje { get; set; }
    }
}
