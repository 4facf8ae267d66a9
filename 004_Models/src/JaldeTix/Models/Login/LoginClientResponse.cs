/*
 * JSON wrapper whose "d" key holds the client login result.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Login
{
    public class LoginClientResponse
    {
        [JsonProperty("d")]
        public LoginClientResult LoginClientResult { get; set; }
    }
}
