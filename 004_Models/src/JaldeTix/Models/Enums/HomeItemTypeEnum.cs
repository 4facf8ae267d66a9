namespace JaldeTix.Models.Enums
{
    public enum HomeItemType
    {
        Pork,
        Chiken,
        Beef,
        ReadyToCook,
        Products,
        Recipes,
        MaxiTips,
        Nutrition,
        Inicio,
        PremiumSteaks
    }
}
