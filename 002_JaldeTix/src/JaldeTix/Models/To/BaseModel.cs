/*
 * Gives every transfer model that inherits from it an OriginSystem property.
 */
using JaldeTix.Models.Entities;

namespace JaldeTix.Models.To
{
    public class BaseModel
    {
        public OriginSystem OriginSystem { get; set; }
    }
}
