/*
 * Card kinds numbered 0 to 5; the later names are aliases, so Partner and App both equal
 * Principal.
 */
namespace JaldeTix.Models.Card
{
    public enum TypeOfCard
    {
        Employee,
        Client,
        Additional,
        Guest,
        Empty,
        Principal,
        Default = Empty,
        Recommended = Guest,
        ClientReference = Additional,
        Collaborator = Employee,
        Partner = Principal,
        App = Principal
    }
}
