/*
 * Holds a list of HomeItem entries, the text of a button, and commands for selecting an item or a
 * state, which derived classes assign.
 */
using System.Collections.ObjectModel;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Services.MaxiErp;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class ProductsViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as the prompt "Selecciona tu estado" and keeps it until something sets
        /// ButtonText.
        /// </summary>
        string buttonText = "Selecciona tu estado";
        ObservableCollection<HomeItem> _items;
        public Command SelectItemCommand { get; protected set; }
        public Command SelectStateCommand { get; protected set; }

        public ObservableCollection<HomeItem> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        public string ButtonText
        {
            get => buttonText;
            set => SetProperty(ref buttonText, value);
        }
    }
}
