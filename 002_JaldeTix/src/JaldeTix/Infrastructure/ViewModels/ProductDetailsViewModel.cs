/*
 * Holds the ProductItem shown on a details screen and a share command that only a derived class
 * can assign.
 */
using JaldeTix.Models;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class ProductDetailsViewModel : BaseViewModel
    {
        ProductItem _currentPromotionItem;
        public Command SharePromotionCommand { get; protected set; }
        public ProductItem CurrentPromotionItem
        {
            get => _currentPromotionItem;
            set => SetProperty(ref _currentPromotionItem, value);
        }
    }
}
