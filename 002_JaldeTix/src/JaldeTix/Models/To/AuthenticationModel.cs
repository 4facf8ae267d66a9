/*
 * Holds an authentication response: its numeric status, value, result and message, plus the
 * inherited origin system.
 */
namespace JaldeTix.Models.To
{
    public class AuthenticationModel : BaseModel
    {
        public int Status { get; set; }

        public string Value { get; set; }

        public string Result { get; set; }

        public string Message { get; set; }
    }
}
