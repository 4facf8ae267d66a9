/*
 * Plain name and phone pair; neither value is checked or formatted here.
 */
namespace JaldeTix.Models.User
{
    public class Contact
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
    }
}
