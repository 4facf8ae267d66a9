namespace JaldeTix.Models.Enums
{
    public enum ProductType
    {
        Pork,
        Chiken,
        Beef,
        ReadyToCook,
        PremiumSteaks
    }
}
