// Stand-in for CarouselView.FormsPlugin: CarouselViewControl is the Forms CarouselView (item views from the
// template or template selector) whose two-way SelectedItem is always the item shown (the current item).
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : Xamarin.Forms.CarouselView
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object),
            typeof(CarouselViewControl), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CarouselViewControl)b).Select(n));

        public CarouselViewControl() => CurrentItemChanged += (s, e) => SelectedItem = e.CurrentItem;

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        // An item of the list is shown; anything else (null, an item not in the list) falls back to the item shown.
        void Select(object item)
        {
            if (item != null && ItemsSource != null && ItemsSource.Cast<object>().Contains(item)) CurrentItem = item;
            else if (CurrentItem != null && !Equals(item, CurrentItem)) SelectedItem = CurrentItem;
        }
    }
}
