/*
 * A list of items that also carries a group name. The constructor copies the given items into the
 * list.
 */
using System.Collections.Generic;

namespace JaldeTix.Infrastructure.Models
{
    public class GenericGroupedItemGrouped<T> : List<T>
    {
        public string Name
        {
            get;
            set;
        }

        public GenericGroupedItemGrouped(string name, List<T> tItems) : base(tItems)
        {
            Name = name;
        }
    }
}
