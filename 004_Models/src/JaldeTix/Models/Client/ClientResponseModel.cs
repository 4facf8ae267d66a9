/*
 * App-side result, not JSON-mapped, pairing a message and success flag with an added-user record.
 */
using JaldeTix.Models.Guest;

namespace JaldeTix.Models.Client
{
    public class ClientResponseModel
    {
        public string Message { get; set; }

        public bool IsSuccessfull { get; set; }

        public AdditionalUserAdded AdditionalItem { get; set; }
    }
}
