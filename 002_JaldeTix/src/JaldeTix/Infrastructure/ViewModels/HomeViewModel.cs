/*
 * Holds the home screen's item list and the command run when an item is tapped. Both are null
 * until set, and only a subclass can set the command.
 */
using System.Collections.ObjectModel;
using JaldeTix.Infrastructure.Models;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        ObservableCollection<HomeItem> _items;
        public ObservableCollection<HomeItem> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        public Command<HomeItem> HomeItemTappedCommand { get; protected set; }
    }
}
