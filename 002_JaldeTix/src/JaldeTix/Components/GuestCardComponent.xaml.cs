/*
 * Code-behind for a card view whose layout comes from its XAML through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Components
{
    public partial class GuestCardComponent : ContentView
    {
        public GuestCardComponent()
        {
            InitializeComponent();
        }
    }
}
