/*
 * Promotion kinds 0 to 6; Todas equals None, Chicken equals Chiken, and Recipes equals Youtube.
 */
namespace JaldeTix.Models.Enums
{
    public enum TypePromotionEnum
    {
        None,
        Pork,
        Chiken,
        Beef,
        Unknow,
        Promotion,
        Youtube,
        Todas = None,
        Chicken = Chiken,
        Recipes = Youtube
    }
}
