/*
 * Unwraps the "d" object of the reply into one AdditionalUserAdded.
 */
using Newtonsoft.Json;

namespace JaldeTix.Models.Guest
{
    public class AdditionalUserAddedResponse
    {
        [JsonProperty("d")]
        public AdditionalUserAdded AdditionalUserAdded { get; set; }
    }
}
