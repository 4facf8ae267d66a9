/*
 * Backs a Xamarin.Forms page whose constructor only builds its layout from the paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Essentials;
using ZXing;

namespace JaldeTix.Views
{
    public partial class AddClientFormView : ContentPage
    {
        public AddClientFormView()
        {
            // Must run first, because controls named in the XAML are null until this call returns.
            InitializeComponent();
        }
    }
}
