/*
 * Holds the promotions list as ProductItem entries and the tap command a derived class assigns.
 * The list is null until set.
 */
using System.Collections.ObjectModel;
using JaldeTix.Models;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class PromotionsViewModel : BaseViewModel
    {
        public Command TappedPromotionCommand { get; protected set; }

        ObservableCollection<ProductItem> _promotions;
        public ObservableCollection<ProductItem> Promotions
        {
            get => _promotions;
            set => SetProperty(ref _promotions, value);
        }
    }
}
