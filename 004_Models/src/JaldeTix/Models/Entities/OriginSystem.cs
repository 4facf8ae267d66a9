/*
 * An enum type with no named values; any value of it is a cast integer, zero by default.
 */
namespace JaldeTix.Models.Entities
{
    public enum OriginSystem
    {
    }
}
