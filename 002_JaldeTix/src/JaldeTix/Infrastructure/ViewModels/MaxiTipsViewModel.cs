/*
 * Holds the MaxiTips list for a list screen and the command a derived class assigns to handle a
 * chosen tip. The MaxiTips property reads and writes the field _items.
 */
using System.Collections.ObjectModel;
using JaldeTix.Helpers;
using JaldeTix.Infrastructure.Models;
using JaldeTix.Interfaces;
using JaldeTix.Models.MaxiTips;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class MaxiTipsViewModel : BaseViewModel
    {
        ObservableCollection<MaxiTip> _items;
        public ObservableCollection<MaxiTip> MaxiTips
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }
        public Command<MaxiTip> SelectMaxiTipCommand { get; protected set; }
    }
}
