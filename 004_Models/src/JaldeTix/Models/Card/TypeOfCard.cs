namespace JaldeTix.Models.Card
{
    public enum TypeOfCard
    {
        Employee,
        Client,
        Additional,
        Guest,
        Empty
    }
}
