/*
 * Unwraps the login reply's "d" object into a LoginResult.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Login
{
    public class LoginResponse
    {
        [JsonProperty("d")]
        public LoginResult Result { get; set; }
    }
}
