/*
 * Home screen sections numbered 0 to 10; aliases share values, e.g. DailyTip and
 * HomeHeaderImageMenuItem both equal Inicio, 8.
 */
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
        PremiumSteaks,
        /// <summary>
        /// Default is the value 10; an unset field is Pork, 0.
        /// </summary>
        Default,
        Cerdo = Pork,
        AvesYCorral = Chiken,
        Res = Beef,
        ListosParaCocinar = ReadyToCook,
        CortesSelectos = PremiumSteaks,
        Tips = MaxiTips,
        DailyTip = Inicio,
        HomeHeaderImageMenuItem = Inicio
    }
}
