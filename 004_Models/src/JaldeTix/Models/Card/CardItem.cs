/*
 * Plain data for one card entry, not mapped to JSON; CardType takes a TypeOfCard value.
 */
namespace JaldeTix.Models.Card
{
    public class CardItem
    {
        public string Name { get; set; }
        public bool IsAdditional { get; set; }
        public string EmployeeNumber { get; set; }
        public bool HasBarCode { get; set; }
        public string Phone { get; set; }
        public TypeOfCard CardType { get; set; }
    }
}
