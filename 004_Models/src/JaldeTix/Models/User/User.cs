/*
 * In-memory user profile: name, number, RFC, user type and delivery data. It has no JSON
 * attributes, so the property names themselves would be the keys if it were serialized.
 */
using JaldeTix.Models.Enums;

namespace JaldeTix.Models.User
{
    public class User
    {
        public string Name { get; set; }
        public string Number { get; set; }
        public string RFC { get; set; }
        public TypeOfUser UserType { get; set; }
        public string ZipCode { get; set; }
        public string Street { get; set; }
        public string Phone { get; set; }
        public string DeliveryName { get; set; }
    }
}
