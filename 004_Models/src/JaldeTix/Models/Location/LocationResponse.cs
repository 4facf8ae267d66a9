/*
 * Lookup envelope: check Error and CodeError before using Response, which may be null;
 * ErrorMessage takes any JSON token.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Location
{
    public class LocationResponse
    {
        [JsonProperty("error")]
        public bool Error { get; set; }

        [JsonProperty("code_error")]
        public long CodeError { get; set; }

        [JsonProperty("error_message")]
        public object ErrorMessage { get; set; }

        [JsonProperty("response")]
        public LocationItem Response { get; set; }
    }
}
