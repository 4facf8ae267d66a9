/*
 * Product kinds 0 to 4 with Spanish aliases; numbering differs from HomeItemType, where
 * PremiumSteaks is 9.
 */
namespace JaldeTix.Models.Enums
{
    public enum ProductType
    {
        Pork,
        Chiken,
        Beef,
        ReadyToCook,
        PremiumSteaks,
        Cerdo = Pork,
        Pollo = Chiken,
        Res = Beef,
        ListosParaCocinar = ReadyToCook,
        CortesSelectos = PremiumSteaks
    }
}
