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
        Youtube
    }
}
