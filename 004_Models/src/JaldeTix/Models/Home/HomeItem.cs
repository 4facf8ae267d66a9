/*
 * Home tile data; image properties are virtual so subclasses can override them.
 */
using JaldeTix.Models.Enums;

namespace JaldeTix.Models.Home
{
    public class HomeItem
    {
        public virtual string ImageUrl { get; set; }

        public virtual string DefaultImage { get; set; }

        public HomeItemType TypeOfHomeItem { get; set; }
    }
}
