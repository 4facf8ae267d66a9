/*
 * Picks the data template for each home item: header image items get the principal image template,
 * and every other item gets the default one.
 */
using JaldeTix.Infrastructure.Models;
using JaldeTix.Models.Enums;
using Xamarin.Forms;

namespace JaldeTix.Resources.Templates
{
    public class HomeItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultHomeItem { get; set; }
        public DataTemplate PrincipalImageHomeItem { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast throws if an item is not a HomeItem; a null item reaches the next line and
            // throws there.
            var homeItem = (HomeItem)item;

            return homeItem.TypeOfHomeItem == HomeItemType.HomeHeaderImageMenuItem ?
                PrincipalImageHomeItem :
                DefaultHomeItem;
        }
    }
}
